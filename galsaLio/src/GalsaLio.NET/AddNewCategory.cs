/*
 * Edits measure categories and their measures in the measures.mdb database that sits in the
 * program's folder, in one of three modes chosen by the constructor: editing the measures of an
 * existing category, adding a new category with its measures, or deleting categories and measures.
 * The database folder is read from the registry, and every query goes through one shared
 * OleDbConnection that each method opens and closes itself. The chosen category's rows from
 * measures_details are loaded into dataGrid1, and the current row is mirrored into three text
 * boxes. Edits typed into those boxes are copied live into the grid, then written to the database
 * by updateDB when the current cell changes or the form closes. The toolbar starts entry of a new
 * measure, deletes the current one, or saves the new one, and the first measure of an empty
 * category becomes its base value with factor 1.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace VelteZa
{
    /// <summary>
    /// Summary description for AddNewCategory.
    /// </summary>
    public class AddNewCategory : System.Windows.Forms.Form
    {
        /// <summary>
        /// Used here only to fill cbCategory with the topics, on construction and again after a
        /// category is deleted.
        /// </summary>
        private Calc.DBCal DBCE;

        /// <summary>
        /// Holds the adapter from the last gridPopulate call; the insert, update and delete
        /// commands are attached to it but run directly with ExecuteNonQuery rather than through
        /// Update.
        /// </summary>
        private OleDbDataAdapter da;
        private DataSet ds;
        private DataTable dt;
        /// <summary>
        /// Topic id of the category being worked on. It is set by the constructor, by a combo
        /// selection, by butAdd_Click for a new category, and from the current row just before an
        /// insert.
        /// </summary>
        private int whichTopic;
        /// <summary>
        /// Combo index applied in AddNewCategory_Load, which then loads that category's measures.
        /// </summary>
        private int selectedInd;
        /// <summary>
        /// Grid row whose values the text boxes currently hold. updateDB saves edits against this
        /// row, not against the row the user has just moved to.
        /// </summary>
        private int prevRowIndex;
        /// <summary>
        /// prevFfactor, prevCode and prevName are the snapshot of the row last loaded into the text
        /// boxes. isTextChanged compares the boxes with them, and the factor is stored with commas
        /// turned into dots.
        /// </summary>
        private string prevFfactor;
        private string prevCode;
        private string prevName;
        private string[] abbreviations;

        /// <summary>
        /// Shared by every query. Methods call Open without checking the state (except currentInr)
        /// and close it in finally, so it must be closed between calls, because opening an already
        /// open OleDbConnection throws.
        /// </summary>
        private OleDbConnection oledbconn;

        private System.Windows.Forms.Label labCategory;
        private System.Windows.Forms.ComboBox cbCategory;
        private System.Windows.Forms.TextBox tbCategory;
        private System.Windows.Forms.Button butDelCat;
        private System.Windows.Forms.Button butAdd;
        private System.Windows.Forms.Panel panNavBar;
        private System.Windows.Forms.Label labInsert;
        private System.Windows.Forms.Panel panTB;
        private System.Windows.Forms.Label labExistingParm;
        private System.Windows.Forms.Label labAbbreviation;
        private System.Windows.Forms.Label labKoef;
        private System.Windows.Forms.TextBox tbExistingParam;
        private System.Windows.Forms.TextBox tbAbbreviation;
        private System.Windows.Forms.TextBox tbCoef;
        private System.Windows.Forms.DataGrid dataGrid1;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
        private System.Windows.Forms.Button butDel;
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        private System.Windows.Forms.ToolBarButton toolBarButton3;
        private System.Windows.Forms.ToolBarButton toolBarButton4;
        private System.Windows.Forms.ToolBarButton toolBarButton5;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnOk;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// English defaults for the UI and message strings. ChangeLanguage overwrites them from the
        /// language table, and every constructor path calls it.
        /// </summary>
        private String butDelete = "Delete Row";
        private String mBoxWarning = "Warning";
        private String mBoxMessage = "Message";
        private String butAdd_NewCat = "New Category";
        private String mBoxQuestion = "Question";
        private String mBoxText1 = "Insert new category before inserting new measures.";
        private String mBoxText2 = "Insert the base value for category ";
        private String mBoxText3 = "Insert the base value for category ";
        private String mBoxText3_1 = "";
        private String mBoxText4 = "Insert a valid name for a new parameter.";
        private String mBoxText5 = "Insert a valid deciaml value for a coefficient.";
        private String mBoxText6 = "Insert a valid name for a parameter's abbreviation.";
        private String mBoxText7 = "You can not delete built-in values.";
        private String mBoxText8_1 = "Are you sure you want to delete '";
        private String mBoxText8_2 = "' measure?";
        private String mBoxText9 = "You can not delete the base value.";
        private String mBoxText10 = "The input name for a new parameter is already existing.";
        private String mBoxText11 = "The input abbreviation for the new measure is already existing.";
        private String mBoxText12 = "Input a name for a new category.";
        private String mBoxText13 = "The name for the new category must be unique.";
        private String mBoxText14 = "You can not delete basic categories.";
        private String mBoxText15 = "Are you sure you want to delete category: '";
        private String mBoxText15_1 = "";
        private String mBoxText16 = "The maximal lenght for new category's name can not exceed 20 symbols";
        private String mBoxText17 = "The maximal lenght for new parameter's name can not exceed 20 symbols";
        private String mBoxText18 = "The maximal lenght for new abbreviation's name can not exceed 15 symbols";
        private String mBox3 = "You cannot edit Category 'Temperature'.";
        /// <summary>
        /// Set when updateDB rejects an edit as a duplicate. The next updateDB pass then restores
        /// the grid and boxes instead of saving.
        /// </summary>
        private bool rowChanged = false;
        /// <summary>
        /// True in add mode until butAdd_Click has inserted the category. While it is set,
        /// butUpdate_Click does nothing, because there is no topic id to attach measures to.
        /// </summary>
        private bool newCatToBeInserted = false;
        /// <summary>
        /// addCategory, delCategory and editCategory record the mode chosen by the constructor, and
        /// exactly one is set on each constructor path. ChangeLanguage, tbAndGridInit and
        /// AddNewCategory_Load branch on them.
        /// </summary>
        private bool addCategory = false;
        private bool delCategory = false;
        private bool editCategory = false;
        private string nextID = string.Empty;
        /// <summary>
        /// Background colours for a text box that failed validation (Error) and for one that passed
        /// (Focused).
        /// </summary>
        private Color Error = Color.Red;
        private Color Focused = Color.White;
        private bool currCellFlag = false;
                
        /// <summary>
        /// Stays false until the Load event, so any cbCategory.SelectedIndexChanged raised while
        /// the constructor fills the combo is ignored.
        /// </summary>
        private bool nLoadedflag = false;
        /// <summary>
        /// True while a new measure is being typed (between butNewParam_Click and a save or a move
        /// to another cell) and briefly during a delete. While it is set, the TextChanged handlers
        /// do not copy the boxes into the grid row.
        /// </summary>
        private bool insDelFlag = false;
        /// <summary>
        /// ID[0] and ID[1] hold the itopic and inr, as strings, of the row last loaded into the
        /// boxes. updateDB uses them to exclude that row from the duplicate check; an empty ID[0]
        /// means no row has been loaded yet, and then nothing is saved.
        /// </summary>
        private string[] ID = new string[2];
        /// <summary>
        /// Name of the DataTable that the grid is bound to. It must match
        /// dataGridTableStyle1.MappingName ("data"), or the three styled columns are not applied.
        /// </summary>
        private string Table = "data";

        /// <summary>
        /// Edit mode: lets the user change and extend the measures of existing categories picked
        /// from cbCategory.
        /// </summary>
        public AddNewCategory(int whichTopic, int selectedInd)
        {
            // The mode flag has to be set before ChangeLanguage, which picks the window title and
            // category label by mode.
            editCategory = true;
            InitializeComponent();
            ChangeLanguage();

            // The Path value is the full path of galsaLio.exe. If the value is missing, GetValue
            // returns the default 1, so the path text becomes "1".
            RegistryKey retrieveKey1 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio");
            string exePath = retrieveKey1.GetValue("Path", 1).ToString();
            retrieveKey1.Close();
            // Stripping the executable name leaves its folder, and measures.mdb is expected in
            // that folder.
            String folderPath = exePath.Replace("\\galsaLio.exe", "");
            // The @ before folderPath is only the verbatim-identifier prefix; the Replace removes
            // any '@' characters from the folder text itself.
            string oledbString = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=1;Data Source=" + @folderPath.Replace("@","");

            oledbString += "\\measures.mdb;Jet OLEDB:Engine Type=5;Provider=\"Microsoft.Jet.OLEDB.4.0\";Jet OLEDB:System database=;Jet OLEDB:SFP=False;persist security info=False;Extended Properties=;Mode=Share Deny None;Jet OLEDB:Encrypt Database=False;Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;Jet OLEDB:Compact Without Replica Repair=False;User ID=Admin;Jet OLEDB:Global Bulk Transactions=1";
            DBCE = new Calc.DBCal(oledbString);
            // DBCE and oledbconn are built from the same connection string, so the combo and the
            // grid read the same database file.
            oledbconn = new OleDbConnection(oledbString);

            DBCE.FillTopicsComboBox(cbCategory);

            ds = new DataSet();
            // The free-text category box is used only in add mode.
            tbCategory.Visible = false;
            // Empty IDs make the first updateDB pass skip saving, because no row has been loaded
            // into the boxes yet.
            ID[0] = string.Empty;
            ID[1] = string.Empty;

            this.whichTopic = whichTopic;
            this.selectedInd = selectedInd;

            // Placeholder table. gridPopulate replaces it with the bound table once a category is
            // loaded.
            dt = new DataTable(Table);
        }

        /// <summary>
        /// Add mode when delete is false, delete mode when it is true. Both share the connection
        /// setup of the edit constructor.
        /// </summary>
        public AddNewCategory(bool delete, int whichTopic, int selectedInd)
        {
            InitializeComponent();
            RegistryKey retrieveKey1 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio");
            string exePath = retrieveKey1.GetValue("Path", 1).ToString();
            retrieveKey1.Close();
            String folderPath = exePath.Replace("\\galsaLio.exe", "");
            string oledbString = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=1;Data Source=" + @folderPath.Replace("@", "");

            oledbString += "\\measures.mdb;Jet OLEDB:Engine Type=5;Provider=\"Microsoft.Jet.OLEDB.4.0\";Jet OLEDB:System database=;Jet OLEDB:SFP=False;persist security info=False;Extended Properties=;Mode=Share Deny None;Jet OLEDB:Encrypt Database=False;Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;Jet OLEDB:Compact Without Replica Repair=False;User ID=Admin;Jet OLEDB:Global Bulk Transactions=1";

            DBCE = new Calc.DBCal(oledbString);
            oledbconn = new OleDbConnection(oledbString);

            ds = new DataSet();
            dt = new DataTable(Table);

            // tbCategory is moved onto the combo's position so that, in add mode, it takes the
            // combo's place.
            tbCategory.Location = cbCategory.Location;
            this.whichTopic = whichTopic;
            this.selectedInd = selectedInd;

            if (!delete)
            {
                // Until the new category is inserted, newCatToBeInserted blocks saving measures,
                // and addCategory makes gridPopulate query by whichTopic.
                this.newCatToBeInserted = true;
                this.addCategory = true;
                // Called only after addCategory is set, so the insert-mode title and label are
                // loaded.
                this.ChangeLanguage();
                this.tbCategory.Visible = true;
                this.butAdd.Visible = true;
                // Places butAdd just right of the category text box, with a 10-pixel gap.
                this.butAdd.Location = this.tbCategory.Location;
                this.butAdd.Left += this.tbCategory.Width + 10;
                this.cbCategory.Visible = false;
            }
            else
            {
                this.delCategory = true;
                ChangeLanguage();

                // Empty IDs make the first updateDB pass load a row rather than try to save one.
                ID[0] = string.Empty;
                ID[1] = string.Empty;

                tbCategory.Visible = false;
                DBCE.FillTopicsComboBox(cbCategory);
                // Delete mode hides the edit boxes and shows the category delete button and a
                // widened row delete button. butDel is wired to the event version of butDel_Click.
                butDelCat.Visible = true;
                panTB.Visible = false;
                this.panNavBar.Top += 20;
                this.butDel.Visible = true;
                this.butDel.Left = 2;
                this.butDel.Width = 90;
                // butDelete holds the translated caption, because ChangeLanguage ran just above.
                this.butDel.Text = butDelete;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		#region
        protected override void Dispose(bool disposing)
        {
            // Only the designer component container is disposed here.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddNewCategory));
            this.labCategory = new System.Windows.Forms.Label();
            this.cbCategory = new System.Windows.Forms.ComboBox();
            this.tbCategory = new System.Windows.Forms.TextBox();
            this.butDelCat = new System.Windows.Forms.Button();
            this.butAdd = new System.Windows.Forms.Button();
            this.panNavBar = new System.Windows.Forms.Panel();
            this.butDel = new System.Windows.Forms.Button();
            this.labInsert = new System.Windows.Forms.Label();
            this.panTB = new System.Windows.Forms.Panel();
            this.tbCoef = new System.Windows.Forms.TextBox();
            this.tbAbbreviation = new System.Windows.Forms.TextBox();
            this.tbExistingParam = new System.Windows.Forms.TextBox();
            this.labKoef = new System.Windows.Forms.Label();
            this.labAbbreviation = new System.Windows.Forms.Label();
            this.labExistingParm = new System.Windows.Forms.Label();
            this.dataGrid1 = new System.Windows.Forms.DataGrid();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnOk = new System.Windows.Forms.Button();
            this.panNavBar.SuspendLayout();
            this.panTB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // labCategory
            // 
            this.labCategory.Location = new System.Drawing.Point(0, 40);
            this.labCategory.Name = "labCategory";
            this.labCategory.Size = new System.Drawing.Size(104, 16);
            this.labCategory.TabIndex = 0;
            // 
            // cbCategory
            // 
            this.cbCategory.Location = new System.Drawing.Point(0, 56);
            this.cbCategory.Name = "cbCategory";
            this.cbCategory.Size = new System.Drawing.Size(144, 21);
            this.cbCategory.TabIndex = 1;
            this.cbCategory.SelectedIndexChanged += new System.EventHandler(this.cbCategory_SelectedIndexChanged);
            // 
            // tbCategory
            // 
            this.tbCategory.Location = new System.Drawing.Point(144, 56);
            this.tbCategory.Name = "tbCategory";
            this.tbCategory.Size = new System.Drawing.Size(136, 20);
            this.tbCategory.TabIndex = 2;
            this.tbCategory.Text = "";
            // 
            // butDelCat
            // 
            this.butDelCat.Location = new System.Drawing.Point(160, 56);
            this.butDelCat.Name = "butDelCat";
            this.butDelCat.Size = new System.Drawing.Size(64, 20);
            this.butDelCat.TabIndex = 3;
            this.butDelCat.Text = "button1";
            this.butDelCat.Visible = false;
            this.butDelCat.Click += new System.EventHandler(this.butDelCat_Click);
            // 
            // butAdd
            // 
            this.butAdd.Location = new System.Drawing.Point(160, 56);
            this.butAdd.Name = "butAdd";
            this.butAdd.Size = new System.Drawing.Size(104, 22);
            this.butAdd.TabIndex = 4;
            this.butAdd.Text = "Add Category";
            this.butAdd.Visible = false;
            this.butAdd.Click += new System.EventHandler(this.butAdd_Click);
            // 
            // panNavBar
            // 
            this.panNavBar.BackColor = System.Drawing.SystemColors.Control;
            this.panNavBar.Controls.Add(this.butDel);
            this.panNavBar.Controls.Add(this.labInsert);
            this.panNavBar.Location = new System.Drawing.Point(0, 80);
            this.panNavBar.Name = "panNavBar";
            this.panNavBar.Size = new System.Drawing.Size(416, 40);
            this.panNavBar.TabIndex = 5;
            // 
            // butDel
            // 
            this.butDel.BackColor = System.Drawing.Color.Silver;
            this.butDel.Location = new System.Drawing.Point(32, 0);
            this.butDel.Name = "butDel";
            this.butDel.Size = new System.Drawing.Size(16, 20);
            this.butDel.TabIndex = 6;
            this.butDel.Text = "D";
            this.butDel.Visible = false;
            this.butDel.Click += new System.EventHandler(this.butDel_Click);
            // 
            // labInsert
            // 
            this.labInsert.Location = new System.Drawing.Point(0, 24);
            this.labInsert.Name = "labInsert";
            this.labInsert.Size = new System.Drawing.Size(136, 20);
            this.labInsert.TabIndex = 6;
            this.labInsert.Text = "Insert new measure:";
            // 
            // panTB
            // 
            this.panTB.Controls.Add(this.tbCoef);
            this.panTB.Controls.Add(this.tbAbbreviation);
            this.panTB.Controls.Add(this.tbExistingParam);
            this.panTB.Controls.Add(this.labKoef);
            this.panTB.Controls.Add(this.labAbbreviation);
            this.panTB.Controls.Add(this.labExistingParm);
            this.panTB.Location = new System.Drawing.Point(0, 120);
            this.panTB.Name = "panTB";
            this.panTB.Size = new System.Drawing.Size(416, 48);
            this.panTB.TabIndex = 6;
            // 
            // tbCoef
            // 
            this.tbCoef.Location = new System.Drawing.Point(288, 24);
            this.tbCoef.Name = "tbCoef";
            this.tbCoef.Size = new System.Drawing.Size(128, 20);
            this.tbCoef.TabIndex = 5;
            this.tbCoef.Text = "";
            this.tbCoef.TextChanged += new System.EventHandler(this.tbCoef_TextChanged);
            // 
            // tbAbbreviation
            // 
            this.tbAbbreviation.Location = new System.Drawing.Point(144, 24);
            this.tbAbbreviation.Name = "tbAbbreviation";
            this.tbAbbreviation.Size = new System.Drawing.Size(128, 20);
            this.tbAbbreviation.TabIndex = 4;
            this.tbAbbreviation.Text = "";
            this.tbAbbreviation.TextChanged += new System.EventHandler(this.tbAbbreviation_TextChanged);
            // 
            // tbExistingParam
            // 
            this.tbExistingParam.Location = new System.Drawing.Point(0, 24);
            this.tbExistingParam.Name = "tbExistingParam";
            this.tbExistingParam.Size = new System.Drawing.Size(128, 20);
            this.tbExistingParam.TabIndex = 3;
            this.tbExistingParam.Text = "";
            this.tbExistingParam.TextChanged += new System.EventHandler(this.tbExistingParam_TextChanged);
            // 
            // labKoef
            // 
            this.labKoef.Location = new System.Drawing.Point(288, 8);
            this.labKoef.Name = "labKoef";
            this.labKoef.Size = new System.Drawing.Size(72, 16);
            this.labKoef.TabIndex = 2;
            this.labKoef.Text = "Coefficient:";
            // 
            // labAbbreviation
            // 
            this.labAbbreviation.Location = new System.Drawing.Point(144, 8);
            this.labAbbreviation.Name = "labAbbreviation";
            this.labAbbreviation.Size = new System.Drawing.Size(80, 16);
            this.labAbbreviation.TabIndex = 1;
            this.labAbbreviation.Text = "Abbreviation:";
            // 
            // labExistingParm
            // 
            this.labExistingParm.Location = new System.Drawing.Point(0, 8);
            this.labExistingParm.Name = "labExistingParm";
            this.labExistingParm.Size = new System.Drawing.Size(72, 16);
            this.labExistingParm.TabIndex = 0;
            this.labExistingParm.Text = "Measure";
            // 
            // dataGrid1
            // 
            this.dataGrid1.AlternatingBackColor = System.Drawing.Color.Silver;
            this.dataGrid1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.dataGrid1.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dataGrid1.CaptionBackColor = System.Drawing.Color.Gray;
            this.dataGrid1.CaptionForeColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.dataGrid1.DataMember = "";
            this.dataGrid1.GridLineColor = System.Drawing.SystemColors.ActiveBorder;
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(0, 168);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.PreferredColumnWidth = 100;
            this.dataGrid1.ReadOnly = true;
            this.dataGrid1.SelectionForeColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.dataGrid1.Size = new System.Drawing.Size(416, 200);
            this.dataGrid1.TabIndex = 7;
            this.dataGrid1.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
                                                                                                  this.dataGridTableStyle1});
            this.dataGrid1.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.DataGrid = this.dataGrid1;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
                                                                                                                  this.dataGridTextBoxColumn1,
                                                                                                                  this.dataGridTextBoxColumn2,
                                                                                                                  this.dataGridTextBoxColumn3});
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "data";
            this.dataGridTableStyle1.PreferredColumnWidth = 80;
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            this.dataGridTextBoxColumn1.HeaderText = "Name";
            this.dataGridTextBoxColumn1.MappingName = "cmeasure_name";
            this.dataGridTextBoxColumn1.Width = 130;
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            this.dataGridTextBoxColumn2.HeaderText = "Measure";
            this.dataGridTextBoxColumn2.MappingName = "cmeasure_code";
            this.dataGridTextBoxColumn2.Width = 120;
            // 
            // dataGridTextBoxColumn3
            // 
            this.dataGridTextBoxColumn3.Format = "";
            this.dataGridTextBoxColumn3.FormatInfo = null;
            this.dataGridTextBoxColumn3.HeaderText = "Factor";
            this.dataGridTextBoxColumn3.MappingName = "ffactor";
            this.dataGridTextBoxColumn3.Width = 124;
            // 
            // toolBar1
            // 
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                         this.toolBarButton1,
                                                                                         this.toolBarButton2,
                                                                                         this.toolBarButton3,
                                                                                         this.toolBarButton4,
                                                                                         this.toolBarButton5});
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(416, 28);
            this.toolBar1.TabIndex = 8;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.ImageIndex = 5;
            this.toolBarButton1.ToolTipText = "Add New Measure";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton3
            // 
            this.toolBarButton3.ImageIndex = 7;
            this.toolBarButton3.ToolTipText = "Delete Measure";
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton5
            // 
            this.toolBarButton5.ImageIndex = 8;
            this.toolBarButton5.ToolTipText = "Save changes";
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(160, 392);
            this.btnOk.Name = "btnOk";
            this.btnOk.TabIndex = 9;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.butClose_Click);
            // 
            // AddNewCategory
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(416, 438);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.toolBar1);
            this.Controls.Add(this.dataGrid1);
            this.Controls.Add(this.panTB);
            this.Controls.Add(this.panNavBar);
            this.Controls.Add(this.butAdd);
            this.Controls.Add(this.butDelCat);
            this.Controls.Add(this.tbCategory);
            this.Controls.Add(this.cbCategory);
            this.Controls.Add(this.labCategory);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(424, 472);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(424, 472);
            this.Name = "AddNewCategory";
            this.Text = "Add New Category";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.AddNewCategory_Closing);
            this.Load += new System.EventHandler(this.AddNewCategory_Load);
            this.panNavBar.ResumeLayout(false);
            this.panTB.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        #region EVENTS

        /// <summary>
        /// Switching category reloads the grid and boxes for the newly selected topic, once the
        /// form has loaded.
        /// </summary>
        private void cbCategory_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (nLoadedflag)
            {
                // Clears any red error marks left from validating the previous category.
                tbAbbreviation.BackColor = Color.White;
                tbExistingParam.BackColor = Color.White;
                tbCoef.BackColor = Color.White;

                // Leaving the category abandons any new measure that was being typed.
                insDelFlag = false;
                // Topic id 9 is refused with the mBox3 message, and the combo is set back to the
                // previous topic. Setting SelectedValue raises this handler again for that topic.
                if ((int)((DataRowView)cbCategory.Items[cbCategory.SelectedIndex])["itopic_id"] == 9)
                {
                    MessageBox.Show(mBox3, mBoxMessage, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    cbCategory.SelectedValue = whichTopic;
                }
                else
                {
                    whichTopic = (int)((DataRowView)cbCategory.Items[cbCategory.SelectedIndex])["itopic_id"];

                    // Any pending edit in the boxes is saved by tbAndGridInit (through updateDB)
                    // before the new topic's rows replace the grid.
                    tbAndGridInit();
                }
            }
        }

        #region INITIALIZATION OF GRID and TEXTBOXES

        /// <summary>
        /// Reloads the grid for the current topic and fills the text boxes and the prev snapshot
        /// from its first row. For an empty topic it clears and disables the boxes.
        /// </summary>
        private void tbAndGridInit()
        {
            // A non-empty abbreviation box means the boxes hold a row, so updateDB gets a chance
            // to save its edits before the table is replaced.
            if (tbAbbreviation.Text != "")
                updateDB();
            int indikator = 0;
            // In add mode indikator stays 0, because gridPopulate then queries by whichTopic
            // instead.
            if (this.delCategory || this.editCategory)
                indikator = (int)((DataRowView)cbCategory.Items[cbCategory.SelectedIndex])["itopic_id"];
            dt = gridPopulate(dataGrid1, indikator);
            abbreviations = getAbbreviations();

            if (dt.Rows.Count > 0)
            {
                DataView pogled = dt.DefaultView;
                dataGrid1.CurrentRowIndex = 0;
                tbExistingParam.Text = pogled[dataGrid1.CurrentRowIndex]["cmeasure_name"].ToString();
                // Commas in the stored factor become dots, matching what textBoxValidate writes
                // into tbCoef, so isTextChanged compares like with like.
                tbCoef.Text = pogled[dataGrid1.CurrentRowIndex]["ffactor"].ToString().Replace(",", ".");
                tbAbbreviation.Text = pogled[dataGrid1.CurrentRowIndex]["cmeasure_code"].ToString();

                prevName = pogled[dataGrid1.CurrentRowIndex]["cmeasure_name"].ToString();
                prevFfactor = pogled[dataGrid1.CurrentRowIndex]["ffactor"].ToString().Replace(",", ".");
                prevCode = pogled[dataGrid1.CurrentRowIndex]["cmeasure_code"].ToString();
                // Base-value and system rows get read-only boxes.
                tbDisableForBaseVal();
            }
            else
            {
                tbExistingParam.Text = "";
                tbCoef.Text = "";
                tbAbbreviation.Text = "";
                tbExistingParam.Enabled = false;
                tbCoef.Enabled = false;
                tbAbbreviation.Enabled = false;
                prevName = "";
                prevFfactor = "";
                prevCode = "";
            }
            this.labInsert.Visible = false;
        }

        /// <summary>
        /// Queries the measures_details rows of one topic into a fresh DataSet, binds the grid to
        /// that table and returns it. In add mode the itopic_id argument is ignored and whichTopic
        /// is used.
        /// </summary>
        public DataTable gridPopulate(DataGrid myDataGrid, int itopic_id)
        {
            try
            {
                ds = new DataSet();
                string quer = string.Empty;
                if (addCategory)
                    quer = "SELECT cmeasure_name, cmeasure_code, ffactor, itopic, inr, isBaseVal, cmeasure_to, isSysRecord FROM measures_details  WHERE (itopic = " + whichTopic.ToString()+ ")";
                else
                    quer = "SELECT cmeasure_name, cmeasure_code, ffactor, itopic, inr, isBaseVal, cmeasure_to, isSysRecord FROM measures_details  WHERE (itopic = " + itopic_id.ToString() + ")";
                da = new OleDbDataAdapter(quer, oledbconn);
                // DataAdapter.Fill opens and closes the closed shared connection itself, so no
                // Open is needed here.
                da.Fill(ds, Table);
                myDataGrid.DataSource = ds.Tables[Table];
                return ds.Tables[Table];
            }
            catch (Exception ex)
            {
                // On failure the message is shown, and whatever table the DataSet already has
                // under the "data" name is returned.
                MessageBox.Show(ex.Message, "gridPopulate");
                return ds.Tables[Table];
            }
        }

        private void AddNewCategory_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Set first, so selection changes from here on reload the grid.
                nLoadedflag = true;
                if (this.delCategory || this.editCategory)
                {
                    tbAndGridInit();
                    // Setting SelectedIndex to a different index raises
                    // cbCategory_SelectedIndexChanged, which reloads the grid for the requested
                    // category.
                    cbCategory.SelectedIndex = selectedInd;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        private void butClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void dataGrid1_GotFocus(object sender, System.EventArgs e)
        {
            tbAbbreviation.BackColor = Focused;
            tbCoef.BackColor = Focused;
            tbExistingParam.BackColor = Focused;
        }

        /// <summary>
        /// Next free inr, taken as the largest inr over all rows of measures_details plus one, so
        /// inr stays unique across every topic; if the largest is 41, the result is 42. On an empty
        /// table MAX gives NULL, the parse throws, and 0 is returned after a message.
        /// </summary>
        private int currentInr()
        {
            try
            {
                OleDbCommand command = new OleDbCommand("select max(inr)+1 from measures_details", oledbconn);
                if (oledbconn.State == ConnectionState.Closed)
                    oledbconn.Open();
                return int.Parse(command.ExecuteScalar().ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return 0;
            }
            finally
            {
                if (oledbconn.State == ConnectionState.Open)
                    oledbconn.Close();
            }
        }

        /// <summary>
        /// Saves a measure entered after butNewParam_Click. It runs only in entry mode
        /// (insDelFlag), after validation passes and when neither the name nor the abbreviation
        /// exists anywhere in measures_details.
        /// </summary>
        private void butUpdate_Click()
        {
            if (this.newCatToBeInserted)
                return;
            DataView pog = dt.DefaultView;

            string stmt = string.Empty;
            string toValue = string.Empty;

            if (insDelFlag && textBoxValidate() && !isParameterExisting(tbAbbreviation.Text, tbExistingParam.Text))
            {
                int currInr = currentInr();

                // The new row joins the topic of the current grid row, whenever the grid has rows.
                if (pog.Count > 0)
                    whichTopic = int.Parse(pog[dataGrid1.CurrentRowIndex]["itopic"].ToString());
                // The first measure of an empty topic becomes its base value: isBaseVal 1,
                // cmeasure_to set to its own abbreviation, and the factor that butNewParam_Click
                // fixed at 1.
                if (pog.Count == 0)
                {
                    stmt = "INSERT INTO measures_details (ffactor, cmeasure_code, cmeasure_name, itopic, cmeasure_to, isBaseVal, iview, isSysRecord, inr) VALUES( " + this.tbCoef.Text.Replace(",", ".") + ", ?, ?, " + whichTopic.ToString() + ", ?, 1 , 1, 0, " + currInr.ToString() + ")";
                    toValue = tbAbbreviation.Text.Replace(",", ".");
                }
                else
                {
                    // Other measures get isBaseVal 0 and copy cmeasure_to from the current row, so
                    // they refer to the same target as the existing rows of the topic.
                    stmt = "INSERT INTO measures_details (ffactor, cmeasure_code, cmeasure_name, itopic, cmeasure_to, isBaseVal, iview, isSysRecord, inr) VALUES( '" + tbCoef.Text.Replace(",", ".") + "', ?, ?, " + pog[dataGrid1.CurrentRowIndex]["itopic"] + ", ?, 0 , 1, 0, " + currInr.ToString() + ")";
                    toValue = pog[dataGrid1.CurrentRowIndex]["cmeasure_to"].ToString().Replace(",", ".");
                }
                try
                {
                    oledbconn.Open();
                    da.InsertCommand = new OleDbCommand(stmt, oledbconn);
                    // OleDb binds ? placeholders by position, not by name, so these three
                    // parameters must be added in the order code, name, to, matching the
                    // placeholders in stmt.
                    da.InsertCommand.Parameters.Add(new OleDbParameter("@code", tbAbbreviation.Text.Replace(",", ".")));
                    da.InsertCommand.Parameters.Add(new OleDbParameter("@name", tbExistingParam.Text.Replace(",", ".")));
                    da.InsertCommand.Parameters.Add(new OleDbParameter("@to", toValue));
                    da.InsertCommand.ExecuteNonQuery();
                    // Reloads the grid so the new row appears, then refreshes the boxes and the
                    // snapshot from the current row.
                    dt = gridPopulate(dataGrid1, whichTopic);
                    da.Fill(ds);
                    dataGrid1.DataSource = ds.Tables[Table];
                    abbreviations = getAbbreviations();
                    this.labInsert.Visible = false;
                    tbEqualize();
                    tbDisableForBaseVal();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (oledbconn.State == ConnectionState.Open)
                        oledbconn.Close();
                    // Entry mode ends whether the insert succeeded or failed.
                    insDelFlag = false;
                }
            }
        }

        /// <summary>
        /// Enters new-measure mode: clears the boxes and enables them for typing. If the topic has
        /// no measures yet, the coefficient is fixed to 1 for the base value.
        /// </summary>
        private void butNewParam_Click()
        {
            try
            {
                // Spaces are removed only for this blank check, so a name of spaces alone counts
                // as missing.
                string tmpStr = tbCategory.Text.Replace(" ", "");
                if (this.addCategory && (tmpStr == ""))
                {
                    MessageBox.Show(mBoxText1, mBoxMessage, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    return;
                }

                // A second press while already entering a measure changes nothing.
                if (insDelFlag)
                    return;

                if (this.addCategory)
                {
                    if (dt.Rows.Count == 0)
                    {
                        // insDelFlag is set before the boxes are changed, so the TextChanged
                        // handlers do not overwrite the current grid row with the cleared values.
                        insDelFlag = true;
                        MessageBox.Show(mBoxText2 + tbCategory.Text + mBoxText3_1, mBoxMessage, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                        this.tbCoef.Text = "1";
                        this.tbCoef.Enabled = false;
                    }
                    else
                    {
                        insDelFlag = true;
                        this.tbCoef.Text = "";
                        tbCoef.Enabled = true;
                    }
                    labInsert.Visible = true;
                    this.tbAbbreviation.Text = "";
                    this.tbExistingParam.Text = "";
                    tbAbbreviation.Enabled = true;
                    tbExistingParam.Enabled = true;
                }
                else
                {
                    // In edit mode, pending edits of the current row are saved before the boxes
                    // are cleared for the new entry.
                    updateDB();

                    if (dt.Rows.Count == 0)
                    {
                        insDelFlag = true;
                        // The message names the category from the combo, with commas shown as
                        // dots.
                        string nameCat = ((DataRowView)cbCategory.Items[cbCategory.SelectedIndex])["ctopic_name"].ToString().Replace(",", ".");
                        MessageBox.Show(mBoxText3 + nameCat + mBoxText3_1, mBoxMessage, MessageBoxButtons.OK,MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                        this.tbCoef.Text = "1";
                        this.tbCoef.Enabled = false;
                    }
                    else
                    {
                        insDelFlag = true;
                        this.tbCoef.Text = "";
                        tbCoef.Enabled = true;
                    }
                    labInsert.Visible = true;
                    this.tbAbbreviation.Text = "";
                    this.tbExistingParam.Text = "";
                    tbAbbreviation.Enabled = true;
                    tbExistingParam.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                MessageBox.Show("butNewParam_Click");
            }
        }

        #region TOOLBAR

        /// <summary>
        /// Button indexes 1 and 3 are separators, so only 0 (new measure), 2 (delete) and 4 (save)
        /// act.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            try
            {
                switch (this.toolBar1.Buttons.IndexOf(e.Button))
                {
                    case 0:
                        {
                            this.butNewParam_Click();
                            break;
                        }
                    case 2:
                        {
                            this.butDel_Click();
                            break;
                        }
                    case 4:
                        {
                            this.butUpdate_Click();
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Checks the boxes in a fixed order (name present, name at most 20 characters, coefficient
        /// numeric, abbreviation present, abbreviation at most 15 characters) and stops at the
        /// first failure. The failing box is coloured red, and boxes that passed are reset.
        /// </summary>
        private bool textBoxValidate()
        {
            // Writing the normalised coefficient back raises tbCoef_TextChanged, which copies the
            // value into the grid when that handler's conditions hold.
            tbCoef.Text = tbCoef.Text.Replace(",", ".");
            if (this.tbExistingParam.Text == "")
            {
                MessageBox.Show(mBoxText4, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                this.tbExistingParam.BackColor = Error;
                return false;
            }
            else
            {
                this.tbExistingParam.BackColor = Focused;
                if (this.tbExistingParam.Text.Length>20)
                {
                    this.tbExistingParam.BackColor = Error;
                    MessageBox.Show(mBoxText17, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                    return false;
                }
                else 
                {
                    this.tbExistingParam.BackColor = Focused;
                    if (!IsNumber(tbCoef.Text))
                    {
                        MessageBox.Show(mBoxText5, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                        this.tbCoef.BackColor = Error;
                        return false;
                    }
                    else
                    {
                        this.tbCoef.BackColor = Focused;
                        if (this.tbAbbreviation.Text == "")
                        {
                            MessageBox.Show(mBoxText6, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                            this.tbAbbreviation.BackColor = Error;
                            return false;
                        }
                        else
                        {
                            this.tbAbbreviation.BackColor = Focused;
                            if (this.tbAbbreviation.Text.Length>15)
                            {
                                this.tbAbbreviation.BackColor = Error;
                                MessageBox.Show(mBoxText18, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                                return false;
                            }
                            else
                            {
                                this.tbAbbreviation.BackColor = Focused;
                                return true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the text parses as a double with the Globals.NFI format provider. Any parse
        /// exception, including one for null, gives false.
        /// </summary>
        private bool IsNumber(string str)
        {
            try
            {
                double rez = double.Parse(str, Globals.NFI);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the current grid row after confirmation. This version is attached to the butDel
        /// button shown in delete mode. System rows and base values are refused with messages.
        /// </summary>
        private void butDel_Click(object sender, System.EventArgs e)
        {
            if (dt.Rows.Count == 0)
                return;
            DataView pogled = dt.DefaultView;
            if (pogled[dataGrid1.CurrentRowIndex]["isSysRecord"].ToString() == "1")
            {
                MessageBox.Show(mBoxText7, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
            }
            else
            {
                // insDelFlag is raised before confirmation here. If the user cancels, it stays set
                // until updateDB or a save clears it.
                insDelFlag = true;
                if (dt.Rows.Count > 0 && pogled[dataGrid1.CurrentRowIndex]["isBaseVal"].ToString() != "1")
                {
                    string strText = mBoxText8_1 + dataGrid1[dataGrid1.CurrentRowIndex, 0] + " - " + dataGrid1[dataGrid1.CurrentRowIndex, 1] + mBoxText8_2;

                    // The dialog defaults to Cancel (Button2), so pressing Enter does not delete.
                    if (MessageBox.Show(strText, mBoxQuestion, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                    {
                        // The row is matched by inr, itopic and name. The name is passed as the ?
                        // parameter, taken from column 0 of the current grid row.
                        string sqlStr = "DELETE FROM measures_details WHERE inr = " + pogled[dataGrid1.CurrentRowIndex]["inr"].ToString() + " AND itopic =" + pogled[dataGrid1.CurrentRowIndex]["itopic"].ToString() + " AND cmeasure_name = ?";

                        try
                        {
                            oledbconn.Open();
                            da.DeleteCommand = new OleDbCommand(sqlStr, oledbconn);
                            da.DeleteCommand.Parameters.Add(new OleDbParameter("@name", Convert.ToString(dataGrid1[dataGrid1.CurrentRowIndex, 0])));
                            da.DeleteCommand.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                        finally
                        {
                            if (oledbconn.State == ConnectionState.Open)
                                oledbconn.Close();
                        }

                        // pogled still views the table as it was before the delete, so its row 0
                        // supplies the topic to reload.
                        dt = gridPopulate(dataGrid1, (int)pogled[0]["itopic"]);
                        insDelFlag = false;
                    }
                }
                else
                {
                    MessageBox.Show(mBoxText9, mBoxMessage, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                }
            }
        }

        private void RefreshValues()
        {
        }
        /// <summary>
        /// Checks for a new measure whether the name (str2), and then the abbreviation (str1),
        /// already occurs in any row of any topic. It returns true on the first hit and marks that
        /// box red.
        /// </summary>
        private bool isParameterExisting(string str1, string str2)
        {
            string stmt;
            try
            {
                oledbconn.Open();
                stmt = "Select count(cmeasure_name) from measures_details where cmeasure_name = ?";
                OleDbCommand command = new OleDbCommand(stmt, oledbconn);
                command.Parameters.Add(new OleDbParameter("@name", str2));
                if (int.Parse(command.ExecuteScalar().ToString()) > 0)
                {
                    MessageBox.Show(mBoxText10, mBoxMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    this.tbExistingParam.BackColor = Error;
                    return true;
                }
                this.tbExistingParam.BackColor = Focused;
                stmt = "Select count(cmeasure_code) from measures_details where cmeasure_code = ?";
                command = new OleDbCommand(stmt, oledbconn);
                command.Parameters.Add(new OleDbParameter("@code", str1));
                if (int.Parse(command.ExecuteScalar().ToString()) > 0)
                {
                    MessageBox.Show(mBoxText11, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                    this.tbAbbreviation.BackColor = Error;
                    return true;
                }
                this.tbAbbreviation.BackColor = Focused;
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // A database error counts as "exists", so the insert is blocked.
                return true;
            }
            finally
            {
                if (oledbconn.State == ConnectionState.Open)
                    oledbconn.Close();
            }
        }
		
			  /// <summary>
			  /// Duplicate check for an edit: like isParameterExisting, but rows with the given inr
			  /// are excluded, so an edited row does not collide with its own unchanged name or
			  /// code. An error also returns true and blocks the update.
			  /// </summary>
			  private bool isParameterExistingByUpdate(string name, string code, string inr)
        {
            try
            {
                oledbconn.Open();
				string stmt = "Select count(cmeasure_name) from measures_details where (cmeasure_name = ?) and (inr <> " + inr + ")";
                OleDbCommand command = new OleDbCommand(stmt, oledbconn);
                command.Parameters.Add(new OleDbParameter("@name", name));
                if (int.Parse(command.ExecuteScalar().ToString()) > 0)
                {
                    MessageBox.Show(mBoxText10, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                    this.oledbconn.Close();
                    return true;
                }
				stmt = "Select count(cmeasure_code) from measures_details where (cmeasure_code = ?) and (inr <> " + inr + ")";
                command = new OleDbCommand(stmt, oledbconn);
                command.Parameters.Add(new OleDbParameter("@code", code));
				if (int.Parse(command.ExecuteScalar().ToString()) > 0)
				{                    
					MessageBox.Show(mBoxText11, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
					this.oledbconn.Close();
					return true;
				}
				return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return true;
            }
            finally
            {
                if (oledbconn.State == ConnectionState.Open)
                    oledbconn.Close();
            }
        }
        #endregion

        /// <summary>
        /// Moving to another cell is the point at which edits made in the text boxes are saved.
        /// </summary>
        private void dataGrid1_CurrentCellChanged(object sender, System.EventArgs e)
        {
            updateDB();
        }

        /// <summary>
        /// Commits the boxes' edits to the row at prevRowIndex when they are valid, changed, unique
        /// and the row is neither a system row nor a base value. It then loads the newly current
        /// row into the boxes and the prev snapshot. It is called on cell change, before a category
        /// reload, before a new entry and on closing.
        /// </summary>
        private void updateDB()
        {
            try
            {
                if (dt.Rows.Count > 0)
                {
                    DataView pogled = dt.DefaultView;
                    // Moving away during new-measure entry drops the unsaved entry and shows the
                    // current row again.
                    if (this.insDelFlag)
                    {
                        this.insDelFlag = false;
                        this.labInsert.Visible = false;
                        tbEqualize();
                    }
                    tbDisableForBaseVal();
                    // A duplicate was rejected on the previous pass, so the old code is put back
                    // in the grid, the boxes are reloaded from the current row, and nothing is
                    // saved.
                    if (rowChanged)
                    {
                        dataGrid1[prevRowIndex, 1] = prevCode;
                        tbEqualize();
                        rowChanged = false;
                        return;
                    }
                    string updateCommand;
                    if ((ID[0] != string.Empty) && textBoxValidate() && isTextChanged() && pogled[prevRowIndex]["isSysRecord"].ToString() != "1" && pogled[prevRowIndex]["isBaseVal"].ToString() != "1")
                    {
						// ID[1] is still the inr of the edited row, so the check skips that row
						// itself.
						if (isParameterExistingByUpdate(tbExistingParam.Text, tbAbbreviation.Text, ID[1]))
                        {
							// On a duplicate the snapshot is left unchanged and the old name is
							// restored in the grid; rowChanged makes the next pass restore the
							// code as well.
							rowChanged = true;
                            dataGrid1[prevRowIndex, 0] = prevName;
                            return;
                        }
                        ID[0] = pogled[prevRowIndex]["itopic"].ToString();
                        ID[1] = pogled[prevRowIndex]["inr"].ToString();
                        // The row is identified by its itopic and inr. The factor goes in as a
                        // quoted literal with dots, while code and name are positional parameters
                        // in that order.
                        updateCommand = "UPDATE measures_details SET ffactor = '" + this.tbCoef.Text.Replace(",", ".") + "', cmeasure_code = ?, cmeasure_name = ? WHERE itopic = " + ID[0] + " and inr = "+ ID[1] + "";
                        try
                        {
                            oledbconn.Open();
                            da.UpdateCommand = new OleDbCommand(updateCommand, oledbconn);
                            da.UpdateCommand.Parameters.Add(new OleDbParameter("@code", this.tbAbbreviation.Text));
                            da.UpdateCommand.Parameters.Add(new OleDbParameter("@name", this.tbExistingParam.Text));
                            da.UpdateCommand.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                        finally
                        {
                            if (oledbconn.State == ConnectionState.Open)
                                oledbconn.Close();
                        }
                    }

                    // The snapshot now moves to the current row, so later edits are compared with,
                    // and saved against, this row.
                    prevName = pogled[dataGrid1.CurrentRowIndex]["cmeasure_name"].ToString();
                    prevFfactor = pogled[dataGrid1.CurrentRowIndex]["ffactor"].ToString().Replace(",", ".");
                    prevCode = pogled[dataGrid1.CurrentRowIndex]["cmeasure_code"].ToString();
                    ID[0] = pogled[dataGrid1.CurrentRowIndex]["itopic"].ToString();
                    ID[1] = pogled[dataGrid1.CurrentRowIndex]["inr"].ToString();
                    this.prevRowIndex = dataGrid1.CurrentRowIndex;
                    this.tbAbbreviation.Text = this.prevCode;
                    this.tbExistingParam.Text = this.prevName;
                    // The factor is parsed and reformatted with Globals.NFI, so the box shows the
                    // provider's form of the stored value.
                    double tmp = double.Parse(this.prevFfactor, Globals.NFI);
                    this.tbCoef.Text = tmp.ToString(Globals.NFI);
                    this.currCellFlag = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "UpdateDB()");
            }
        }

        /// <summary>
        /// Exact string comparison with the snapshot, so a different spelling of the same number,
        /// such as "2.50" against "2.5", counts as a change.
        /// </summary>
        private bool isTextChanged()
        {
            if (this.tbAbbreviation.Text != this.prevCode || this.tbCoef.Text != this.prevFfactor || this.tbExistingParam.Text != this.prevName)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Copies the name box into column 0 of the current grid row as the user types, unless a
        /// new measure is being entered or the grid is empty.
        /// </summary>
        private void tbExistingParam_TextChanged(object sender, System.EventArgs e)
        {
            if (!this.insDelFlag && dt.Rows.Count > 0)
                dataGrid1[dataGrid1.CurrentRowIndex, 0] = this.tbExistingParam.Text;
        }

        /// <summary>
        /// Copies the abbreviation box into column 1 of the current grid row, under the same
        /// conditions as the name box.
        /// </summary>
        private void tbAbbreviation_TextChanged(object sender, System.EventArgs e)
        {
            if (!this.insDelFlag && dt.Rows.Count > 0)
                dataGrid1[dataGrid1.CurrentRowIndex, 1] = this.tbAbbreviation.Text;
        }

        /// <summary>
        /// Writes the coefficient into column 2 of the row held in the boxes (prevRowIndex), and
        /// only when it parses with Globals.NFI. The value is formatted with the current culture,
        /// with dots turned into commas.
        /// </summary>
        private void tbCoef_TextChanged(object sender, System.EventArgs e)
        {
            if (!this.insDelFlag && dt.Rows.Count > 0 && this.tbCoef.Text != string.Empty)
            {
                double d2;
                if (double.TryParse(this.tbCoef.Text, NumberStyles.Float | NumberStyles.AllowThousands, Globals.NFI, out d2))
                    dataGrid1[prevRowIndex, 2] = d2.ToString().Replace(".", ",");
            }
        }

        private string[] getAbbreviations()
        {
            string[] abb = new string[1];
            return abb;
        }

        /// <summary>
        /// Disables the three boxes for base-value and system rows, so that only user-added
        /// non-base measures can be edited. It reads the current grid row.
        /// </summary>
        private void tbDisableForBaseVal()
        {
            DataView pogled = dt.DefaultView;
            if (pogled[dataGrid1.CurrentRowIndex]["isBaseVal"].ToString() == "1" || pogled[dataGrid1.CurrentRowIndex]["isSysRecord"].ToString() == "1")
            {
                tbAbbreviation.Enabled = false;
                tbCoef.Enabled = false;
                tbExistingParam.Enabled = false;
            }
            else
            {
                tbAbbreviation.Enabled = true;
                tbCoef.Enabled = true;
                tbExistingParam.Enabled = true;
            }
        }

        /// <summary>
        /// Reloads the boxes and the prev snapshot from the current grid row, or clears both when
        /// the table is empty. Because the two agree afterwards, isTextChanged reports no change.
        /// </summary>
        private void tbEqualize()
        {
            try
            {
                if (dt.Rows.Count > 0)
                {
                    DataView pogled = dt.DefaultView;
                    this.tbExistingParam.Text = pogled[dataGrid1.CurrentRowIndex]["cmeasure_name"].ToString();
                    this.tbCoef.Text = pogled[dataGrid1.CurrentRowIndex]["ffactor"].ToString().Replace(",", ".");
                    this.tbAbbreviation.Text = pogled[dataGrid1.CurrentRowIndex]["cmeasure_code"].ToString();

                    prevName = pogled[dataGrid1.CurrentRowIndex]["cmeasure_name"].ToString();
                    prevFfactor =pogled[dataGrid1.CurrentRowIndex]["ffactor"].ToString().Replace(",", ".");
                    prevCode = pogled[dataGrid1.CurrentRowIndex]["cmeasure_code"].ToString();
                }
                else
                {
                    tbExistingParam.Text = "";
                    tbCoef.Text = "";
                    tbAbbreviation.Text = "";
                    prevName = "";
                    prevFfactor = "";
                    prevCode = "";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "tbEqualize");
            }
        }

        /// <summary>
        /// Saves an edit still pending in the boxes, since closing does not raise a cell change.
        /// </summary>
        private void AddNewCategory_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            updateDB();
        }

        /// <summary>
        /// True when a topic with exactly this name exists in measures_topics. A database error
        /// also returns true, so a new category is not inserted.
        /// </summary>
        private bool isTopicExisting(string str)
        {
            try
            {
                OleDbCommand command = new OleDbCommand("SELECT count(isSysTopic) FROM measures_topics WHERE ctopic_name = ?", oledbconn);
                command.Parameters.Add(new OleDbParameter("@name", str));
                oledbconn.Open();
                if (int.Parse(command.ExecuteScalar().ToString()) > 0)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return true;
            }
            finally
            {
                if (oledbconn.State == ConnectionState.Open)
                    oledbconn.Close();
            }

        }

        /// <summary>
        /// Creates a new category. The name must be at most 20 characters, not blank once spaces
        /// are removed, and not already used. It then becomes the topic whose measures are entered
        /// next.
        /// </summary>
        private void butAdd_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.tbCategory.Text.Length > 20)
                {
                    this.tbCategory.BackColor = Error;
                    MessageBox.Show(mBoxText16, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                    return;
                }
                string tmpStr = tbCategory.Text.Replace(" ", "");
                if (tmpStr == "")
                {
                    MessageBox.Show(mBoxText12, mBoxMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    this.tbCategory.BackColor = Error;
                    return;
                }
                this.tbCategory.BackColor = Focused;
                if (isTopicExisting(this.tbCategory.Text))
                {
                    MessageBox.Show(mBoxText13, mBoxMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    this.tbCategory.BackColor = Error;
                    return;
                }
                this.tbCategory.BackColor = Focused;
                OleDbCommand command1 = new OleDbCommand("select max(itopic_id) from measures_topics", oledbconn);
                oledbconn.Open();
                // The new topic id is the largest existing itopic_id plus one; with 12 as the
                // largest, the new category gets 13.
                this.whichTopic = int.Parse(command1.ExecuteScalar().ToString()) + 1;
                string stmt = "insert into measures_topics(itopic_id, ctopic_name, isSysTopic) values(" + this.whichTopic.ToString() + ", ?, 0)";
                command1 = new OleDbCommand(stmt, oledbconn);
                command1.Parameters.Add(new OleDbParameter("@name", this.tbCategory.Text));
                command1.ExecuteNonQuery();
                oledbconn.Close();
                // In add mode the grid is queried by the new whichTopic, which has no rows yet, so
                // the grid and boxes come up empty.
                tbAndGridInit();
                this.butAdd.Text = butAdd_NewCat;
                tbEnable();
                // Clearing the flag allows butUpdate_Click to save measures for the new topic.
                newCatToBeInserted = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                if (oledbconn.State == ConnectionState.Open)
                    oledbconn.Close();
            }
        }

        /// <summary>
        /// Clears and disables the three boxes, so nothing can be typed until butNewParam_Click
        /// enables them.
        /// </summary>
        private void tbEnable()
        {
            tbCoef.Text = "";
            tbExistingParam.Text = "";
            tbAbbreviation.Text = "";
            tbCoef.Enabled = false;
            tbExistingParam.Enabled = false;
            tbAbbreviation.Enabled = false;
        }

        /// <summary>
        /// True when the topic's isSysTopic flag reads "1". A missing row or a database error also
        /// returns true, which blocks deletion.
        /// </summary>
        private bool isSysTopic(string id)
        {
            try
            {
                OleDbCommand command1 = new OleDbCommand("Select isSysTopic from measures_topics where itopic_id = " + id, oledbconn);
                oledbconn.Open();
                if (command1.ExecuteScalar().ToString() == "1")
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return true;
            }
            finally
            {
                if (oledbconn.State == ConnectionState.Open)
                    oledbconn.Close();
            }
        }

        private void butDelCat_Click(object sender, System.EventArgs e)
        {
            // Built-in topics cannot be deleted.
            if (isSysTopic(cbCategory.SelectedValue.ToString()))
                MessageBox.Show(mBoxText14, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
            else
            {
                string categoryName = ((DataRowView)cbCategory.Items[cbCategory.SelectedIndex])["ctopic_name"].ToString();
                if (MessageBox.Show(mBoxText15 + categoryName + mBoxText15_1 + "?", mBoxQuestion, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                {
                    try
                    {
                        // The topic row is deleted first, then all measures with that itopic, both
                        // on the same open connection, followed by a combo refill.
                        string comstr = "delete from measures_topics where itopic_id = " + cbCategory.SelectedValue + "";
                        OleDbCommand command1 = new OleDbCommand(comstr, oledbconn);
                        oledbconn.Open();
                        command1.ExecuteNonQuery();
                        comstr = "delete from measures_details where itopic = " + cbCategory.SelectedValue + "";
                        command1 = new OleDbCommand(comstr, oledbconn);
                        command1.ExecuteNonQuery();
                        oledbconn.Close();
                        DBCE.FillTopicsComboBox(cbCategory);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    finally
                    {
                        if (oledbconn.State == ConnectionState.Open)
                            oledbconn.Close();
                    }

                }
            }
        }

        /// <summary>
        /// Loads all captions and message strings from the language files in the Languages folder,
        /// using keys with the "M-2-" prefix. It must run after InitializeComponent and after the
        /// mode flag is set.
        /// </summary>
        private void ChangeLanguage()
        {
            RegistryKey retrieveKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio");
            string appPath = retrieveKey.GetValue("Path", 1).ToString();
            retrieveKey.Close();
            // The executable's subfolder and name are cut off the registered path, and the
            // Languages folder is looked for under what remains.
            string basePath = appPath.Replace("iFDConvert\\galsaLio.exe", "");
            string langPath = basePath + "\\Languages";
            string codeOfForm = "M-2-";
            Languages myLang = new Languages(langPath);
            // When several flags are set, add mode takes precedence, then delete, then edit.
            if (this.addCategory)
            {
                this.Text = myLang.GetFromStringTable(codeOfForm + "TextInsert");
                this.labCategory.Text = myLang.GetFromStringTable(codeOfForm + "labCatInsert");
            }
            else
                if (this.delCategory)
                {
                    this.Text = myLang.GetFromStringTable(codeOfForm + "TextDelete");
                    this.labCategory.Text = myLang.GetFromStringTable(codeOfForm + "labCatDelete");
                }
                else
                    if (this.editCategory)
                    {
                        this.Text = myLang.GetFromStringTable(codeOfForm + "TextEdit");
                        this.labCategory.Text = myLang.GetFromStringTable(codeOfForm + "labCatEdit");
                    }
            this.butDelete = myLang.GetFromStringTable(codeOfForm + "butDelete");
            this.labAbbreviation.Text = myLang.GetFromStringTable(codeOfForm + "labAbbreviation");
            this.labKoef.Text = myLang.GetFromStringTable(codeOfForm + "labKoef");
            this.labExistingParm.Text = myLang.GetFromStringTable(codeOfForm + "labExistingParm");
            this.dataGridTextBoxColumn1.HeaderText = myLang.GetFromStringTable(codeOfForm + "dataGridTextBoxColumn1");
            this.dataGridTextBoxColumn2.HeaderText = myLang.GetFromStringTable(codeOfForm + "dataGridTextBoxColumn2");
            this.dataGridTextBoxColumn3.HeaderText = myLang.GetFromStringTable(codeOfForm + "dataGridTextBoxColumn3");
            this.labInsert.Text = myLang.GetFromStringTable(codeOfForm + "labInsert");
            this.butDelCat.Text = myLang.GetFromStringTable(codeOfForm + "butDelCat");
            this.butAdd.Text = myLang.GetFromStringTable(codeOfForm + "butAdd");
            this.butAdd_NewCat = myLang.GetFromStringTable(codeOfForm + "butAdd_NewCat");
            this.mBoxWarning = myLang.GetFromStringTable(codeOfForm + "mBoxWarning");
            this.mBoxQuestion = myLang.GetFromStringTable(codeOfForm + "mBoxQuestion");
            this.mBoxMessage = myLang.GetFromStringTable(codeOfForm + "mBoxMessage");
            mBoxText1 = myLang.GetFromStringTable(codeOfForm + "mBoxText1");
            mBoxText2 = myLang.GetFromStringTable(codeOfForm + "mBoxText2");
            mBoxText3 = myLang.GetFromStringTable(codeOfForm + "mBoxText3");
            mBoxText3_1 = myLang.GetFromStringTable(codeOfForm + "mBoxText3_1");
            mBoxText4 = myLang.GetFromStringTable(codeOfForm + "mBoxText4");
            mBoxText5 = myLang.GetFromStringTable(codeOfForm + "mBoxText5");
            mBoxText6 = myLang.GetFromStringTable(codeOfForm + "mBoxText6");
            mBoxText7 = myLang.GetFromStringTable(codeOfForm + "mBoxText7");
            mBoxText8_1 = myLang.GetFromStringTable(codeOfForm + "mBoxText8_1");
            mBoxText8_2 = myLang.GetFromStringTable(codeOfForm + "mBoxText8_2");
            mBoxText9 = myLang.GetFromStringTable(codeOfForm + "mBoxText9");
            mBoxText10 = myLang.GetFromStringTable(codeOfForm + "mBoxText10");
            mBoxText11 = myLang.GetFromStringTable(codeOfForm + "mBoxText11");
            mBoxText12 = myLang.GetFromStringTable(codeOfForm + "mBoxText12");
            mBoxText13 = myLang.GetFromStringTable(codeOfForm + "mBoxText13");
            mBoxText14 = myLang.GetFromStringTable(codeOfForm + "mBoxText14");
            mBoxText15 = myLang.GetFromStringTable(codeOfForm + "mBoxText15");
            mBoxText15_1 = myLang.GetFromStringTable(codeOfForm + "mBoxText15_1");
            mBoxText16 = myLang.GetFromStringTable(codeOfForm + "mBoxText16");
            mBoxText17 = myLang.GetFromStringTable(codeOfForm + "mBoxText17");
            mBoxText18 = myLang.GetFromStringTable(codeOfForm + "mBoxText18");
        }

        private void butNewParam_MouseHover(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Toolbar version of the row delete, with the same checks and SQL as the button handler.
        /// Here insDelFlag is raised only after the user confirms, and lowered once the grid is
        /// reloaded.
        /// </summary>
        private void butDel_Click()
        {
            if (dt.Rows.Count == 0)
                return;
            DataView pogled = dt.DefaultView;
            if (pogled[dataGrid1.CurrentRowIndex]["isSysRecord"].ToString() == "1")
            {
                MessageBox.Show(mBoxText7, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
            }
            else
            {
                if (dt.Rows.Count > 0 && pogled[dataGrid1.CurrentRowIndex]["isBaseVal"].ToString() != "1")
                {
                    string strText = mBoxText8_1 + dataGrid1[dataGrid1.CurrentRowIndex, 0] + " - " + dataGrid1[dataGrid1.CurrentRowIndex, 1] + mBoxText8_2;

                    if (MessageBox.Show(strText, mBoxQuestion, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                    {
                        insDelFlag = true;
                        string sqlStr = "DELETE FROM measures_details WHERE inr = " + pogled[dataGrid1.CurrentRowIndex]["inr"].ToString() + " AND itopic =" + pogled[dataGrid1.CurrentRowIndex]["itopic"].ToString() + " AND cmeasure_name = ?";

                        try
                        {
                            oledbconn.Open();
                            da.DeleteCommand = new OleDbCommand(sqlStr, oledbconn);
                            da.DeleteCommand.Parameters.Add(new OleDbParameter("@name", Convert.ToString(dataGrid1[dataGrid1.CurrentRowIndex, 0])));
                            da.DeleteCommand.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                        finally
                        {
                            if (oledbconn.State == ConnectionState.Open)
                                oledbconn.Close();
                        }
                        // The pre-delete view's row 0 supplies the topic id for the reload.
                        dt = gridPopulate(dataGrid1, (int)pogled[0]["itopic"]);
                        insDelFlag = false;
                    }
                }
                else
                {
                    MessageBox.Show(mBoxText9, mBoxMessage, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                }
            }
        }

    }
}
