/*
 * Runs a Windows Forms unit converter: a combo box lists measure categories, and for the chosen
 * category the form builds one input field per visible measure read from an Access database.
 * Construction reads the install folder from the registry, opens the database and swaps
 * placeholder panels for an on-screen keypad and a decimal-places spinner. Load fills the topics,
 * restores the saved topic and accuracy, applies the chosen language and checks registration;
 * closing saves topic and accuracy back. Topic changes, category edits, settings and
 * synchronization all rebuild the field array through LoadDetails, and each conversion path first
 * runs CheckFieldsValues to find the one filled field before calling ConvertValue.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;

using Calc;
using Microsoft.Win32;
using BelsaDex;

namespace VelteZa
{
    public class CalcMeasures : System.Windows.Forms.Form
    {
        /// <summary>
        /// Data-access object created in Init from the Jet connection string; database reads, topic
        /// list fills, field setup, conversions and the state save all go through it, so Init must
        /// run before Load.
        /// </summary>
        DBCal DBCE;
        /// <summary>
        /// Input fields for the topic currently shown, one per visible measure; null until the
        /// first LoadDetails and between a removal and the next load. While loaded, each element is
        /// also in this.Controls.
        /// </summary>
        Detail[] arrDetails;
        /// <summary>
        /// Index into arrDetails of the last filled field found by CheckFieldsValues, or -1 when
        /// none was found; the conversion handlers read it only after a check that returned 1.
        /// </summary>
        int m_iIndexOfNotEmptyField;

        /// <summary>
        /// Message-box caption and texts; ChangeLanguage replaces all four with entries from the
        /// language string table, so these literals show only until it first runs.
        /// </summary>
        string mBoxWarning = "Warning";
        string mBoxText1 = "The number of the parameters is more than 9. Set the number of the active parameters from Settings.";
        string mBoxText2 = "Choose only one measure from which to convert.";
        string mBoxText3 = "Choose only one measure from which to convert.";
        /// <summary>
        /// Mirrors the comma-align check box and is passed to ConvertValue as its last argument; it
        /// starts true to match the box, which the designer checks.
        /// </summary>
        bool addNulls = true;

        /// <summary>
        /// Topic number whose fields are displayed; Topics_Selected updates it, and
        /// RefreshFields(), Settings and Delete reload by it. Starts at 0.
        /// </summary>
        int nCurrentDetailNr = 0;
        /// <summary>
        /// Last parsed input value, set just before each ConvertValue call.
        /// </summary>
        double dcInputValue = 0;
        /// <summary>
        /// Code of the filled field, set by CheckFieldsValues together with the index.
        /// </summary>
        string m_sFieldCode = string.Empty;
        /// <summary>
        /// Gate for the topic combo handler: selection changes made while it is false are ignored.
        /// Load, Add, Edit and Delete set it true.
        /// </summary>
        bool nLoadedflag = false;

        /// <summary>
        /// Field colors: Active marks a filled field and Inactive an empty one after a check;
        /// Focused marks the box being edited.
        /// </summary>
        System.Drawing.Color BackColorActive = System.Drawing.Color.Gold;
        System.Drawing.Color BackColorInactive = System.Drawing.Color.Black;
        System.Drawing.Color BackColorFocused = System.Drawing.Color.DimGray;

        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem17;
		
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelKBD;
		private System.Windows.Forms.Panel panelSpin;
        private System.Windows.Forms.Label labelCommaAlign;
        private System.Windows.Forms.CheckBox cbAddNulls;
        private System.Windows.Forms.MenuItem miFile;
        private System.Windows.Forms.MenuItem miSettings;
        private System.Windows.Forms.MenuItem miLanguages;
        private System.Windows.Forms.MenuItem miBackup;
        private System.Windows.Forms.MenuItem miEdit;
        private System.Windows.Forms.MenuItem miCut;
        private System.Windows.Forms.MenuItem miCopy;
        private System.Windows.Forms.MenuItem miPaste;
        private System.Windows.Forms.MenuItem miModify;
        private System.Windows.Forms.MenuItem miAddCategory;
        private System.Windows.Forms.MenuItem miEditCategory;
        private System.Windows.Forms.MenuItem miDeleteCategory;
        private System.Windows.Forms.MenuItem miHelp;
        private System.Windows.Forms.MenuItem miHelp1;
        private System.Windows.Forms.MenuItem miAbout;
        private ImageButton imageButton1;
        /// <summary>
        /// Keypad and accuracy spinner are created in Init and placed where panelKBD and panelSpin
        /// were; the keypad types into whichever field last got focus.
        /// </summary>
        private KBD kbd;
        private Spinbtn spnbtn;
        private System.Windows.Forms.ComboBox cbTopics;
        /// <summary>
        /// License checker built in the constructor and queried at the end of Load.
        /// </summary>
        private reg_test.zennodor_reg registry;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem miRegister;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem miExit;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private string LocationLangDLL = "";
        public CalcMeasures()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The install path comes from the Path value of the program's key under HKLM; if that
            // value is missing, GetValue returns the default 1, so Path becomes "1".
            RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;
            string Path = rk.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio").GetValue("Path", 1).ToString();
            // Strips the executable and its folder name to get the folder above it, e.g.
            // X:\App\iFDConvert\galsaLio.exe gives X:\App. String.Replace matches
            // case-sensitively.
            string LocPath = Path.Replace(@"\iFDConvert\galsaLio.exe", "");

            // Init must run after InitializeComponent, because it reads the placeholder panels'
            // positions and then removes them.
            Init();

            // The three identifiers are the same ones the Register dialog receives in
            // miRegister_Click.
            registry = new reg_test.zennodor_reg("GalsaLio", "BN1", "CN4", LocPath);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region       Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CalcMeasures));
            this.cbTopics = new System.Windows.Forms.ComboBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miFile = new System.Windows.Forms.MenuItem();
            this.miSettings = new System.Windows.Forms.MenuItem();
            this.miLanguages = new System.Windows.Forms.MenuItem();
            this.miBackup = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miRegister = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.miEdit = new System.Windows.Forms.MenuItem();
            this.miCut = new System.Windows.Forms.MenuItem();
            this.miCopy = new System.Windows.Forms.MenuItem();
            this.miPaste = new System.Windows.Forms.MenuItem();
            this.miModify = new System.Windows.Forms.MenuItem();
            this.miAddCategory = new System.Windows.Forms.MenuItem();
            this.miEditCategory = new System.Windows.Forms.MenuItem();
            this.miDeleteCategory = new System.Windows.Forms.MenuItem();
            this.miHelp = new System.Windows.Forms.MenuItem();
            this.miHelp1 = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.miAbout = new System.Windows.Forms.MenuItem();
            this.btnConvert = new System.Windows.Forms.Button();
            this.panelKBD = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panelSpin = new System.Windows.Forms.Panel();
            this.labelCommaAlign = new System.Windows.Forms.Label();
            this.cbAddNulls = new System.Windows.Forms.CheckBox();
            this.imageButton1 = new BelsaDex.ImageButton();
            this.SuspendLayout();
            // 
            // cbTopics
            // 
            this.cbTopics.Location = new System.Drawing.Point(4, 4);
            this.cbTopics.Name = "cbTopics";
            this.cbTopics.Size = new System.Drawing.Size(148, 21);
            this.cbTopics.TabIndex = 0;
            this.cbTopics.SelectedIndexChanged += new System.EventHandler(this.cbTopics_SelectedIndexChanged);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.miFile,
																					  this.miEdit,
																					  this.miModify,
																					  this.miHelp});
            // 
            // miFile
            // 
            this.miFile.Index = 0;
            this.miFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.miSettings,
																				   this.miLanguages,
																				   this.miBackup,
																				   this.menuItem1,
																				   this.miRegister,
																				   this.menuItem2,
																				   this.miExit});
            this.miFile.Text = "File";
            this.miFile.Click += new System.EventHandler(this.miFile_Click);
            // 
            // miSettings
            // 
            this.miSettings.Index = 0;
            this.miSettings.Text = "Settings";
            this.miSettings.Click += new System.EventHandler(this.miSettings_Click);
            // 
            // miLanguages
            // 
            this.miLanguages.Index = 1;
            this.miLanguages.Text = "Languages";
            this.miLanguages.Click += new System.EventHandler(this.miLanguages_Click);
            // 
            // miBackup
            // 
            this.miBackup.Index = 2;
            this.miBackup.Text = "Synchronize DataBase";
            this.miBackup.Click += new System.EventHandler(this.miBackup_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 3;
            this.menuItem1.Text = "-";
            // 
            // miRegister
            // 
            this.miRegister.Index = 4;
            this.miRegister.Text = "Register";
            this.miRegister.Click += new System.EventHandler(this.miRegister_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 5;
            this.menuItem2.Text = "-";
            // 
            // miExit
            // 
            this.miExit.Index = 6;
            this.miExit.Text = "Exit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // miEdit
            // 
            this.miEdit.Index = 1;
            this.miEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.miCut,
																				   this.miCopy,
																				   this.miPaste});
            this.miEdit.Text = "Edit";
            this.miEdit.Popup += new System.EventHandler(this.miEdit_Popup);
            // 
            // miCut
            // 
            this.miCut.Index = 0;
            this.miCut.Text = "";
            this.miCut.Click += new System.EventHandler(this.miCut_Click);
            // 
            // miCopy
            // 
            this.miCopy.Index = 1;
            this.miCopy.Text = "";
            this.miCopy.Click += new System.EventHandler(this.miCopy_Click);
            // 
            // miPaste
            // 
            this.miPaste.Index = 2;
            this.miPaste.Text = "";
            this.miPaste.Click += new System.EventHandler(this.miPaste_Click);
            // 
            // miModify
            // 
            this.miModify.Index = 2;
            this.miModify.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.miAddCategory,
																					 this.miEditCategory,
																					 this.miDeleteCategory});
            this.miModify.Text = "Modify";
            // 
            // miAddCategory
            // 
            this.miAddCategory.Index = 0;
            this.miAddCategory.Text = "Add Category";
            this.miAddCategory.Click += new System.EventHandler(this.miAdd_Click);
            // 
            // miEditCategory
            // 
            this.miEditCategory.Index = 1;
            this.miEditCategory.Text = "Edit Category";
            this.miEditCategory.Click += new System.EventHandler(this.miEditCategory_Click);
            // 
            // miDeleteCategory
            // 
            this.miDeleteCategory.Index = 2;
            this.miDeleteCategory.Text = "Delete Category";
            this.miDeleteCategory.Click += new System.EventHandler(this.miDeleteCategory_Click);
            // 
            // miHelp
            // 
            this.miHelp.Index = 3;
            this.miHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.miHelp1,
																				   this.menuItem17,
																				   this.miAbout});
            this.miHelp.Text = "Help";
            // 
            // miHelp1
            // 
            this.miHelp1.Index = 0;
            this.miHelp1.Text = "Help";
            this.miHelp1.Click += new System.EventHandler(this.miHelp1_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 1;
            this.menuItem17.Text = "-";
            // 
            // miAbout
            // 
            this.miAbout.Index = 2;
            this.miAbout.Text = "About";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // btnConvert
            // 
            this.btnConvert.BackColor = System.Drawing.Color.Gainsboro;
            this.btnConvert.Location = new System.Drawing.Point(232, 96);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.TabIndex = 1;
            this.btnConvert.Text = "Convert";
            this.btnConvert.Visible = false;
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // panelKBD
            // 
            this.panelKBD.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.panelKBD.Location = new System.Drawing.Point(232, 0);
            this.panelKBD.Name = "panelKBD";
            this.panelKBD.Size = new System.Drawing.Size(80, 80);
            this.panelKBD.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(240, 122);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 32);
            this.label1.TabIndex = 3;
            this.label1.Text = "Accuracy";
            // 
            // panelSpin
            // 
            this.panelSpin.BackColor = System.Drawing.Color.Gray;
            this.panelSpin.Location = new System.Drawing.Point(232, 158);
            this.panelSpin.Name = "panelSpin";
            this.panelSpin.Size = new System.Drawing.Size(68, 20);
            this.panelSpin.TabIndex = 4;
            // 
            // labelCommaAlign
            // 
            this.labelCommaAlign.Location = new System.Drawing.Point(256, 182);
            this.labelCommaAlign.Name = "labelCommaAlign";
            this.labelCommaAlign.Size = new System.Drawing.Size(50, 34);
            this.labelCommaAlign.TabIndex = 5;
            this.labelCommaAlign.Text = "Comma Allign";
            // 
            // cbAddNulls
            // 
            this.cbAddNulls.Checked = true;
            this.cbAddNulls.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAddNulls.Location = new System.Drawing.Point(232, 188);
            this.cbAddNulls.Name = "cbAddNulls";
            this.cbAddNulls.Size = new System.Drawing.Size(16, 24);
            this.cbAddNulls.TabIndex = 6;
            this.cbAddNulls.CheckedChanged += new System.EventHandler(this.cbAddNulls_CheckStateChanged);
            // 
            // imageButton1
            // 
            this.imageButton1.Action = BelsaDex.BtnAction.FixedWidthImageButton;
            this.imageButton1.AssemblyName = "ConvRes.dll";
            this.imageButton1.Image = ((System.Drawing.Image)(resources.GetObject("imageButton1.Image")));
            this.imageButton1.ImagePath = "ans.gif";
            this.imageButton1.Location = new System.Drawing.Point(232, 78);
            this.imageButton1.Name = "imageButton1";
            this.imageButton1.NamespaceName = "ConvRes";
            this.imageButton1.Size = new System.Drawing.Size(82, 16);
            this.imageButton1.TabIndex = 7;
            this.imageButton1.TabStop = false;
            this.imageButton1.Type = BelsaDex.ButtonType.TrasparentPNG;
            this.imageButton1.CustomClick += new BelsaDex.ImageButtonEventHandler(this.imageButton1_CustomClick);
            // 
            // CalcMeasures
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.Gray;
            this.ClientSize = new System.Drawing.Size(320, 461);
            this.Controls.Add(this.cbAddNulls);
            this.Controls.Add(this.imageButton1);
            this.Controls.Add(this.labelCommaAlign);
            this.Controls.Add(this.panelSpin);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panelKBD);
            this.Controls.Add(this.btnConvert);
            this.Controls.Add(this.cbTopics);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(166, 122);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(328, 488);
            this.Menu = this.mainMenu1;
            this.MinimumSize = new System.Drawing.Size(328, 488);
            this.Name = "CalcMeasures";
            this.Text = "zennoDor Convert";
            this.Load += new System.EventHandler(this.CalcMeasures_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CalcMeasures_Closing);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() 
        {
            // Starts the message loop with this form as the main window.
            Application.Run(new CalcMeasures());
        }

        //-----------------------------------------------------------------------------------------

        public void Init()
        {
            RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;
            string Path = rk.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio").GetValue("Path", 1).ToString();
            // Only the executable name is stripped here, so the database is expected beside the
            // executable: X:\App\iFDConvert\galsaLio.exe gives X:\App\iFDConvert.
            string newPath = Path.Replace(@"\galsaLio.exe", "");

            // Jet 4.0 OLE DB connection string to measures.mdb in that folder, opened with Share
            // Deny None; any '@' characters are removed from the folder first.
            string OLEDB_Builder = ("Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=1" +
                ";Data Source=" + newPath.Replace("@", "") + @"\measures.mdb" + ";Jet OLEDB:Engine Type=5" +
                ";Provider=\"Microsoft.Jet.OLEDB.4.0\";Jet OLEDB:System database=;Jet OLEDB:SFP=False;persist security info=False" +
                ";Extended Properties=;Mode=Share Deny None;Jet OLEDB:Encrypt Database=False;Jet OLEDB:Create System Database=False" +
                ";Jet OLEDB:Don't Copy Locale on Compact=False;Jet OLEDB:Compact Without Replica Repair=False;User ID=Admin" +
                ";Jet OLEDB:Global Bulk Transactions=1");

            DBCE = new DBCal(OLEDB_Builder);

            // Each designer placeholder is swapped for the real control at the same spot; the
            // keypad also takes the panel's size, the spinner only its location.
            kbd = new KBD();
            kbd.Location = panelKBD.Location;
            kbd.Size = panelKBD.Size;
            this.Controls.Add(kbd);
            this.Controls.Remove(panelKBD);
            spnbtn = new Spinbtn();
            spnbtn.Location = panelSpin.Location;
            // Initial accuracy of 5 decimal places; AutoRun later replaces it with the saved value
            // or 3.
            spnbtn.SetValue(5);
            this.Controls.Add(spnbtn);
            this.Controls.Remove(panelSpin);
            
        }

        /// <summary>
        /// Rebuilds the fields only when a different topic is chosen: the old Detail controls leave
        /// the form first so two sets never overlap, then the new topic loads and becomes current.
        /// Picking the stored number again, including 0 at start, keeps the existing fields.
        /// </summary>
        void Topics_Selected(int iNum)
        {
			if (nCurrentDetailNr != iNum)
			{
                if (arrDetails != null)
                {
                    for (int i = 0; i < arrDetails.Length; i++)
                        this.Controls.Remove(arrDetails[i]);
                    arrDetails = null;
                }
                LoadDetails(iNum);
				nCurrentDetailNr = iNum;
			}
        }

        private void imageButton1_CustomClick(object sender, EventArgs e)
        {
            try
            {
                // CheckFieldsValues returns how many fields hold text: more than one gets the
                // warning, zero does nothing, exactly one is converted.
                int checkResult = CheckFieldsValues();
                if (checkResult > 1 || checkResult == -1)
                {
                    MessageBox.Show(mBoxText2, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
                else if (checkResult == 1)
                {
                    // The comma is written back into the field's value as a point, then
                    // apostrophes are dropped for parsing: 1'234,5 becomes 1234.5 before
                    // Double.Parse with Globals.NFI.
                    arrDetails[m_iIndexOfNotEmptyField].sTxtValue = arrDetails[m_iIndexOfNotEmptyField].sTxtValue.Replace(",", ".");
                    dcInputValue = Double.Parse(arrDetails[m_iIndexOfNotEmptyField].sTxtValue.Replace("'", ""), Globals.NFI);
                    // ConvertValue gets all fields, the source field's code and topic, the parsed
                    // value, the spinner's decimal places and the comma-align flag.
                    DBCE.ConvertValue(arrDetails, m_sFieldCode, arrDetails[m_iIndexOfNotEmptyField].topicNr, dcInputValue, spnbtn.GetValue(), addNulls);
                }
            }
            catch (Exception exc)
            {
                // Any parse or database failure is shown as a message box rather than passed on.
                MessageBox.Show(exc.Message);
            }
        }

        private void LoadDetails(int iTopic_id)
        {
            Settings set;
            // When the topic has more active parameters than the form allows, the user must reduce
            // them in Settings; RefreshFields then calls back into this method, so warning and
            // dialog repeat until the check passes.
            if (DBCE.isMoreThanN(iTopic_id))
            {
                MessageBox.Show(mBoxText1, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                set = new Settings(iTopic_id);
                set.ShowDialog();
                set.Dispose();
                RefreshFields(iTopic_id);
                return;
            }
            // Counts this topic's measures with iview = 1; the array is sized to that count and
            // filled by InitDetails, so the visible flag in the table decides how many fields
            // appear.
            int iDetails = DBCE.GetCountFromTable("measures_details", "itopic = " + iTopic_id.ToString() + " AND iview = 1");

            if(iDetails >= 0)
            {
                arrDetails = new Detail[iDetails];
                DBCE.InitDetails(arrDetails, iTopic_id);

                for (int i = 0; i < arrDetails.Length; i++)
                {
                    // The focus handlers keep only one field filled and point the keypad at it.
                    arrDetails[i].txtBox.GotFocus += new EventHandler(arrDetails_GotFocus);
                    arrDetails[i].txtBox.LostFocus += new EventHandler(arrDetails_LostFocus);
                    // Adding to Controls is what displays each field; the removal loops in
                    // Topics_Selected and RefreshFields rely on these same instances.
                    this.Controls.Add(arrDetails[i]);
                }
            }
        }

        /// <summary>
        /// Same flow as the image button, except apostrophes stay in the text, so an input such as
        /// 1'234 fails to parse and the error message is shown.
        /// </summary>
        private void btnConvert_Click(object sender, System.EventArgs e)
		{
            try
            {
                int checkResult = CheckFieldsValues();
                if (checkResult > 1 || checkResult == -1)
                {
					MessageBox.Show(mBoxText2, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
                else if (checkResult == 1)
                {
                    arrDetails[m_iIndexOfNotEmptyField].sTxtValue = arrDetails[m_iIndexOfNotEmptyField].sTxtValue.Replace(",", ".");
                    dcInputValue = Double.Parse(arrDetails[m_iIndexOfNotEmptyField].sTxtValue, Globals.NFI);
                    DBCE.ConvertValue(arrDetails, m_sFieldCode, arrDetails[m_iIndexOfNotEmptyField].topicNr, dcInputValue, spnbtn.GetValue(),addNulls);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
		}

		/// <summary>
		/// Returns the parsed text of the first Detail, in Controls order, whose box is not empty,
		/// or 0 when none has text.
		/// </summary>
		double fromTextBox()
		{
			for(int i = 0; i < Controls.Count; i ++)
				if(typeof(Detail) == this.Controls[i].GetType() && ((Detail)this.Controls[i]).txtBox.Text != string.Empty)
					return double.Parse(((Detail)this.Controls[i]).txtBox.Text, Globals.NFI);

			return 0;
		}
		/// <summary>
		/// Conversion run after the comma-align setting changes; same checks and parsing as
		/// btnConvert_Click.
		/// </summary>
		void btnCon()
		{
            try
            {
                int checkResult = CheckFieldsValues();
                if (checkResult > 1 || checkResult == -1)
                {
                    MessageBox.Show(mBoxText2, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
                else if (checkResult == 1)
                {
					arrDetails[m_iIndexOfNotEmptyField].sTxtValue = arrDetails[m_iIndexOfNotEmptyField].sTxtValue.Replace(",", ".");
                    dcInputValue = Double.Parse(arrDetails[m_iIndexOfNotEmptyField].sTxtValue, Globals.NFI);
                    DBCE.ConvertValue(arrDetails, m_sFieldCode, arrDetails[m_iIndexOfNotEmptyField].topicNr, dcInputValue, spnbtn.GetValue(), addNulls);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
		}

        /// <summary>
        /// Counts non-empty fields and colors them. Example: values "", "12", "" return 1 with
        /// index 1 and that field's code; with two filled fields, index and code belong to the
        /// later one. When arrDetails is null it returns 0 and leaves index and code unchanged.
        /// </summary>
        int CheckFieldsValues()
        {
            int iCountOfNotEmptyFields = 0;
            if (arrDetails != null)
            {
                // Reset before scanning so a stale index from an earlier topic is not reused.
                m_iIndexOfNotEmptyField = -1;
                m_sFieldCode = string.Empty;
                for (int i = 0; i < arrDetails.Length; i++)
                {
					if (arrDetails[i].sTxtValue != string.Empty)
                    {
                        arrDetails[i].SetTxtFieldBackColor(BackColorActive);
                        m_iIndexOfNotEmptyField = i;
                        m_sFieldCode = arrDetails[i].sCode;
                        iCountOfNotEmptyFields++;
                    }
                    else
                    {
                        arrDetails[i].SetTxtFieldBackColor(BackColorInactive);
                    }
                }
            }
            return iCountOfNotEmptyFields;
        }

        private void cbTopics_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (nLoadedflag == true)
            {
                // Each combo item is a DataRowView whose itopic_id column holds the topic id.
                int iTopic_id = (int)((DataRowView)this.cbTopics.Items[this.cbTopics.SelectedIndex])["itopic_id"];
                // Over the parameter limit, the Settings dialog opens before the topic loads;
                // LoadDetails checks the limit again afterwards.
                if (DBCE.isMoreThanN(iTopic_id))
                {
                    MessageBox.Show(mBoxText1, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Settings set = new Settings(iTopic_id);
                    set.ShowDialog();
                    set.Dispose();
                }
                Topics_Selected((int)((DataRowView)this.cbTopics.Items[this.cbTopics.SelectedIndex])["itopic_id"]);
            }
        }

        /// <summary>
        /// Entering a field clears the text of every other field and resets its color, so at most
        /// one field holds input; the box that got focus ends up with the Focused color.
        /// </summary>
        private void arrDetails_GotFocus(object sender, EventArgs e)
        {
            // The on-screen keypad now types into this box.
            kbd.txtBoxRef = (TextBox)sender;
            for (int i = 0; i < arrDetails.Length; i++)
            {
				if ((TextBox)sender != arrDetails[i].txtBox)
				{
					arrDetails[i].txtBox.Text = "";
                    arrDetails[i].txtBox.BackColor = BackColorInactive;
				}
            }
            ((TextBox)sender).BackColor = BackColorInactive;
            ((TextBox)sender).BackColor = BackColorFocused;
        }

        /// <summary>
        /// Leaving a field drops the highlight back to the inactive color.
        /// </summary>
        private void arrDetails_LostFocus(object sender, EventArgs e)
        {
            ((TextBox)sender).BackColor = BackColorInactive;
        }


        /// <summary>
        /// Reloads the current topic's fields after something may have changed its measures, such
        /// as Settings, Delete or synchronization.
        /// </summary>
        public void RefreshFields()
        {
            if (arrDetails != null)
            {
                for (int i = 0; i < arrDetails.Length; i++)
                {
                    this.Controls.Remove(arrDetails[i]);
                }
                arrDetails = null;
            }
            LoadDetails(nCurrentDetailNr);
        }

        /// <summary>
        /// Reloads a given topic; nCurrentDetailNr is not changed, so a later RefreshFields() loads
        /// the stored topic instead.
        /// </summary>
        private void RefreshFields(int curTopic)
        {
            if (arrDetails != null)
            {
                for (int i = 0; i < arrDetails.Length; i++)
                {
                    this.Controls.Remove(arrDetails[i]);
                }
                arrDetails = null;
            }
            LoadDetails(curTopic);
        }

        /// <summary>
        /// Opens the category dialog in add mode (blDel false) for the selected topic, then refills
        /// the combo and restores the selection index.
        /// </summary>
        private void miAdd_Click(object sender, EventArgs e)
        {
            try
            {
                bool blDel = false;
                int index = cbTopics.SelectedIndex;
                Form frmAddCategory = new AddNewCategory(blDel, (int)((DataRowView)this.cbTopics.Items[this.cbTopics.SelectedIndex])["itopic_id"], index);
                frmAddCategory.ShowDialog();
                frmAddCategory.Dispose();
                // The combo is refilled only after the dialog closes, so a newly added category
                // appears.
                DBCE.FillTopicsComboBox(cbTopics);
                cbTopics.SelectedIndex = index;
                nLoadedflag = true;
                // Other copies of this form under the same MDI container rerun their Load handler
                // so their topic lists include the change; any failure here ends in the catch
                // below.
                foreach (Form frm in this.ParentForm.MdiChildren)
                {
                    if (frm.Name == "CalcMeasures" && !(frm == this))
                    {
                        ((CalcMeasures)frm).CalcMeasures_Load(sender, e);
                    }
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Restores the saved start state: only when measures_sys has exactly one row with isave =
        /// 1 are topic and decimal places read from it; otherwise topic 1 and 3 places are used.
        /// </summary>
        public void AutoRun()
        {
            try
            {
                int nTopic_Id = 1;
                int nDecPlaces = 3;
                if (DBCE.GetCountFromTable("measures_sys", "isave = 1") == 1)
                {
                    DBCE.GetAutoRunParameters(out nTopic_Id, out nDecPlaces);

                    // A saved topic of 0 falls back to topic 1.
                    if (nTopic_Id == 0)
                    {
                        // Setting SelectedValue selects the matching combo item and, when the
                        // selection changes, fires the topic change handler.
                        cbTopics.SelectedValue = 1;
                    }
                    else
                        cbTopics.SelectedValue = nTopic_Id;

                    spnbtn.SetValue(nDecPlaces);
                }
                else
                {
                    cbTopics.SelectedValue = 1;
                    spnbtn.SetValue(nDecPlaces);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                MessageBox.Show("CalcMeasures, Autorun");
            }
        }
        /// <summary>
        /// Convert.ToInt32 turns a null SelectedValue into 0, which AutoRun maps back to topic 1 on
        /// the next start.
        /// </summary>
        private void CalcMeasures_Closing(object sender, CancelEventArgs e)
        {
            //save last topic and decimal places
            DBCE.SaveCalcMeasuresStateOnExit(Convert.ToInt32(cbTopics.SelectedValue), spnbtn.GetValue());
        }

        /// <summary>
        /// The designer sets Checked before attaching this handler, so it does not run during
        /// construction.
        /// </summary>
        private void cbAddNulls_CheckStateChanged(object sender, EventArgs e)
        {
            if (cbAddNulls.Checked == true)
                this.addNulls = true;
            else
                this.addNulls = false;
            // The loop stops at the first field box that is not white and reruns the conversion
            // once, so shown results pick up the new setting; btnCon repeats the one-filled-field
            // check.
            for (int i = 0; i < arrDetails.Length; i++)
            {
                if (arrDetails[i].txtBox.BackColor != Color.White)
                {
                    arrDetails[i].txtBox.Text = arrDetails[i].txtBox.Text;
                    this.btnCon();
                    break;
                }

            }
        }
        /// <summary>
        /// Returns the TextBox of the Detail that has keyboard focus, or null. The exact type
        /// comparison skips subclasses of Detail.
        /// </summary>
        private System.Windows.Forms.Control GetFocusedControl()
        {
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (typeof(Detail) == this.Controls[i].GetType())
                {
                    if (((Detail)this.Controls[i]).txtBox.Focused)
                    {
                        return ((Detail)this.Controls[i]).txtBox;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Enables Copy and Cut when the focused field has selected text, and Paste only when
        /// nothing is selected.
        /// </summary>
        private void miEdit_Popup(object sender, System.EventArgs e)
        {
		string selectedText = string.Empty;

            try
            {

                // With no focused field the cast yields null and reading SelectedText throws
                // NullReferenceException, handled below by disabling all three items.
                selectedText = ((TextBox)GetFocusedControl()).SelectedText;
                #region copy
                if (selectedText != string.Empty)
                {
                    miCopy.Enabled = true;
                    miCut.Enabled = true;
                }
                else
                {
                    miCopy.Enabled = false;
                    miCut.Enabled = false;
                }
                #endregion
                #region paste
                if (selectedText != string.Empty)
                {
                    miPaste.Enabled = false;
                }
                else
                {
                    miPaste.Enabled = true;
                }
                #endregion

            }
            catch (InvalidCastException) { }
            catch (Win32Exception)
            {
                // A Win32 error disables only Paste; Copy and Cut keep their earlier state.
                miPaste.Enabled = false;
            }

            catch (NullReferenceException)
            {
                miCopy.Enabled = false;
                miCut.Enabled = false;
                miPaste.Enabled = false;
            }
        }
        /// <summary>
        /// Copies the focused field's selection to the clipboard; with nothing selected it does
        /// nothing.
        /// </summary>
        private void ClipboardCopy()
        {
            string selectedText = string.Empty;
            try
            {
                // With no focused field the resulting NullReferenceException reaches the general
                // handler and is shown.
                selectedText = ((TextBox)GetFocusedControl()).SelectedText;
                if (selectedText != string.Empty)
                    ((TextBox)GetFocusedControl()).Copy();

            }
            catch (InvalidCastException) { }

            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Moves the focused field's selection to the clipboard; with nothing selected it does
        /// nothing.
        /// </summary>
        private void ClipboardCut()
        {

            string selectedText = string.Empty;

            try
            {
                selectedText = ((TextBox)GetFocusedControl()).SelectedText;
                if (selectedText != string.Empty)
                    ((TextBox)GetFocusedControl()).Cut();

            }
            catch (InvalidCastException) { }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        private void miCut_Click(object sender, System.EventArgs e)
        {
            ClipboardCut(); //cut selected text to clipboard
        }

        private void miPaste_Click(object sender, System.EventArgs e)
        {
            ClipboardPaste();
        }

        private void ClipboardPaste() //pastes content in clipboard at the current cursor position in the selected textbox
        {
            int start = 0;
            int length = 0;
            try
            {
                TextBox tb = ((TextBox)GetFocusedControl());
                start = tb.SelectionStart;
                length = tb.SelectionLength;

                // With no selection Paste inserts at the caret; otherwise the selected range is
                // first deleted from Text, then Paste runs.
                if (length == 0) //no text is selected
                {
                    tb.Paste();
                }
                else
                {
                    tb.Text = tb.Text.Remove(start, length);
                    tb.Paste();
                }
            }
            catch (InvalidCastException) { }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private void miCopy_Click(object sender, System.EventArgs e)
        {
            ClipboardCopy(); //copy selected text to clipboard
        }

        /// <summary>
        /// Opens the registration dialog with the same program identifiers the constructor passes
        /// to the license checker.
        /// </summary>
        private void miRegister_Click(object sender, EventArgs e)
        {
            reg_test.register r = new reg_test.register("GalsaLio", "BN1", "CN4");
            r.ShowDialog();
            r.Dispose();
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

		#region[  ]
		/// <summary>
		/// Reads labels from the language string table in the Languages folder under the folder
		/// above the executable; every key starts with M-1-. Some keys differ from control names:
		/// miExit reads menuItem1, miSettings menuItem4, label1 labRound and labelCommaAlign
		/// label1.
		/// </summary>
		private void ChangeLanguage()
		{
            string prefix = "M-1-";
            RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;
            string Path = rk.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio").GetValue("Path", 1).ToString();
            string newpath = Path.Replace(@"\iFDConvert\galsaLio.exe", "");
            string LocationLanguagesPath = newpath + @"\Languages";
            Languages lang = new Languages(LocationLanguagesPath);

			miFile.Text = lang.GetFromStringTable(prefix + "miFile");
			miExit.Text = lang.GetFromStringTable(prefix + "menuItem1");
			miSettings.Text = lang.GetFromStringTable(prefix + "menuItem4");
			this.miEdit.Text = lang.GetFromStringTable(prefix + "miEdit");
			this.miCut.Text = lang.GetFromStringTable(prefix + "miCut");
			this.miCopy.Text = lang.GetFromStringTable(prefix + "miCopy");
			this.miPaste.Text = lang.GetFromStringTable(prefix + "miPaste");
			this.miModify.Text = lang.GetFromStringTable(prefix + "miModify");
			this.miAddCategory.Text = lang.GetFromStringTable(prefix + "miAdd");
			this.miEditCategory.Text = lang.GetFromStringTable(prefix + "miEditTopic");
			this.miDeleteCategory.Text = lang.GetFromStringTable(prefix + "miDel");
			this.miHelp.Text = lang.GetFromStringTable(prefix + "miHelpM");
			this.miAbout.Text = lang.GetFromStringTable(prefix + "miAbout");
            this.miHelp1.Text = lang.GetFromStringTable(prefix + "miHelp");
			
			btnConvert.Text = lang.GetFromStringTable(prefix + "btnConvert");
			label1.Text = lang.GetFromStringTable(prefix + "labRound");
			labelCommaAlign.Text = lang.GetFromStringTable(prefix + "label1");
			this.miLanguages.Text = lang.GetFromStringTable(prefix + "miLanguages");
			// The message texts switch too, so later warnings appear in the chosen language.
			mBoxWarning = lang.GetFromStringTable(prefix + "mBoxWarning");
			mBoxText1 = lang.GetFromStringTable(prefix + "mBoxText1");
			mBoxText2 = lang.GetFromStringTable(prefix + "mBoxText2");
			mBoxText3 = lang.GetFromStringTable(prefix + "mBoxText3");
			// Mono copies an MDI child's menu into the container's: merge it again for the new texts
			if (this.MergedMenu != null)
			{
				this.MergedMenu.MenuItems.Clear();
				this.MergedMenu.MergeMenu(this.Menu);
			}
		}
		/// <summary>
		/// Lets the user pick a language, then applies it at once; failures are shown under a
		/// System Error caption.
		/// </summary>
		private void miLanguages_Click(object sender, System.EventArgs e)
		{
			try
			{
                RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;
                string Path = rk.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio").GetValue("Path", 1).ToString();
                string newPath = Path.Replace(@"\iFDConvert\galsaLio.exe", "");
                string LocationLanguagesPath = newPath + @"\Languages";
                LanguageForm form = new LanguageForm(LocationLanguagesPath);
				form.ShowDialog();
				form.Dispose();
				ChangeLanguage();
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message, "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
        
		/// <summary>
		/// Settings for the displayed topic; the fields reload afterwards because the active
		/// parameters may have changed.
		/// </summary>
		private void miSettings_Click(object sender, System.EventArgs e)
		{
            Settings set = new Settings(nCurrentDetailNr);
            set.ShowDialog();
            set.Dispose();
            RefreshFields();
            
		}
		#endregion	

        private void CalcMeasures_Load(object sender, EventArgs e)
        {
            try
            {
                // The combo is filled while nLoadedflag may still be false, so selection changes
                // during the fill do not load fields.
                DBCE.FillTopicsComboBox(cbTopics);
                if (cbTopics.Items.Count >= 1)
                {
                    // Setting index 1 first, while the handler still ignores changes, makes the
                    // switch to 0 a real change that fires the handler with loading enabled and
                    // builds the first topic's fields.
                    this.cbTopics.SelectedIndex = 1;
                    nLoadedflag = true;
                    this.cbTopics.SelectedIndex = 0;
                }
                // AutoRun then moves to the saved topic and accuracy, and ChangeLanguage relabels
                // menus, labels and messages.
                AutoRun();

                ChangeLanguage();
                try
                {
                    // Counts same-named MDI children including this one; a second or later copy
                    // returns here and skips the registration check.
                    Form[] frmChildren = this.ParentForm.MdiChildren;
                    int iCount = 0;
                    foreach (Form frm in frmChildren)
                    {
                        if (frm.Name == this.Name)
                        {
                            iCount++;
                            if (iCount > 1)
                                return;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // A failure while reading the MDI children is shown, and the registration
                    // check below still runs.
                    MessageBox.Show(exc.Message);
                }
                //Runs every time when CalcMeasures is opened in main.
                if (!registry.progResgister())
                    this.BeginInvoke(new MethodInvoker(this.Close)); // once shown: Mono fails a form closed in its Load
                
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                MessageBox.Show("CalcMeasures_Load");
            }          
            
        }

        /// <summary>
        /// Edits the selected category in the category dialog, then reloads its fields.
        /// </summary>
        private void miEditCategory_Click(object sender, EventArgs e)
        {
            try
            {
                int index = cbTopics.SelectedIndex;
                int iTopic_id = (int)((DataRowView)this.cbTopics.Items[this.cbTopics.SelectedIndex])["itopic_id"];
                // Topic id 9 is refused with the mBoxText3 warning.
                if (iTopic_id != 9)
                {
                    Form frmAddCategory = new AddNewCategory(iTopic_id, index);
                    frmAddCategory.ShowDialog();
                    frmAddCategory.Dispose();
                    if (cbTopics.Items.Count >= 1)
                        cbTopics.SelectedIndex = index;


                    // After the edit the topic may exceed the parameter limit, in which case
                    // Settings opens before the reload; both branches reload the edited topic.
                    if (DBCE.isMoreThanN(iTopic_id))
                    {
                        MessageBox.Show(mBoxText1, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Settings set = new Settings(iTopic_id);
                        set.ShowDialog();
                        set.Dispose();
                        RefreshFields(iTopic_id);
                    }
                    else
                    {
                        RefreshFields(iTopic_id);
                    }
                    nLoadedflag = true;
                }
                else
                {
					MessageBox.Show(mBoxText3, mBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Opens the category dialog in delete mode (blDel true) for the selected topic, then
        /// refills the combo.
        /// </summary>
        private void miDeleteCategory_Click(object sender, EventArgs e)
        {
            try
            {
                bool blDel = true;
                int index = cbTopics.SelectedIndex;
				Form frmAddCategory = new AddNewCategory(blDel, (int)((DataRowView)this.cbTopics.Items[this.cbTopics.SelectedIndex])["itopic_id"], index);
                frmAddCategory.ShowDialog();
                frmAddCategory.Dispose();
                DBCE.FillTopicsComboBox(cbTopics);
                // Reloads nCurrentDetailNr, the topic that was shown before deletion.
                RefreshFields();
                nLoadedflag = true;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        private void miFile_Click(object sender, EventArgs e)
        {

        }
        private void miAbout_Click(object sender, EventArgs e)
        {
            About frmabout = new About();
            frmabout.ShowDialog();
            frmabout.Dispose();
        }

        private void miBackup_Click(object sender, EventArgs e)
        {
            try
            {
                // Other copies of this form in the MDI container are closed before synchronization
                // runs; afterwards this form reloads its fields from the synchronized data.
                foreach (Form frm in this.ParentForm.MdiChildren)
                {
                    if (frm.Name == "CalcMeasures" && !(frm == this))
                        frm.Close();
                }
                LorvaVex.SyncForm syncfrm = new LorvaVex.SyncForm();
                syncfrm.ShowDialog();
                syncfrm.Dispose();
                RefreshFields();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "miBackup_Click");
            }
        }

        private void miHelp1_Click(object sender, EventArgs e)
        {
            try
            {
				RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;
                string path = string.Empty;
				// The path stays empty when either registry key is absent, so Replace keeps it
				// empty and the help file path becomes relative.
				if(rk.OpenSubKey("SOFTWARE\\IFDAPPS") != null && rk.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio") != null)
				     path = rk.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio").GetValue("Path", 1).ToString();
                string newPath = path.Replace(@"\iFDConvert\galsaLio.exe", "");
                string LocationLanguagesPath = newPath + @"\Languages";
                string lang = Languages.GetLanguageName(LocationLanguagesPath);
                // Drops the first three characters of the language name; a shorter name throws and
                // the message is shown.
                lang = lang.Substring(3);
                // Process.Start opens the file with its associated viewer: the folder above the
                // executable, the IFDConvert subfolder, then the trimmed language name followed by
                // _galsaLio.chm.
                System.Diagnostics.Process.Start(newPath + @"\IFDConvert" + @"\" + lang + @"_galsaLio.chm");
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

    }
}
