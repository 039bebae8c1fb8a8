/*
 * A Windows CE form for building a custom measurement category: a name shared by several unit
 * rows, each with its own coefficient. Each click on Add checks the input, adds or replaces a row
 * in the grid table, and adds or replaces one CustomCategory entry in arrCustomCategory. Clicking
 * a grid row switches the next Add into edit mode for that row. Save needs at least two rows; it
 * writes the detail count into the entries and passes the whole list to Loader.SaveCustomCategory.
 * Label, menu and message text comes from Config in the selected language.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Data;
using Microsoft.Win32;
using OpenNETCF.Windows.Forms;

namespace galsaLio
{
	/// <summary>
	/// Summary description for AddCategory.
	/// </summary>
	public class AddCategory : System.Windows.Forms.Form
	{
		#region Fileds
		
		#region vars
		
		/// <summary>
		/// Private fields
		/// </summary>
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.TextBox txtFactor;
		private System.Windows.Forms.TextBox txtCountDetails;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.DataGrid dataGrid;
		private System.Windows.Forms.TextBox txtDetail;
		private System.Windows.Forms.Button btnClose;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.Button btnOK;
		
		/// <summary>
		/// arrays for additional categories and details
		/// </summary>
		private ArrayList arrCustomCategory = new ArrayList();//array for categories
		/// <summary>
		/// Holds one CustomCategory entry per unit row, all sharing the category Name;
		/// Calculator.CalcCustomRow reads such entries as a consecutive run.
		/// </summary>
		private ArrayList arrCustomDetails = new ArrayList();//array for detailes files
		private CustomCategory customCategory;//fur to the one category
		private CustomCategoryDetails customDetails;//for the every category details
		private int CategoryCode=0;			//measure unit category code(integer)
		/// <summary>
		/// Incremented once per added row; not read anywhere in this form.
		/// </summary>
		private int cnt = 0;				//for the rows(DataGrid Updating)
		
		//For edit mode
		private DataRow dr;
		private System.Windows.Forms.Label lblCategoryName;
		private System.Windows.Forms.Label lblFactor;

		/// <summary>
		/// For the system and custom categories
		/// </summary>
		private DataTable category = new DataTable("Category");
		/// <summary>
		/// Set by dataGrid_Click so the next Add replaces the selected row instead of appending;
		/// every Add clears it again.
		/// </summary>
		private bool checkEdit=false;
		/// <summary>
		/// Starts at -1 and goes up once per added row; not read anywhere in this form.
		/// </summary>
		private int currentRec = -1;
		private System.Windows.Forms.MainMenu mainMenu2;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuLang;
		private System.Windows.Forms.MenuItem menuEnglish;
		private System.Windows.Forms.MenuItem menuGerman;
		private System.Windows.Forms.MenuItem menuHelpMain;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuAbout;

		//contain all file's contents
		ArrayList arrFileContent = new ArrayList();

		//loader class for saving mearge units(custom and system)
		Loader myLoader = new Loader();

		//datagrid columns
		DataTable dt = new DataTable();
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
		private System.Windows.Forms.Label lblToolTip;
		private System.Windows.Forms.Label lblNumber;
		private System.Windows.Forms.Label lblDetailName;

		/// <summary>
		/// Data for current category
		/// </summary>
		private int currentRecordIndex=0;//position of the current category name
		private int currentRowIndex=0;//datagrid current row index
		private string selectedDetail = "";//name of the selected detail by the user
		ArrayList arrCurrentDetails = new ArrayList();//contain current category details
		/// <summary>
		/// Counts rows added in add mode (edits leave it alone); btnOK_Click copies it into
		/// CountDetails before saving.
		/// </summary>
		int currentCntDetails = 0;
		
		#endregion

		#endregion
		
		#region Ctor
		
		public AddCategory()
		{

			InitializeComponent();
			
			//menu item checks
			if(MainForm.IsLanguageEnglish)
			{
				this.menuEnglish.Checked = true;
				this.menuGerman.Checked = false;
			}
			else
			{
				this.menuEnglish.Checked = false;
				this.menuGerman.Checked = true;
			}
			
			// dataGrid_Click looks these column names up by string, so renaming them here breaks
			// row selection.
			dt.Columns.Add(new DataColumn("Detail's name",typeof(string)));
			dt.Columns.Add(new DataColumn("Factor",typeof(double)));
			
			//catergories count
			CategoryCode = myLoader.readCustomFile(arrCustomCategory);

			//read custom file contents
			myLoader.readCustomFile(arrFileContent);

			// Starts one above the loaded value; AddNewCategory adds another one before every
			// store, so the first stored entry gets CategoryCode + 2.
			customCategory.Code = CategoryCode + 1;
			this.txtCountDetails.Text = "0";
		
			// Must run after InitializeComponent, because it overwrites the designer texts of
			// labels and menus.
			SetSystemNames();			
		}
		
		#endregion
		
		#region Clean Up
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#endregion
		
		private void InitializeComponent()
		{
			this.txtName = new System.Windows.Forms.TextBox();
			this.txtFactor = new System.Windows.Forms.TextBox();
			this.lblCategoryName = new System.Windows.Forms.Label();
			this.lblFactor = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.txtCountDetails = new System.Windows.Forms.TextBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.txtDetail = new System.Windows.Forms.TextBox();
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.lblDetailName = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.btnOK = new System.Windows.Forms.Button();
			this.mainMenu2 = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuLang = new System.Windows.Forms.MenuItem();
			this.menuEnglish = new System.Windows.Forms.MenuItem();
			this.menuGerman = new System.Windows.Forms.MenuItem();
			this.menuHelpMain = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.lblToolTip = new System.Windows.Forms.Label();
			this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.lblNumber = new System.Windows.Forms.Label();
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(8, 24);
			this.txtName.Size = new System.Drawing.Size(112, 22);
			this.txtName.Text = "";
			this.txtName.LostFocus += new System.EventHandler(this.TextBoxes_LostFocus);
			this.txtName.GotFocus += new System.EventHandler(this.TextBoxes_GotFocus);
			// 
			// txtFactor
			// 
			this.txtFactor.Location = new System.Drawing.Point(136, 24);
			this.txtFactor.Size = new System.Drawing.Size(96, 22);
			this.txtFactor.Text = "";
			this.txtFactor.LostFocus += new System.EventHandler(this.TextBoxes_LostFocus);
			this.txtFactor.GotFocus += new System.EventHandler(this.TextBoxes_GotFocus);
			// 
			// lblCategoryName
			// 
			this.lblCategoryName.Location = new System.Drawing.Point(8, 8);
			this.lblCategoryName.Size = new System.Drawing.Size(104, 16);
			this.lblCategoryName.Text = "Category Name";
			// 
			// lblFactor
			// 
			this.lblFactor.Location = new System.Drawing.Point(136, 8);
			this.lblFactor.Size = new System.Drawing.Size(104, 16);
			this.lblFactor.Text = "Measure Coef.";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(8, 88);
			this.button1.Size = new System.Drawing.Size(48, 20);
			this.button1.Text = "Add";
			this.button1.Click += new System.EventHandler(this.bntAdd_Click);
			// 
			// txtCountDetails
			// 
			this.txtCountDetails.Enabled = false;
			this.txtCountDetails.Location = new System.Drawing.Point(136, 64);
			this.txtCountDetails.Size = new System.Drawing.Size(96, 22);
			this.txtCountDetails.Text = "";
			this.txtCountDetails.Visible = false;
			this.txtCountDetails.LostFocus += new System.EventHandler(this.TextBoxes_LostFocus);
			this.txtCountDetails.GotFocus += new System.EventHandler(this.TextBoxes_GotFocus);
			// 
			// txtDetail
			// 
			this.txtDetail.Location = new System.Drawing.Point(8, 64);
			this.txtDetail.Size = new System.Drawing.Size(112, 22);
			this.txtDetail.Text = "";
			this.txtDetail.LostFocus += new System.EventHandler(this.TextBoxes_LostFocus);
			this.txtDetail.GotFocus += new System.EventHandler(this.TextBoxes_GotFocus);
			this.txtDetail.TextChanged += new System.EventHandler(this.txtDetail_TextChanged);
			// 
			// dataGrid
			// 
			this.dataGrid.Location = new System.Drawing.Point(8, 120);
			this.dataGrid.Size = new System.Drawing.Size(224, 136);
			this.dataGrid.Text = "dataGrid";
			this.dataGrid.Click += new System.EventHandler(this.dataGrid_Click);
			// 
			// lblDetailName
			// 
			this.lblDetailName.Location = new System.Drawing.Point(8, 48);
			this.lblDetailName.Size = new System.Drawing.Size(96, 16);
			this.lblDetailName.Text = "Measures Unit";
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(168, 88);
			this.btnClose.Size = new System.Drawing.Size(64, 20);
			this.btnClose.Text = "Cancel";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(72, 88);
			this.btnOK.Size = new System.Drawing.Size(48, 20);
			this.btnOK.Text = "Save";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// mainMenu2
			// 
			this.mainMenu2.MenuItems.Add(this.menuFile);
			this.mainMenu2.MenuItems.Add(this.menuHelpMain);
			// 
			// menuFile
			// 
			this.menuFile.MenuItems.Add(this.menuLang);
			this.menuFile.Text = "File";
			// 
			// menuLang
			// 
			this.menuLang.MenuItems.Add(this.menuEnglish);
			this.menuLang.MenuItems.Add(this.menuGerman);
			this.menuLang.Text = "Languages";
			// 
			// menuEnglish
			// 
			this.menuEnglish.Checked = true;
			this.menuEnglish.Text = "English";
			this.menuEnglish.Click += new System.EventHandler(this.menuEnglish_Click);
			// 
			// menuGerman
			// 
			this.menuGerman.Text = "German";
			this.menuGerman.Click += new System.EventHandler(this.menuGerman_Click);
			// 
			// menuHelpMain
			// 
			this.menuHelpMain.MenuItems.Add(this.menuHelp);
			this.menuHelpMain.MenuItems.Add(this.menuAbout);
			this.menuHelpMain.Text = "Help";
			this.menuHelpMain.Click += new System.EventHandler(this.menuHelpMain_Click);
			// 
			// menuHelp
			// 
			this.menuHelp.Text = "Help";
			this.menuHelp.Click += new System.EventHandler(this.menuHelp_Click);
			// 
			// menuAbout
			// 
			this.menuAbout.Text = "About";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// lblToolTip
			// 
			this.lblToolTip.Location = new System.Drawing.Point(136, 48);
			this.lblToolTip.Size = new System.Drawing.Size(96, 32);
			this.lblToolTip.Text = "Current Measure Unit Coefficient";
			this.lblToolTip.Visible = false;
			// 
			// dataGridTextBoxColumn1
			// 
			this.dataGridTextBoxColumn1.NullText = "1";
			// 
			// lblNumber
			// 
			this.lblNumber.Location = new System.Drawing.Point(136, 56);
			this.lblNumber.Size = new System.Drawing.Size(104, 16);
			this.lblNumber.Text = "Number of Details";
			this.lblNumber.Visible = false;
			//
			// AddCategory
			//
			this.BackColor = System.Drawing.Color.Gray;
			this.ClientSize = new System.Drawing.Size(240, 264);
			this.Controls.Add(this.lblToolTip);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lblDetailName);
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.txtDetail);
			this.Controls.Add(this.txtCountDetails);
			this.Controls.Add(this.lblNumber);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.lblFactor);
			this.Controls.Add(this.lblCategoryName);
			this.Controls.Add(this.txtFactor);
			this.Controls.Add(this.txtName);
			this.Menu = this.mainMenu2;
			this.MinimizeBox = false;
			this.Text = "AddCategory";
			this.Load += new System.EventHandler(this.AddCategory_Load);
		}
		#region Methods

		/// <summary>
		/// Method to add custom category
		/// </summary>
		public void AddNewCategory()
		{
			// Runs in both modes, so an edit also moves the code forward.
			customCategory.Code += 1;
			string curr;
			if(checkEdit)//editing
			{
				// Finds the entry for the selected row by its original detail name plus the
				// category name; if nothing matches, currentRecordIndex keeps its previous value.
				for(int f=0; f<arrCustomCategory.Count; f++)
				{
					curr = ((CustomCategory)arrCustomCategory[f]).Detail;
					if(curr == selectedDetail && ((CustomCategory)arrCustomCategory[f]).Name == txtName.Text)
					{
						currentRecordIndex=f;
						break;
					}
				}
				customCategory.Name = txtName.Text;
				customCategory.CountDetails = dt.Rows.Count;
				customCategory.Detail = txtDetail.Text;
				bool checkNumber = true;
				try
				{
					double tryNumber = double.Parse(txtFactor.Text);
				}
				catch
				{
					checkNumber = false;
				}
				if(checkNumber)
				{
					customCategory.Factor = double.Parse(txtFactor.Text);
					// Inserting at the index and then removing the element that moved to index+1
					// replaces the entry in place without changing its position.
					arrCustomCategory.Insert(currentRecordIndex, customCategory);
					arrCustomCategory.RemoveAt(currentRecordIndex+1);	
				}
				else
				{
					MessageBox.Show(evvoRix.Messages.msgNumber, "Message",MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
				}
			}
			else//add mode
			{
				customCategory.Name = txtName.Text;
				customCategory.CountDetails = dt.Rows.Count;
				customCategory.Detail = txtDetail.Text;
				bool checkNumber = true;
				try
				{
					double tryNumber = double.Parse(txtFactor.Text);
				}
				catch
				{
					checkNumber = false;
				}
				if(checkNumber)
				{
					customCategory.Factor = double.Parse(txtFactor.Text);
					arrCustomCategory.Add(customCategory);
				}
				else
				{
					MessageBox.Show(evvoRix.Messages.msgNumber, "Message",MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
				}
			}
		}

		/// <summary>
		/// system categories contain method
		/// </summary>
		private bool ArrayCurrentContain(string constObject)
		{
			// Checks the name against the system categories from LoadTableCategories, comparing
			// each item's ToString() for exact equality.
			bool contain = false;
			ArrayList categoriesArray = new ArrayList();
			categoriesArray.Clear();
			myLoader.LoadTableCategories(categoriesArray);
			for(int i=0; i<categoriesArray.Count; i++)
				if(categoriesArray[i].ToString()==constObject)
				{
					contain = true;
					break;
				}
			return contain;
		}

		/// <summary>
		/// Custom category contain method
		/// </summary>
		private bool ArrayContain(string constObject)
		{
			bool contain = false;
			ArrayList arrCategory = new ArrayList();
			arrCategory.Clear();
			// Reads the saved custom file, not arrCustomCategory in memory, so a name used by
			// unsaved rows on this form still passes and more rows can be added under it.
			myLoader.readCustomFile(arrCategory);
			for(int i=0; i<arrCategory.Count; i++)
				if( ((CustomCategory)arrCategory[i]).Name == constObject)
				{
					contain = true;
					break;
				}
			return contain;
		}
		#endregion

		#region Event Handlers


		/// <summary>
		/// Add button event handler
		/// </summary>
		private void bntAdd_Click(object sender, System.EventArgs e)
		{
			// Checks run in this order: name filled, then detail and factor filled, then the name
			// unused, then the factor parseable; each failure shows its own message.
			if(this.txtName.Text != "")
			{	
				if(this.txtDetail.Text != "" && this.txtFactor.Text != "")
				{
					if(!ArrayCurrentContain(this.txtName.Text) && !ArrayContain(this.txtName.Text))
					{
						bool tryNumber=true;
						try
						{
							double isNumber = double.Parse(this.txtFactor.Text);
						}
						catch
						{
							tryNumber = false;
						}
						if(tryNumber)
						{
						// Add branch, taken when the table is empty or no row is selected; it
						// clears checkEdit, so the edit branch below is skipped on the same click.
						if(dt.Rows.Count == 0 || !checkEdit)
						{
							//add new rec 
							cnt++; 
							currentCntDetails++;
							dr = dt.NewRow();
							dr[0] = this.txtDetail.Text;
							// The text goes into the double column; it already passed double.Parse
							// above.
							dr[1] = this.txtFactor.Text;
							dt.Rows.Add(dr);
							DataView view = new DataView(dt);
							this.dataGrid.DataSource=view;
							currentRec++;
							AddNewCategory();
							arrCurrentDetails.Add(this.txtDetail.Text);									
							//cleans all
							this.txtDetail.Text = "";
							this.txtFactor.Text = "";
							this.txtCountDetails.Text = dt.Rows.Count.ToString();
							// Locks the category name after the first row, so every later row and
							// entry uses the same Name.
							this.txtName.Enabled = false;
							checkEdit = false;
						}
						if(dt.Rows.Count > 0 && checkEdit)
						{
							//editing
							for(int j=0; j<arrCurrentDetails.Count; j++)
							{
								if(selectedDetail == arrCurrentDetails[j].ToString())
								{
									currentRowIndex=j;
									break;
								}
							}
							dr = dt.NewRow();
							dr[0] = this.txtDetail.Text;
							dr[1] = this.txtFactor.Text;
							// The row is removed and a new one inserted at the same index, so grid
							// order stays the same as arrCurrentDetails.
							dt.Rows.RemoveAt(currentRowIndex);
							dt.Rows.InsertAt(dr, currentRowIndex);
							arrCurrentDetails[currentRowIndex] = this.txtDetail.Text;
							DataView view = new DataView(dt);
							this.dataGrid.DataSource=view;
							AddNewCategory();
							this.txtFactor.Text="";
							this.txtDetail.Text="";
							checkEdit = false;
						}
						}
						else
						{
							MessageBox.Show(evvoRix.Messages.msgNumber, "Message",MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
							this.txtFactor.Focus();
						}
					}
					else
					{
						MessageBox.Show(evvoRix.Messages.msgExist, "Message",MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
						this.txtName.Focus();
					}
				}
				else
				{
					MessageBox.Show(evvoRix.Messages.msgFill, "Message",MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
				}
			}
			else
			{
				MessageBox.Show(evvoRix.Messages.msgFill, "Message",MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
			}
		}

		//close button
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			MainForm.CheckBoxChecked = false;
			// Closes without saving, so the rows and entries built on this form are dropped.
			this.Dispose();
		}

		/// <summary>
		/// Datagrig event handler
		/// </summary>
		private void dataGrid_Click(object sender, System.EventArgs e)
		{
			if(dt.Rows.Count > 0)
			{
				//we need to edit selected detail
				checkEdit = true;
				// Reads from dt.DefaultView by the grid's current row index, which matches the
				// grid's own view only while neither view is sorted.
				DataView view = dt.DefaultView;
				this.txtFactor.Text = (view[dataGrid.CurrentRowIndex]["Factor"]).ToString();
				this.txtDetail.Text = (view[dataGrid.CurrentRowIndex]["Detail's name"]).ToString();
				// Keeps the row's original name, so the next Add can still find the row after the
				// user changes the detail text.
				selectedDetail = this.txtDetail.Text;
			}
		}

		//mintor GotFocus text boxes
		private void TextBoxes_GotFocus(object sender, System.EventArgs e)
		{
			// Only the factor box shows the coefficient hint; any box brings up the soft input
			// panel.
			if(this.txtFactor.Focused)
				this.lblToolTip.Visible = true;
			inputPanel.Enabled = true;
		}

		//mintor LostFocus text boxes
		private void TextBoxes_LostFocus(object sender, System.EventArgs e)
		{
			inputPanel.Enabled = false;
			this.lblToolTip.Visible = false;
		}

		/// <summary>Save event handler
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{			
			if(dt.Rows.Count > 0)
			{		
				// A category needs at least two units: an empty table shows msgInfo and a single
				// row shows msgItems.
				if(dt.Rows.Count >= 2)
				{
					// The loop does not stop at the first match, so every entry with this name
					// gets the same CountDetails, again replaced in place by Insert and RemoveAt.
					for(int f=0; f<arrCustomCategory.Count; f++)
					{
						string curr = ((CustomCategory)(arrCustomCategory[f])).Name;
						if(curr == this.txtName.Text)
						{
							customCategory=(CustomCategory)arrCustomCategory[f];
							customCategory.CountDetails = currentCntDetails;
							arrCustomCategory.Insert(f, customCategory);
							arrCustomCategory.RemoveAt(f+1);
						}						
					}
					MainForm.checkBox = false;
					MainForm.CheckBoxChecked = false;
					// Saves the whole list, with previously saved categories and the new entries.
					myLoader.SaveCustomCategory(arrCustomCategory);
					MainForm.IsComboBoxChecked = false;
					// Passes the new name back to MainForm through static fields before the form
					// closes.
					MainForm.selectedItem = this.txtName.Text;
					this.Close();
				}
				else
				{
					MessageBox.Show(evvoRix.Messages.msgItems, "Message",MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
				}
			}
			else
			{
				MessageBox.Show(evvoRix.Messages.msgInfo, "Message",MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
			}
		}
		/// <summary>
		/// This method changes label and messages depend on selected language
		/// </summary>
		private void SetSystemNames()
		{
			// The message texts are written into shared static fields, so after a language change
			// every later message box uses the new language, not only those on this form.
			evvoRix.Messages.msgItems = Config.GetExternalValue("msgItems","System",Config.currentLanguage);
			evvoRix.Messages.msgExist = Config.GetExternalValue("msgExist","System",Config.currentLanguage);
			evvoRix.Messages.msgFactor = Config.GetExternalValue("msgFactor","System",Config.currentLanguage);
			evvoRix.Messages.msgFill = Config.GetExternalValue("msgFill","System",Config.currentLanguage);
			evvoRix.Messages.msgInfo = Config.GetExternalValue("msgInfo","System",Config.currentLanguage);
			evvoRix.Messages.msgNumber = Config.GetExternalValue("msgNumber","System",Config.currentLanguage);
			evvoRix.Messages.msgMeasures = Config.GetExternalValue("msgMeasures","System",Config.currentLanguage);

			this.lblCategoryName.Text = Config.GetExternalValue("lblCategoryName","System",Config.currentLanguage);
			this.lblDetailName.Text = Config.GetExternalValue("lblDetailName","System",Config.currentLanguage);
			this.lblFactor.Text = Config.GetExternalValue("lblFactor","System",Config.currentLanguage);
			this.lblToolTip.Text = Config.GetExternalValue("lblToolTip","System",Config.currentLanguage);

			this.menuLang.Text = Config.GetExternalValue("menuLang","System",Config.currentLanguage);
			this.menuAbout.Text = Config.GetExternalValue("menuAbout","System",Config.currentLanguage);
			this.menuFile.Text = Config.GetExternalValue("menuFile","System",Config.currentLanguage);
			this.menuHelp.Text = Config.GetExternalValue("menuHelp","System",Config.currentLanguage);
			this.menuHelpMain.Text = Config.GetExternalValue("menuHelpMain","System",Config.currentLanguage);
		}

		///<summary>
		/// menu item event handler
		///</summary>
		private void menuEnglish_Click(object sender, System.EventArgs e)
		{
			// Does nothing when the language is already checked; otherwise it changes
			// Config.currentLanguage, which other forms read too, and then reloads the texts.
			if(!menuEnglish.Checked)
			{
				Config.currentLanguage  = "English";
				this.menuGerman.Checked = false;
				this.menuEnglish.Checked = true;
				SetSystemNames();
			}
		}

		private void menuGerman_Click(object sender, System.EventArgs e)
		{
			if(!menuGerman.Checked)
			{
				this.menuEnglish.Checked = false;
				this.menuGerman.Checked = true;
				Config.currentLanguage = "German";
				SetSystemNames();
			}
		}

		private void txtDetail_TextChanged(object sender, System.EventArgs e)
		{
			// Detail names are limited to 12 characters; a longer entry clears the whole text
			// rather than cutting it short.
			if(txtDetail.Text.Length > 12)
			{
				MessageBox.Show(evvoRix.Messages.msgMeasures, "Message",MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
				txtDetail.Text = "";
				txtDetail.Focus();
			}
		}
		#endregion

		private void menuHelpMain_Click(object sender, System.EventArgs e)
		{
		
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			// The help files are extracted before the browser is started; the path is built from
			// the language name, for example Languages\HelpEnglish\convert_help.htm.
			Config.ExtractHTM();
			OpenNETCF.Diagnostics.Process p = new OpenNETCF.Diagnostics.Process();
			p.StartInfo.FileName = Config.localPath+"\\Languages\\Help"+Config.currentLanguage+"\\convert_help.htm";
			p.Start(); 
		}

		private void menuHelp_Click(object sender, System.EventArgs e)
		{
			Config.ExtractHTM();
			OpenNETCF.Diagnostics.Process p = new OpenNETCF.Diagnostics.Process();
			// Same as the About handler, but opens introduction.htm.
			p.StartInfo.FileName = Config.localPath+"\\Languages\\Help"+Config.currentLanguage+"\\introduction.htm";
			p.Start(); 
		}

		private void AddCategory_Load(object sender, System.EventArgs e)
		{
		
		}

	}
}
