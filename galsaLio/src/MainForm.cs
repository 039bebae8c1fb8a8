/*
 * Runs a unit converter form: it loads category names into a combo box, builds a column of
 * label-and-textbox controls in a scrolling panel for the chosen category, and, on the keypad's
 * Calc button, fills every box from the one the user last edited. MainForm_Load creates the
 * Loader, Calculator, keypad and container controls before calling FillCombo, because selecting a
 * combo item runs FillPanel, which needs them all. FillPanel picks one of three layouts: built-in
 * details, a saved detail list, or a custom category. Each box reports edits through
 * tb_OnCodeChange, and btnCustomize_Click converts from that code: inline for binary and
 * temperature, through Calculator for the rest. Much state is shared through public static fields
 * here and on CustomLabelTextBox, and each dialog's Closed event reloads combo and panel through
 * frm_Closed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using Microsoft.Win32;
using OpenNETCF.Windows.Forms;
using OpenNETCF.Threading;
using Microsoft.WindowsCE.Forms;

namespace galsaLio
{
	/// <summary>
	///  galsaLio - Conversion Tool, used to convert values metric value to imperial and backwards
	/// </summary>

	//--- Declaration of Classes ---//

	//--- Custom Windows Form ---//
	public class MainForm : System.Windows.Forms.Form
	{
		//--- Public Static Variables ---//
		public static bool IsLanguageEnglish = true;
		/// <summary>
		/// Set in pairs with IsLanguageEnglish by the two language menu handlers, so after any menu
		/// pick exactly one of the two is true.
		/// </summary>
		public static bool IsLanguageGerman = false;
		/// <summary>
		/// Set true at the start of every FillPanel run.
		/// </summary>
		public static bool IsProcessEnded = false;
		public static bool StartProcess = false;
		/// <summary>
		/// Stepped through 2, 3, 4 and 5 by MainForm_Load as it adds the measures frame, keypad,
		/// accuracy frame and combo contents.
		/// </summary>
		public static int currentObject = 0;

		/// <summary>
		/// Set true by checkBox1_CheckStateChanged whichever way the box turns; FillPanel uses it
		/// to choose which view's binding position to move.
		/// </summary>
		public static bool checkBox = false;
		/// <summary>
		/// Set true when FillPanel builds a built-in view that has 8 or more details.
		/// </summary>
		public static bool ProgressBarEnd = false;
		/// <summary>
		/// FillPanel builds the built-in default view only while this is -1 or the combo has had
		/// focus.
		/// </summary>
		public static int selectedObject = -1;
		/// <summary>
		/// When not empty, this name replaces the combo's selection in FillPanel; every layout path
		/// there resets it to "".
		/// </summary>
		public static string selectedItem = "";
		/// <summary>
		/// True when the current category name matches a custom category entry; it routes both
		/// FillPanel and btnCustomize_Click to the custom-factor path.
		/// </summary>
		public static bool checkCustomCategory = false;
		/// <summary>
		/// Gate for comboBox1_SelectedIndexChanged: cleared when the handler runs and set again by
		/// comboBox1_GotFocus, so index changes raised without the user focusing the combo are
		/// ignored.
		/// </summary>
		public static bool IsComboBoxChecked = true;
		/// <summary>
		/// Set false when custom mode is switched on; FillPanel looks the item up in the
		/// CustomCategories view only while this is true.
		/// </summary>
		public static bool CheckBoxChecked = false;
		/// <summary>
		/// Name of the category the panel was last built for.
		/// </summary>
		public static string ComboItem = "";
		public static string selectedDetail = "";
		public static bool checkChanges = false;


		//--- Private Const Variables ---//
		private const int kSplashUpdateInterval_ms = 200;
		private const int kMinAmountOfSplashTime_ms = 10000;
		private const int SB_HEIGHT_SIP = 174;
		/// <summary>
		/// Height given to the vertical scroll bar in the constructor.
		/// </summary>
		private const int SB_HEIGHT_NOSIP = 174;

		//--- Global Objects and Classes ---//
		private DataSet mySet;
		/// <summary>
		/// mySet, myLoad, myCalc and myKBD are created in MainForm_Load, not in the constructor, so
		/// every handler that uses them relies on the form having loaded.
		/// </summary>
		private Loader myLoad;
		private Calculator myCalc;
		private CustomKBD myKBD;

		//--- Global Variables ---//
		private int lastID;
		/// <summary>
		/// lastID holds the ID of the built-in category FillPanel last loaded, and lastCode the
		/// code of the box last edited; btnCustomize_Click converts from this pair.
		/// </summary>
		private string lastCode;
		/// <summary>
		/// Set true when the combo first gets focus and never cleared here, so from then on
		/// FillPanel always rebuilds the built-in default view.
		/// </summary>
		private bool comboGotFocus = false;

		/// <summary>
		/// CustomCategory entries with Detail and Factor, filled by loadCustomCategories; cleared
		/// before each reload so entries are not added twice.
		/// </summary>
		private ArrayList arrCustomDetailFactor = new ArrayList();
		private ArrayList arrCustomCategory = new ArrayList();

		//--- Current used Object ---//
		public string item = "";
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.Panel PanelMeasures;

		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.Button btnCustomize;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MainMenu mainMenu1;
		/// <summary>
		/// Static list of CustomDetails read by Loader.readFile; any entry whose ID matches the
		/// current category makes FillPanel build the saved layout instead of the default one.
		/// </summary>
		public static System.Collections.ArrayList arrTableDetails;
		/// <summary>
		/// Combo text of the last built-in category shown.
		/// </summary>
		public static string comboSelectedItem;
		private System.Windows.Forms.CheckBox checkBox1;
		/// <summary>
		/// Plain controls used as black frames: ControlAccuracy holds the accuracy panel and is
		/// toggled visible; ControlMeasures holds PanelMeasures, which is scrolled by moving its
		/// Top inside this frame.
		/// </summary>
		private System.Windows.Forms.Control ControlAccuracy;
		private System.Windows.Forms.Control ControlMeasures;

		private System.Windows.Forms.Button btnAccuracyOK;
		private System.Windows.Forms.Button btnAccuracyClose;
		private System.Windows.Forms.Panel panelAccuracy;
		private System.Windows.Forms.NumericUpDown numericUpDown;
		private System.Windows.Forms.MenuItem lngEnglish;
		private System.Windows.Forms.MenuItem lngGerman;
		private System.Windows.Forms.MenuItem menuCategoryView;
		private System.Windows.Forms.MenuItem menuLang;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.MenuItem menuOptions;
		private System.Windows.Forms.MenuItem menuAdd;
		private System.Windows.Forms.MenuItem menuEdit;
		private System.Windows.Forms.MenuItem menuDelete;
		private System.Windows.Forms.MenuItem menuHelpMain;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.Button btnClear;
		public Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private System.Windows.Forms.MenuItem menuAccuracy;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Label lblMeasures;
		/// <summary>
		/// Created in the constructor rather than the designer; its value drives PanelMeasures.Top.
		/// </summary>
		private System.Windows.Forms.VScrollBar vScrollBar;
		//-----------------------------------------------//

		/// <summary>
		/// Constructor
		/// </summary>
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Placed at y=95, the same top as the ControlMeasures frame made in MainForm_Load, so
			// it runs beside the panel it scrolls.
			vScrollBar = new VScrollBar();

			vScrollBar.Location = new Point(223, 95);
			vScrollBar.Size = new Size(16, SB_HEIGHT_NOSIP);
			// Each value change moves the panel; pResizeScrollBar sets the range when the panel is
			// rebuilt.
			vScrollBar.ValueChanged += new EventHandler(vScrollBar_ValueChanged);
			
				
			Controls.Add(vScrollBar);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuCategoryView = new System.Windows.Forms.MenuItem();
			this.menuLang = new System.Windows.Forms.MenuItem();
			this.lngEnglish = new System.Windows.Forms.MenuItem();
			this.lngGerman = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuOptions = new System.Windows.Forms.MenuItem();
			this.menuAccuracy = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuAdd = new System.Windows.Forms.MenuItem();
			this.menuEdit = new System.Windows.Forms.MenuItem();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.menuHelpMain = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.PanelMeasures = new System.Windows.Forms.Panel();
			this.btnCustomize = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.panelAccuracy = new System.Windows.Forms.Panel();
			this.numericUpDown = new System.Windows.Forms.NumericUpDown();
			this.btnAccuracyClose = new System.Windows.Forms.Button();
			this.btnAccuracyOK = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.lblMeasures = new System.Windows.Forms.Label();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuFile);
			this.mainMenu1.MenuItems.Add(this.menuOptions);
			this.mainMenu1.MenuItems.Add(this.menuHelpMain);
			// 
			// menuFile
			// 
			this.menuFile.MenuItems.Add(this.menuCategoryView);
			this.menuFile.MenuItems.Add(this.menuLang);
			this.menuFile.MenuItems.Add(this.menuExit);
			this.menuFile.Text = "File";
			// 
			// menuCategoryView
			// 
			this.menuCategoryView.Text = "Measures View";
			this.menuCategoryView.Click += new System.EventHandler(this.menuItem9_Click);
			// 
			// menuLang
			// 
			this.menuLang.MenuItems.Add(this.lngEnglish);
			this.menuLang.MenuItems.Add(this.lngGerman);
			this.menuLang.Text = "Languages";
			// 
			// lngEnglish
			// 
			this.lngEnglish.Checked = true;
			this.lngEnglish.Text = "English";
			this.lngEnglish.Click += new System.EventHandler(this.lngEnglish_Click);
			// 
			// lngGerman
			// 
			this.lngGerman.Text = "German";
			this.lngGerman.Click += new System.EventHandler(this.lngGerman_Click);
			// 
			// menuExit
			// 
			this.menuExit.Text = "Exit";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuOptions
			// 
			this.menuOptions.MenuItems.Add(this.menuAccuracy);
			this.menuOptions.MenuItems.Add(this.menuItem1);
			this.menuOptions.MenuItems.Add(this.menuAdd);
			this.menuOptions.MenuItems.Add(this.menuEdit);
			this.menuOptions.MenuItems.Add(this.menuDelete);
			this.menuOptions.Text = "Options";
			// 
			// menuAccuracy
			// 
			this.menuAccuracy.Text = "Accuracy";
			this.menuAccuracy.Click += new System.EventHandler(this.menuAccuracy_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "-";
			// 
			// menuAdd
			// 
			this.menuAdd.Text = "Add Category";
			this.menuAdd.Click += new System.EventHandler(this.menuItem10_Click);
			// 
			// menuEdit
			// 
			this.menuEdit.Text = "Edit Category";
			this.menuEdit.Click += new System.EventHandler(this.menuItem12_Click);
			// 
			// menuDelete
			// 
			this.menuDelete.Text = "Delete Category";
			this.menuDelete.Click += new System.EventHandler(this.menuItem11_Click);
			// 
			// menuHelpMain
			// 
			this.menuHelpMain.MenuItems.Add(this.menuItem2);
			this.menuHelpMain.MenuItems.Add(this.menuItem5);
			this.menuHelpMain.MenuItems.Add(this.menuHelp);
			this.menuHelpMain.MenuItems.Add(this.menuAbout);
			this.menuHelpMain.Text = "Help";
			this.menuHelpMain.Click += new System.EventHandler(this.menuHelpMain_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Register";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Text = "-";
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
			// comboBox1
			// 
			this.comboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.comboBox1.Location = new System.Drawing.Point(3, 3);
			this.comboBox1.Size = new System.Drawing.Size(149, 21);
			this.comboBox1.GotFocus += new System.EventHandler(this.comboBox1_GotFocus);
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// PanelMeasures
			// 
			this.PanelMeasures.BackColor = System.Drawing.Color.Silver;
			this.PanelMeasures.Location = new System.Drawing.Point(1, 3);
			this.PanelMeasures.Size = new System.Drawing.Size(221, 176);
			// 
			// btnCustomize
			// 
			this.btnCustomize.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.btnCustomize.Location = new System.Drawing.Point(8, 48);
			this.btnCustomize.Size = new System.Drawing.Size(64, 20);
			this.btnCustomize.Text = "Calculate";
			this.btnCustomize.Visible = false;
			this.btnCustomize.Click += new System.EventHandler(this.btnCustomize_Click_1);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(8, 72);
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.ParentChanged += new System.EventHandler(this.label1_ParentChanged);
			// 
			// checkBox1
			// 
			this.checkBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.checkBox1.Location = new System.Drawing.Point(8, 24);
			this.checkBox1.Size = new System.Drawing.Size(120, 20);
			this.checkBox1.Text = "Custom Categories";
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckStateChanged);
			// 
			// panelAccuracy
			// 
			this.panelAccuracy.BackColor = System.Drawing.Color.DimGray;
			this.panelAccuracy.Controls.Add(this.numericUpDown);
			this.panelAccuracy.Controls.Add(this.btnAccuracyClose);
			this.panelAccuracy.Controls.Add(this.btnAccuracyOK);
			this.panelAccuracy.Location = new System.Drawing.Point(1, 1);
			this.panelAccuracy.Size = new System.Drawing.Size(144, 80);
			// 
			// numericUpDown
			// 
			this.numericUpDown.Location = new System.Drawing.Point(16, 16);
			this.numericUpDown.Maximum = new System.Decimal(new int[] {
																		  14,
																		  0,
																		  0,
																		  0});
			this.numericUpDown.Minimum = new System.Decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  0});
			this.numericUpDown.Size = new System.Drawing.Size(112, 20);
			this.numericUpDown.Value = new System.Decimal(new int[] {
																		1,
																		0,
																		0,
																		0});
			// 
			// btnAccuracyClose
			// 
			this.btnAccuracyClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.btnAccuracyClose.Location = new System.Drawing.Point(80, 48);
			this.btnAccuracyClose.Size = new System.Drawing.Size(48, 20);
			this.btnAccuracyClose.Text = "Close";
			this.btnAccuracyClose.Click += new System.EventHandler(this.btnAccuracyClose_Click);
			// 
			// btnAccuracyOK
			// 
			this.btnAccuracyOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.btnAccuracyOK.Location = new System.Drawing.Point(16, 48);
			this.btnAccuracyOK.Size = new System.Drawing.Size(48, 20);
			this.btnAccuracyOK.Text = "OK";
			this.btnAccuracyOK.Click += new System.EventHandler(this.btnAccuracyOK_Click);
			// 
			// btnClear
			// 
			this.btnClear.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.btnClear.Location = new System.Drawing.Point(88, 48);
			this.btnClear.Size = new System.Drawing.Size(48, 20);
			this.btnClear.Text = "Clear";
			this.btnClear.Visible = false;
			// 
			// lblMeasures
			// 
			this.lblMeasures.Location = new System.Drawing.Point(136, 79);
			this.lblMeasures.Size = new System.Drawing.Size(88, 16);
			this.lblMeasures.Text = "Measure Units";
			// 
			// inputPanel1
			// 
			this.inputPanel1.EnabledChanged += new System.EventHandler(this.inputPanel1_EnabledChanged);
			// 
			// MainForm
			// 
			this.BackColor = System.Drawing.Color.Gray;
			this.ClientSize = new System.Drawing.Size(242, 273);
			this.Controls.Add(this.lblMeasures);
			this.Controls.Add(this.btnClear);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCustomize);
			this.Controls.Add(this.comboBox1);
			this.Menu = mainMenu1;
			this.MinimizeBox = false;
			this.Text = "zennoDor Convert 2.0";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]  
		static void Main() 
		{  
			// Runs the message loop until this form closes.
			Application.Run(new MainForm());  
		}

		/// <summary>
		/// Reading Categories from XML and adding it to Combobox
		/// </summary>
		private void FillCombo()
		{
			// Rebuilds the data set from scratch: the built-in Categories table becomes the
			// combo's source through its DefaultView sorted by Name, then each custom category
			// name is added as an extra row, which the sort places in name order.
			ArrayList alltables = new ArrayList();
			// Passed to LoadTableCategories only to satisfy its parameter; its contents are not
			// read afterwards.
			ArrayList dump = new ArrayList();
			// Drops any Details or CustomCategories table left by FillPanel or the checkbox
			// handler.
			mySet.Tables.Clear();
			mySet.Tables.Add(myLoad.LoadTableCategories(dump));
			mySet.Tables["Categories"].DefaultView.Sort = "Name";
			this.comboBox1.DisplayMember = "Name";
			this.comboBox1.DataSource = mySet.Tables["Categories"].DefaultView;

			// Emptied first because loadCustomCategories appends to it.
			arrCustomDetailFactor.Clear();
			myLoad.loadCustomCategories(alltables, arrCustomDetailFactor);

			// The header's i--, i++ leaves i unchanged; the inner while moves i past every
			// adjacent entry equal to the row just added. Example: names [A, A, B] add row A (i
			// goes 0 to 2), then row B (i reaches 3 and breaks), so only adjacent repeats are
			// merged.
			for(int i=0; i< alltables.Count; i-- , i++)
			{
				DataRow dr	= mySet.Tables["Categories"].NewRow();
				dr["Name"]	= alltables[i].ToString();
				mySet.Tables["Categories"].Rows.InsertAt(dr, 0);

				while(dr["Name"].ToString() == alltables[i].ToString())
				{
					i++;
					if(i == alltables.Count)
					{
						break;
					}
				}
			}

			this.comboBox1.SelectedIndex = 0; // Mono leaves no item selected when the rows are read anew

			// Refreshes the static saved-layout list; FillPanel reads the file again itself before
			// using it.
			arrTableDetails.Clear();
			myLoad.readFile(arrTableDetails);
		}

		/// <summary>
		/// User has select item from combo box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The flag is cleared before FillPanel, so index changes raised while the panel is
			// rebuilt do not run this handler again.
			if(IsComboBoxChecked)
			{
				PanelMeasures.Controls.Clear();
				IsComboBoxChecked = false;
				FillPanel();
				// Moving focus away from the combo means the user's next visit raises GotFocus,
				// which re-arms the flag.
				checkBox1.Focus();
				// Read after FillPanel, so it reflects any position FillPanel moved the combo to.
				ComboItem = ((DataRowView)this.comboBox1.Items[this.comboBox1.SelectedIndex]).Row["Name"].ToString();
			}
		}

		/// <summary>
		/// Fill panel with detail controls
		/// used in every operation
		/// </summary>
		private void FillPanel()
		{
			// Works out the category name, decides whether it is custom, moves the combo's binding
			// position to it and rebuilds PanelMeasures: built-in categories get one box per
			// detail row or per saved entry, custom categories one box per matching entry.
			IsProcessEnded = true;
			// Needs a selected combo item; an index of -1 would make the Items lookup throw.
			item = ((DataRowView)this.comboBox1.Items[this.comboBox1.SelectedIndex]).Row["Name"].ToString();

			ArrayList arrTablesCustom = new ArrayList();
			// Read fresh on every run; each entry is one detail of a custom category, so the same
			// name appears once per detail.
			myLoad.readCustomFile(arrTablesCustom);

			if(selectedItem != "")
				item = selectedItem;

			ComboItem = item;

			// Stops at the first name match with the flag true; otherwise the last pass leaves it
			// false. Example: entries [Speed, Speed, Area] with item Area give false, false, true.
			for(int i1=0; i1< arrTablesCustom.Count; i1++)
			{
				string cat			= ((CustomCategory)arrTablesCustom[i1]).Name;

				if(cat == item)
				{
					checkCustomCategory = true;
					break;
				}
				else
				{
					checkCustomCategory = false;
				}
			}

			// With no entries the loop never runs, so the flag is reset here.
			if(arrTablesCustom.Count == 0)
				checkCustomCategory = false;

			int objIndex=-1;

			// Built-in mode: find the item by the second column of the sorted Categories view;
			// when it is missing, fall back to the first custom entry's name (if any) and the
			// first row.
			if(!checkBox)
			{
				if(checkBox1.Checked == false || CheckBoxChecked == false)
				{
					DeleteCategory.checkDeleteCategory = false;
					if(item != null)
					{
						for(int i=0; i<mySet.Tables["Categories"].DefaultView.Count; i++)
						{
							if(mySet.Tables["Categories"].DefaultView[i].Row[1].ToString() == item)
							{
								objIndex = i;
								break;
							}
						}

						if(objIndex==-1)
						{
							if(arrTablesCustom.Count != 0)
								item = ((CustomCategory)arrTablesCustom[0]).Name;

							ComboItem = item;
							objIndex = 0;
						}

						// The combo is bound to this same view, so moving the binding position
						// moves the combo's selection.
						this.BindingContext[mySet.Tables["Categories"].DefaultView].Position = objIndex;
					}
				}
			}

			// Custom mode, entered only when the box is checked, CheckBoxChecked is true and the
			// delete dialog's flag is clear; the lookup runs against the CustomCategories view.
			if(checkBox)
			{
				if(checkBox1.Checked == true)
				{
					if(CheckBoxChecked == true)
					{
						if(DeleteCategory.checkDeleteCategory == false)
						{
							checkCustomCategory = true;
							if(item != null)
							{
								for(int i=0; i<mySet.Tables["CustomCategories"].DefaultView.Count; i++)
								{
									if(mySet.Tables["CustomCategories"].DefaultView[i].Row[1].ToString() == item)
									{
										objIndex = i;
										break;
									}
								}

								if(objIndex ==-1)
								{
									// Not found: fall back to the first custom entry's name and
									// the first view row.
									item = ((CustomCategory)arrTablesCustom[0]).Name;
									ComboItem = item;
									objIndex = 0;
								}

								this.BindingContext[mySet.Tables["CustomCategories"].DefaultView].Position = objIndex;
							}
						}
					}
				}
			}

			// Built-in category path; custom categories go to the branch at the end.
			if(checkCustomCategory == false)
			{
				checkCustomCategory = false;
				if (this.comboBox1.SelectedIndex != -1)
				{
					comboSelectedItem = this.comboBox1.Text;

					DataRowView drv = (DataRowView)this.comboBox1.SelectedItem;
					// The ID column holds an int, so the unboxing cast matches only that type.
					int id = (int)drv["ID"];
					lastID = id;

					#region DefaultView
					// The previous Details table is removed so the data set holds just the current
					// category's.
					DataTable dt = myLoad.LoadTableDetailsByID(id);

					if (mySet.Tables.IndexOf("Details") != -1)
						mySet.Tables.Remove("Details");

					mySet.Tables.Add(dt);

					// Boxes are 18 pixels tall with 3 between, so row k starts at k*21+2. Example:
					// 3 boxes start at 2, 23 and 44, and the panel height becomes 44+4+18 = 66.
					int h			= 18;
					// Number of details, taken from the Loader after the LoadTableDetailsByID call
					// above.
					int totalCount	= myLoad.CountTableDetails;
					bool newTable	= true;

					arrTableDetails.Clear();
					myLoad.readFile(arrTableDetails);

					int offset		= 0;
					int count		= 0;

					// Counts saved entries for this ID; any match switches to the saved layout in
					// the else branch below.
					for(int i=0; i<arrTableDetails.Count; i++)
					{
						if(((CustomDetails)arrTableDetails[i]).ID == id)
						{
							count++;
							newTable = false;
						}
					}

					if(newTable)
					{
						// Positive when there are fewer than 8 details. Example: 5 details give 3,
						// 10 details give -2, turned to 2 below; both branches build the same
						// boxes, and only the second sets ProgressBarEnd.
						offset = 8-totalCount;

						if(selectedObject==-1 || comboGotFocus)
						{
							int height= 0;

							#region offset>0
							if(offset > 0)
							{
								if (PanelMeasures.Controls.Count > totalCount)
								{
									for (int k = 0; k < offset; k++)
										PanelMeasures.Controls.RemoveAt(PanelMeasures.Controls.Count - 1);
								}
								PanelMeasures.Controls.Clear();

								#region Add TextBoxes
								for (int k = 0; k < totalCount; k++)
								{
									CustomLabelTextBox tb = new CustomLabelTextBox();
									int topLocation = k * (3 + h) + 2;
									int leftLocation = 3;

									tb.Location = new Point(leftLocation,topLocation);
									tb.ForeColor = Color.Silver;
									tb.OnCodeChange += new CustomLabelTextBox.CodeChange(tb_OnCodeChange);

									PanelMeasures.Controls.Add(tb);
									PanelMeasures.BackColor = Color.Silver;

									// Tracks the bottom edge of the last box, used for the panel
									// and frame heights.
									height = topLocation + 4 + h;
								}
								#endregion

								// The frame is 2 pixels taller than the panel it holds.
								ControlMeasures.Size = new Size(223,height+2);
								PanelMeasures.Size = new Size(221,height);
								pResizeScrollBar(height);

								selectedItem = "";
							}
							#endregion

							#region offset<=0
							else if(offset <=0)
							{
								offset = -1 * offset;
								PanelMeasures.Controls.Clear();

								#region Add TextBoxes
								for (int k = 0; k < totalCount; k++)
								{
									CustomLabelTextBox tb = new CustomLabelTextBox();
									int topLocation = k * (3 + h) + 2;
									int leftLocation = 3;

									tb.Location = new Point(leftLocation,topLocation);
									tb.ForeColor = Color.Silver;
									tb.OnCodeChange += new CustomLabelTextBox.CodeChange(tb_OnCodeChange);

									PanelMeasures.Controls.Add(tb);
									PanelMeasures.BackColor = Color.Silver;

									height = topLocation + 4 + h;
								}
								#endregion

								ControlMeasures.Size = new Size(223,height+2);
								PanelMeasures.Size = new Size(221,height);
								pResizeScrollBar(height);

								selectedItem = "";

								ProgressBarEnd = true;
							}
							#endregion

							// Hands the new boxes to the Loader to fill from the Details table.
							myLoad.SetDefaultViewDetails(id,mySet.Tables["Details"], PanelMeasures.Controls);
						}
					}
					else
					{
						#region New View
						// Saved layout: one box per saved entry with this ID, filled from
						// arrTableDetails.
						PanelMeasures.Controls.Clear();

						int myCnt = count;
						int myTop = 0;

						for (int k = 0; k < myCnt; k++)
						{
							CustomLabelTextBox tb = new CustomLabelTextBox();
							int topLocation = k * (3 + h) + 2;
							int leftLocation = 3;

							tb.Location = new Point(leftLocation,topLocation);
							tb.ForeColor = Color.Silver;
							tb.OnCodeChange += new CustomLabelTextBox.CodeChange(tb_OnCodeChange);

							PanelMeasures.Controls.Add(tb);
							PanelMeasures.BackColor = Color.Silver;

							myTop = topLocation + 4 + h;
						}

						ControlMeasures.Size = new Size(223,myTop+2);
						PanelMeasures.Size = new Size(221,myTop);
						selectedItem = "";

						pResizeScrollBar(myTop);
						myLoad.SetNewViewDetails(id,arrTableDetails, PanelMeasures.Controls);
						#endregion
					}
					#endregion
				}
			}

			#region CustomDetailsView
			else
			{
				// Custom view: one box per entry whose name equals the item; totalCount here ends
				// as the bottom edge in pixels, not a count. Example: 2 matches start at 2 and 23,
				// giving 23+4+18 = 45.
				int h			= 18;
				int totalCount	= 0;
				int cnt			= 0;

				PanelMeasures.Controls.Clear();

				for (int k = 0; k < arrTablesCustom.Count; k++)
				{
					if(((CustomCategory)arrTablesCustom[k]).Name == item)
					{
						CustomLabelTextBox tb = new CustomLabelTextBox();
						int topLocation = cnt * (3 + h) + 2;
						int leftLocation = 3;

						tb.Location = new Point(leftLocation,topLocation);
						tb.ForeColor = Color.Silver;
						tb.OnCodeChange += new CustomLabelTextBox.CodeChange(tb_OnCodeChange);

						PanelMeasures.Controls.Add(tb);
						PanelMeasures.BackColor = Color.Silver;

						totalCount = topLocation + 4 + h;
						cnt++;
					}
				}

				selectedItem		= "";

				ControlMeasures.Size= new Size(223,totalCount+2);
				PanelMeasures.Size	= new Size(221,totalCount);
				selectedItem		= ""; 

				pResizeScrollBar(totalCount);

				// Fills the boxes by category name, since custom categories have no ID.
				myLoad.SetDefaultViewCustomDetails(item,PanelMeasures.Controls);
			}
			#endregion

		}

		/// <summary>
		/// User has changed the current Code
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tb_OnCodeChange(object sender, System.EventArgs e)
		{
			// Copies the static code set by CustomLabelTextBox so btnCustomize_Click knows the
			// source box, shows it in label1 and points the keypad at the sender, which must be a
			// TextBoxEx for the cast.
			this.lastCode = CustomLabelTextBox.lastCode;
			label1.Text = CustomLabelTextBox.lastCode;
			myKBD.SetInputTextBox((TextBoxEx)sender);
		}

		/// <summary>
		/// Form is being Loaded
		/// Reading Categories from XML
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			Registry reg = new Registry();

			// These objects exist before FillCombo runs below, because its selection can start
			// FillPanel, which uses all of them.
			arrTableDetails = new ArrayList();
			mySet = new DataSet("Storage Set");
			myLoad = new Loader();
			myCalc = new Calculator();

			currentObject = 2;
			// Calculator-style keypad whose Clear and Calc buttons drive btnClear_Click and
			// btnCustomize_Click.
			myKBD = new galsaLio.CustomKBD(CustomKBD.KBDType.CALC);
			myKBD.Location = new Point(3,3);
			myKBD.Size = new Size(240,88);
			myKBD.tbClear.Click+=new EventHandler(this.btnClear_Click);
			myKBD.tbCalc.Click+=new EventHandler(this.btnCustomize_Click);

			// Frame at y=95 beside the scroll bar; PanelMeasures moves from the designer's layout
			// into it.
			ControlMeasures = new Control();
			ControlMeasures.Location = new Point(2,95);
			ControlMeasures.Size = new Size(223,178);
			ControlMeasures.Controls.Add(PanelMeasures);
			ControlMeasures.BackColor = Color.Black;
			ControlMeasures.Visible = true;
			Controls.Add(ControlMeasures);

			currentObject = 3;
			Controls.Add(myKBD);

			ControlAccuracy = new Control();
			ControlAccuracy.Location = new Point(47,119);
			ControlAccuracy.Size = new Size(146,82);

			currentObject = 4;
			ControlAccuracy.Controls.Add(panelAccuracy);
			ControlAccuracy.BackColor = Color.Black;
			ControlAccuracy.Visible = false;
			Controls.Add(ControlAccuracy);

			// Each BringToFront call puts its control above the ones before it, so the accuracy
			// frame covers the measures and keypad, and lblMeasures ends topmost.
			ControlMeasures.BringToFront();
			myKBD.BringToFront();
			comboBox1.BringToFront();
			btnClear.BringToFront();
			btnCustomize.BringToFront();
			checkBox1.BringToFront();
			ControlAccuracy.BringToFront();
			lblMeasures.BringToFront();

			// Reset before FillCombo so the first conversion has no source box.
			lastID = 0;
			lastCode = "";

			currentObject = 5;
			FillCombo();

			reg.RegProgram("TRIAL");

			// When Registry reports a valid key but rejects the current time, the form shows an
			// error and closes itself.
			if(Registry.ValidKey && !reg.CheckStartDate(DateTime.Now))
			{
				MessageBox.Show("System Error!", "Message",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				Close();
			}

			// A registered copy loses the Register menu entry.
			if(Registry.IsRegistered)
			{
				menuHelpMain.MenuItems.Remove(menuItem2);
			}
		}

		/// <summary>
		/// Get the value from selected detail
		/// using code generated before
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		private string GetValueByCode(string code)
		{
			// Linear search over the panel's boxes, returning the first match's value or "" when
			// no box has the code; every child must be a CustomLabelTextBox or the cast throws.
			string value ="";

			for(int i=0; i<PanelMeasures.Controls.Count; i++)
			{
				if(((CustomLabelTextBox)PanelMeasures.Controls[i]).Code == code)
				{
					value = ((CustomLabelTextBox)PanelMeasures.Controls[i]).Value;
					break;
				}

			}

			return value;

		}

		/// <summary>
		/// Set the value of the detail with this code,
		/// when the view shows it
		/// </summary>
		/// <param name="code"></param>
		/// <param name="value"></param>
		private void SetValueByCode(string code, string value)
		{
			// Unlike GetValueByCode this writes every box with the code, and does nothing when
			// none matches.
			for(int i=0; i<PanelMeasures.Controls.Count; i++)
			{
				if(((CustomLabelTextBox)PanelMeasures.Controls[i]).Code == code)
					((CustomLabelTextBox)PanelMeasures.Controls[i]).SetValue(value);
			}
		}

		/// <summary>
		/// Converts the number from Selected Base to Decimal base.
		/// </summary>
		/// <param name="numb"></param>
		/// <param name="Base"></param>
		/// <returns></returns>
		private int ToDecimal(string numb, int Base)
		{
			// Builds the number digit by digit as n*Base+digit. Example: "1F" in base 16 gives 1,
			// then 1*16+15 = 31. Only uppercase A to F count as letters; any other character goes
			// to Int32.Parse, so "f" throws.
			int n = 0;

			for(int i=0; i<numb.Length; i++)
				if (numb[i].ToString()=="A") 
					n = n * Base + 10; 
				else if (numb[i].ToString()=="B") 
					n = n * Base + 11; 
				else if (numb[i].ToString()=="C") 
					n = n * Base + 12; 
				else if (numb[i].ToString()=="D") 
					n = n * Base + 13;
				else if (numb[i].ToString()=="E") 
					n = n * Base + 14;
				else if (numb[i].ToString()=="F") 
					n = n * Base + 15; 
				else 
					n = n * Base + Int32.Parse(numb[i].ToString());

			return n; 
		}

		/// <summary>
		/// Converts the number from Decimal base to Selected Base.
		/// </summary>
		/// <param name="n"></param>
		/// <param name="Base"></param>
		/// <returns></returns>
		private string FromDecimal(int n, int Base) 
		{ 
			// Repeated division, with each remainder put in front of the result. Example: 31 in
			// base 8 gives 7 (n becomes 3), then 3, so "37". Zero returns "0", a negative n
			// returns "", and letters appear only for base 16.
			string result="", ostatok="";

			if (n == 0)
				return "0";
			while (n>0) 
			{ 
				int s = n % Base; 
				ostatok = s.ToString();

				if (Base == 16) 
					if (s>9 && s<16) 
						if (s==10) 
							ostatok = "A"; 
						else if (s==11)
							ostatok = "B";
						else if (s==12) 
							ostatok = "C"; 
						else if (s==13) 
							ostatok = "D";
						else if (s==14) 
							ostatok = "E";
						else if (s==15) 
							ostatok = "F";
				
				result = result.Insert(0, ostatok); 
				n /= Base; 
			}

			return result; 
		}

		/// <summary>
		/// Calculate a row with the pairs
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void btnCustomize_Click(object sender, System.EventArgs e)
		{
			// Without Registry.REGISTERED this opens RegisterForm instead. Otherwise it reads the
			// last edited box and fills the rest: binary and temperature categories inline,
			// built-in ones through Calculator.CalcRow, custom ones through stored factors.
			if(Registry.REGISTERED)
			{
				// Static flags shared with CustomLabelTextBox are set before any box is written.
				CustomLabelTextBox.IsCalcClicked	= true;
				CustomLabelTextBox.checkGotFocus	= false;
				CustomLabelTextBox.IsCalcClicked	= true;
				CustomLabelTextBox.IsClearClicked	= false;

				string val		= "";
				CustomLabelTextBox.TextBoxGotFocus	= false;

				// With no source code yet, val stays "" and nothing is converted.
				if(lastCode != "Hex")
				{
					if(lastCode != "")
						val = this.GetValueByCode(lastCode);
				}
				else
				{
					val				= this.GetValueByCode(lastCode).ToString();
				}

				#region Has Value
				// Empty, null or a single space leaves every box unchanged.
				if(val != "" && val != null && val != " ")
				{
					#region Binary or Temperature Operations

					// These two categories are matched by their names and computed here rather
					// than by Calculator.
					if(item == "Binary Operations" || item =="Temperature")
					{
						#region Binary Operations
						if(item == "Binary Operations")
						{
							int Base=0;
							string Bin="",Oct="",Hex="";

							#region Calculate the numbers
							// Example: Bin "1010" gives Dec 10, Oct "12" and Hex "A". The static
							// code is pointed at each target before it is written, so afterwards
							// it names the last box written, not the source.
							if(lastCode == "Bin")
							{
								Base		= 2;
								int Dec		= ToDecimal(val.ToString(),Base);
								Oct			= FromDecimal(Dec,8);
								Hex			= FromDecimal(Dec,16);

								#region Fill TextBoxes
								CustomLabelTextBox.lastCode = "Oct";
								SetValueByCode("Oct", Oct);

								CustomLabelTextBox.lastCode = "Dec";
								SetValueByCode("Dec", Dec.ToString());

								CustomLabelTextBox.lastCode = "Hex";
								SetValueByCode("Hex", Hex);
								#endregion

							}
							if(lastCode =="Oct")
							{
								Base		= 8;
								int Dec		= ToDecimal(val,Base);
								Bin			= FromDecimal(Dec,2);
								Hex			= FromDecimal(Dec,16);

								#region Fill TextBoxes
								CustomLabelTextBox.lastCode = "Bin";
								SetValueByCode("Bin", Bin);

								CustomLabelTextBox.lastCode = "Dec";
								SetValueByCode("Dec", Dec.ToString());

								CustomLabelTextBox.lastCode = "Hex";
								SetValueByCode("Hex", Hex);
								#endregion

							}
							if(lastCode == "Dec")
							{
								Base		= 10;
								// Int32.Parse throws on text that is not a whole number.
								int Dec		= Int32.Parse(val);
								Bin			= FromDecimal(Dec,2);
								Oct			= FromDecimal(Dec,8);
								Hex			= FromDecimal(Dec,16);

								#region Fill TextBoxes
								CustomLabelTextBox.lastCode = "Bin";
								SetValueByCode("Bin", Bin);

								CustomLabelTextBox.lastCode = "Oct";
								SetValueByCode("Oct", Oct);

								CustomLabelTextBox.lastCode = "Hex";
								SetValueByCode("Hex", Hex);
								#endregion

							}
							if(lastCode == "Hex")
							{
								Base		= 16;
								int Dec		= ToDecimal(val,Base);
								Bin			= FromDecimal(Dec,2);
								Oct			=FromDecimal(Dec,8);

								#region Fill TextBoxes
								CustomLabelTextBox.lastCode = "Bin";
								SetValueByCode("Bin", Bin);

								CustomLabelTextBox.lastCode = "Oct";
								SetValueByCode("Oct", Oct);

								CustomLabelTextBox.lastCode = "Dec";
								SetValueByCode("Dec", Dec.ToString());
								#endregion
							}
							#endregion

						}
						#endregion

						#region Temperature
						if(item =="Temperature")
						{
							double d				= double.Parse(val);
							double Fahrenheit		= 0;
							double Rankine			= 0;
							double Celsius			= 0;
							double Kelvin			= 0;
							double Reaumur	= 0;

							#region Calculate the numbers
							// Every branch rounds its input with FillTemperatureNumber first and
							// derives the others from the rounded value. Example: 0 K gives
							// -273.15 °C, -459.67 °F, 0 °R and -218.52 °Ré.
							if(lastCode == "Kelvin")
							{
								Kelvin				= double.Parse(val);

								#region auto alignment
								Kelvin				= Tools.FillTemperatureNumber(Kelvin,Config.RoundDigits,"0");
								Celsius				= Kelvin-273.15;
								Celsius				= Tools.FillTemperatureNumber(Celsius,Config.RoundDigits,"0");
								Fahrenheit			= (Kelvin*9/5.0)-459.67;
								Fahrenheit			= Tools.FillTemperatureNumber(Fahrenheit,Config.RoundDigits,"0");
								Rankine				= (Kelvin*9/5.0);
								Rankine				= Tools.FillTemperatureNumber(Rankine,Config.RoundDigits,"0");
								Reaumur				= (Kelvin-273.15)*4/5.0;
								Reaumur				= Tools.FillTemperatureNumber(Reaumur,Config.RoundDigits,"0");

								#endregion

								#region Fill TextBoxes

								SetValueByCode("Rankine", Rankine.ToString());

								SetValueByCode("Celsius", Celsius.ToString());

								SetValueByCode("Fahrenheit", Fahrenheit.ToString());

								SetValueByCode("Kelvin", Kelvin.ToString());

								SetValueByCode("Reaumur", Reaumur.ToString());
								#endregion

							}
							if(lastCode == "Celsius")
							{
								// Example: 100 °C gives 373.15 K, 212 °F, 671.67 °R and 80 °Ré.
								Celsius				= double.Parse(val);

								#region auto alignment
								Celsius				= Tools.FillTemperatureNumber(Celsius,Config.RoundDigits,"0");
								Kelvin				= Celsius+273.15;
								Kelvin				= Tools.FillTemperatureNumber(Kelvin,Config.RoundDigits,"0");
								Fahrenheit			= (Celsius*9/5.0)+32;
								Fahrenheit			= Tools.FillTemperatureNumber(Fahrenheit,Config.RoundDigits,"0");
								Rankine				= (Celsius*9/5.0)+ 491.67;
								Rankine				= Tools.FillTemperatureNumber(Rankine,Config.RoundDigits,"0");
								Reaumur				= (Celsius*4/ 5.0);
								Reaumur				= Tools.FillTemperatureNumber(Reaumur,Config.RoundDigits,"0");
								#endregion

								#region Fill TextBoxes
								SetValueByCode("Rankine", Rankine.ToString());
								SetValueByCode("Celsius", Celsius.ToString());
								SetValueByCode("Fahrenheit", Fahrenheit.ToString());
								SetValueByCode("Kelvin", Kelvin.ToString());
								SetValueByCode("Reaumur", Reaumur.ToString());
								#endregion

							}
							if(lastCode == "Fahrenheit")
							{
								Fahrenheit			= double.Parse(val);

								#region auto alignment
								Fahrenheit			= Tools.FillTemperatureNumber(Fahrenheit,Config.RoundDigits,"0");
								// Example: 212 °F gives (212+459.67)*5/9 = 373.15 K, 100 °C,
								// 671.67 °R and 80 °Ré.
								Kelvin				= (Fahrenheit+459.67)*5/9.0;
								Kelvin				= Tools.FillTemperatureNumber(Kelvin,Config.RoundDigits,"0");
								Celsius				= (Fahrenheit-32)*5/9.0;
								Celsius				= Tools.FillTemperatureNumber(Celsius,Config.RoundDigits,"0");
								Rankine				= (Fahrenheit)+459.67;
								Rankine				= Tools.FillTemperatureNumber(Rankine,Config.RoundDigits,"0");
								Reaumur				= (Fahrenheit-32)*4/9.0;
								Reaumur				= Tools.FillTemperatureNumber(Reaumur,Config.RoundDigits,"0");
								#endregion

								#region Fill TextBoxes
								SetValueByCode("Rankine", Rankine.ToString());
								SetValueByCode("Celsius", Celsius.ToString());
								SetValueByCode("Fahrenheit", Fahrenheit.ToString());
								SetValueByCode("Kelvin", Kelvin.ToString());
								SetValueByCode("Reaumur", Reaumur.ToString());
								#endregion
							}
							if(lastCode == "Rankine")
							{
								Rankine				= double.Parse(val);

								#region auto alignment
								Rankine				= Tools.FillTemperatureNumber(Rankine,Config.RoundDigits,"0");
								// Example: 491.67 °R gives 273.15 K, 0 °C, 32 °F and 0 °Ré.
								Kelvin				= Rankine*5/9.0;
								Kelvin				= Tools.FillTemperatureNumber(Kelvin,Config.RoundDigits,"0");
								Celsius				= Rankine*5/9.0 -273.15;
								Celsius				= Tools.FillTemperatureNumber(Celsius,Config.RoundDigits,"0");
								Fahrenheit			= Rankine-459.67;
								Fahrenheit			= Tools.FillTemperatureNumber(Fahrenheit,Config.RoundDigits,"0");
								Reaumur				= ((Rankine * 5/9.0) -273.15) * 4/5.0;
								Reaumur				= Tools.FillTemperatureNumber(Reaumur,Config.RoundDigits,"0");
								#endregion

								#region Fill TextBoxes
								SetValueByCode("Rankine", Rankine.ToString());
								SetValueByCode("Celsius", Celsius.ToString());
								SetValueByCode("Fahrenheit", Fahrenheit.ToString());
								SetValueByCode("Kelvin", Kelvin.ToString());
								SetValueByCode("Reaumur", Reaumur.ToString());
								#endregion
							}
							if(lastCode == "Reaumur")
							{
								Reaumur				= double.Parse(val);

								#region auto alignment
								Reaumur				= Tools.FillTemperatureNumber(Reaumur,Config.RoundDigits,"0");
								// Example: 80 °Ré gives 100 °C, 373.15 K, 212 °F and 671.67 °R.
								Kelvin				= (Reaumur*5/4.0)+273.15 ;
								Kelvin				= Tools.FillTemperatureNumber(Kelvin,Config.RoundDigits,"0");
								Celsius				= Reaumur*5/4.0 ;
								Celsius				= Tools.FillTemperatureNumber(Celsius,Config.RoundDigits,"0");
								Fahrenheit			= Reaumur*9/4.0+32 ;
								Fahrenheit			= Tools.FillTemperatureNumber(Fahrenheit,Config.RoundDigits,"0");
								Rankine				= Reaumur*9/4.0 + 491.67 ;
								Rankine				= Tools.FillTemperatureNumber(Rankine,Config.RoundDigits,"0");
								#endregion

								#region Fill TextBoxes
								SetValueByCode("Rankine", Rankine.ToString());

								SetValueByCode("Celsius", Celsius.ToString());

								SetValueByCode("Fahrenheit", Fahrenheit.ToString());

								SetValueByCode("Kelvin", Kelvin.ToString());

								SetValueByCode("Reaumur", Reaumur.ToString());
								#endregion

							}
							#endregion

							// Marks the box the user typed in.
							CustomLabelTextBox.SelectedBox.BackColor = Color.Orange;
						}

						#endregion

					}
					#endregion

					#region Default Categories
					else if(checkCustomCategory == false)
					{
						// The details are reloaded for lastID; CalcRow returns a table whose first
						// row holds one column per code, so each box's Code must name a column
						// there or the lookup throws.
						DataTable dt	= myLoad.LoadTableDetailsByID(lastID);
						DataTable dt1	= myCalc.CalcRow(val, lastCode, dt);

						for(int i=0; i<PanelMeasures.Controls.Count; i++)
						{
							CustomLabelTextBox.IsCalcClicked = true;
							string code		= ((CustomLabelTextBox)PanelMeasures.Controls[i]).Code;
							string value	= dt1.Rows[0][code].ToString();
							// Rounded to the digit count chosen in the accuracy box.
							value			= Tools.FillNumber(value,Config.RoundDigits,"0").ToString();

							((CustomLabelTextBox)PanelMeasures.Controls[i]).SetValue(value);
							CustomLabelTextBox.SelectedBox.BackColor = Color.Orange;

						}
					}
					#endregion
					
					#region Custom Categories
					else
					{
						// Factor of the first entry whose Detail equals the source code, or 0 when
						// none matches.
						double cFactor = 0;

						for(int i=0; i<arrCustomDetailFactor.Count; i++)
						{
							if(((CustomCategory)arrCustomDetailFactor[i]).Detail == lastCode)
							{
								cFactor = ((CustomCategory)arrCustomDetailFactor[i]).Factor;
								CustomLabelTextBox.SelectedBox.BackColor = Color.Orange;
								break;
							}
						}

						// The result is read by position, so box i gets al[i]; this relies on the
						// list's order and length matching the boxes FillPanel built for the
						// category.
						ArrayList al = myCalc.CalcCustomRow(val, cFactor, arrCustomDetailFactor);

						for (int i = 0; i < PanelMeasures.Controls.Count; i++)
						{
							string value	= al[i].ToString();
							value			= Tools.FillNumber(value,Config.RoundDigits,"0").ToString();

							((CustomLabelTextBox)PanelMeasures.Controls[i]).SetValue(value);
							CustomLabelTextBox.SelectedBox.BackColor = Color.Orange;
						}
					}
					#endregion
				}
				#endregion
			}
			else
			{
				// Shown without blocking; closing it reloads through frm_Closed.
				Form f			= new RegisterForm();
				f.Show();
				f.Closed += new EventHandler(frm_Closed);
			}
		}

		private void menuItem9_Click(object sender, System.EventArgs e)
		{
			// Closing the view reloads combo and panel through frm_Closed.
			Form f			= new CategoryView();
			f.Show();
			f.Closed += new EventHandler(frm_Closed);
		}

		private void label1_ParentChanged(object sender, System.EventArgs e)
		{
		}

		private void comboBox1_GotFocus(object sender, System.EventArgs e)
		{
			// Re-arms the selection handler and lets FillPanel rebuild the default view.
			IsComboBoxChecked = true;
			comboGotFocus = true;
		}

		/// <summary>
		/// Shared by every dialog: combo and panel are rebuilt so they show data the dialog may
		/// have changed, and the Register entry goes once registration succeeds.
		/// </summary>
		private void frm_Closed(object sender, EventArgs e)
		{
			FillCombo();
			FillPanel();

			if(Registry.IsRegistered)
			{
				menuHelpMain.MenuItems.Remove(menuItem2);
			}
		}

		#region Edit, delete panel

		private void menuItem10_Click(object sender, System.EventArgs e)
		{
			// Leaves custom mode first; if the box was checked, this runs
			// checkBox1_CheckStateChanged.
			checkBox1.Checked = false;
			Form f = new AddCategory();
			f.Show();
			f.Closed += new EventHandler(frm_Closed);
		}

		private void menuItem12_Click(object sender, System.EventArgs e)
		{
			checkBox1.Checked = false;
			ArrayList arrTablesCustom = new ArrayList();
			myLoad.readCustomFile(arrTablesCustom);

			// Editing is offered only when at least one custom entry exists; otherwise a message
			// in the current language is shown.
			if(arrTablesCustom.Count != 0 )
			{
				Form f = new EditCategory();
				f.Show();
				f.Closed += new EventHandler(frm_Closed);
			}
			else
			{
				evvoRix.Messages.msgCustomItems = Config.GetExternalValue("msgCustomItems", "System", Config.currentLanguage);
				MessageBox.Show(evvoRix.Messages.msgCustomItems, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
		}

		private void menuItem11_Click(object sender, System.EventArgs e)
		{
			// Same guard as editing, for the delete dialog.
			checkBox1.Checked = false;
			ArrayList arrTablesCustom = new ArrayList();
			myLoad.readCustomFile(arrTablesCustom);

			if(arrTablesCustom.Count != 0)
			{
				Form f = new DeleteCategory();
				f.Show();
				f.Closed += new EventHandler(frm_Closed);
			}
			else
			{
				evvoRix.Messages.msgCustomItems = Config.GetExternalValue("msgCustomItems", "System", Config.currentLanguage);
				MessageBox.Show(evvoRix.Messages.msgCustomItems, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
		}
		
		#endregion

		private void checkBox1_CheckStateChanged(object sender, System.EventArgs e)
		{
			// Leaves the custom categories table as the data set's only table; alltables receives
			// the names and arrCustomDetailFactor the factors.
			mySet.Tables.Clear();
			ArrayList alltables = new ArrayList();
			arrCustomDetailFactor.Clear();
			mySet.Tables.Add(myLoad.loadCustomCategories(alltables, arrCustomDetailFactor));
			evvoRix.Messages.msgCustomItems = Config.GetExternalValue("msgCustomItems", "System", Config.currentLanguage);

			// Checked with entries: bind the combo to the sorted custom view and rebuild the
			// panel. Checked with none: reset to Acceleration, uncheck and warn.
			if(checkBox1.Checked == true)
			{
				checkBox = true;
				if(alltables.Count != 0)
				{
					CheckBoxChecked = false;
					item = alltables[0].ToString();
					mySet.Tables["CustomCategories"].DefaultView.Sort = "Name";
					this.comboBox1.DataSource = mySet.Tables["CustomCategories"].DefaultView;
					this.comboBox1.DisplayMember = "Name";

					arrTableDetails.Clear();
					myLoad.readFile(arrTableDetails);
					// Needs the combo to have a selected item after rebinding.
					ComboItem = ((DataRowView)this.comboBox1.Items[this.comboBox1.SelectedIndex]).Row["Name"].ToString();
					FillPanel();
				}
				else
				{
					item = "Acceleration";
					// Unchecking raises this handler again through the unchecked branch; with no
					// entries that branch does nothing more.
					checkBox1.Checked = false;
					MessageBox.Show(evvoRix.Messages.msgCustomItems, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				}
			}
			else
			{
				// checkBox stays true when unchecked, so FillPanel skips its built-in
				// repositioning block from then on.
				checkBox = true;

				if(alltables.Count != 0)
				{
					// Back to built-in categories starting from Acceleration; FillCombo rebinds
					// the combo to them.
					item = "Acceleration";
					FillCombo();
					FillPanel();
				}
			}
		}

		#region Accuracy

		private void menuAccuracy_Click(object sender, System.EventArgs e)
		{
			// Loads the current digit count into the spinner, whose designer range is 1 to 14;
			// setting a value outside that range throws. The menu item then toggles the frame.
			if(numericUpDown.Value < 14)
				numericUpDown.Value		= Config.RoundDigits;
			else
			{
				numericUpDown.Value	= 2;
				numericUpDown.Value = Config.RoundDigits;
			}

			if(ControlAccuracy.Visible == false)
				ControlAccuracy.Visible= true;
			else	
				ControlAccuracy.Visible= false;
		}

		private void btnAccuracyClose_Click(object sender, System.EventArgs e)
		{
			ControlAccuracy.Visible = false;
		}

		private void btnAccuracyOK_Click(object sender, System.EventArgs e)
		{
			// Only OK stores the value; Close discards it.
			Config.RoundDigits		= (int)numericUpDown.Value;
			ControlAccuracy.Visible	= false;
		}

		#endregion

		/// <summary>
		/// Empties every box and resets the highlight to white, checking first that a box has been
		/// selected.
		/// </summary>
		public void btnClear_Click(object sender, System.EventArgs e)
		{
			CustomLabelTextBox.checkGotFocus = false;
			CustomLabelTextBox.IsClearClicked = true;

			for(int i=0; i<PanelMeasures.Controls.Count; i++)
			{
				((CustomLabelTextBox)PanelMeasures.Controls[i]).SetValue("");
				if(CustomLabelTextBox.SelectedBox != null) CustomLabelTextBox.SelectedBox.BackColor = Color.White;
			}

			if(CustomLabelTextBox.SelectedBox != null) CustomLabelTextBox.SelectedBox.BackColor = Color.White;
		}

		public void SetSystemNames()
		{
			// Each label is looked up by key in the System section for the current language; the
			// Register and language entries and the buttons keep their text.
			this.lblMeasures.Text	= Config.GetExternalValue("lblMeasure", "System", Config.currentLanguage);
			this.menuLang.Text		= Config.GetExternalValue("menuLang", "System", Config.currentLanguage);
			this.menuAbout.Text		= Config.GetExternalValue("menuAbout", "System", Config.currentLanguage);
			this.menuAccuracy.Text	= Config.GetExternalValue("menuAccuracy", "System", Config.currentLanguage);
			this.menuAdd.Text		= Config.GetExternalValue("menuAdd", "System", Config.currentLanguage);
			this.menuCategoryView.Text=Config.GetExternalValue("menuCategoryView", "System", Config.currentLanguage);
			this.menuDelete.Text	= Config.GetExternalValue("menuDelete", "System", Config.currentLanguage);
			this.menuEdit.Text		= Config.GetExternalValue("menuEdit", "System", Config.currentLanguage);
			this.menuExit.Text		= Config.GetExternalValue("menuExit", "System", Config.currentLanguage);
			this.menuFile.Text		= Config.GetExternalValue("menuFile", "System", Config.currentLanguage);
			this.menuHelp.Text		= Config.GetExternalValue("menuHelp", "System", Config.currentLanguage);
			this.menuHelpMain.Text  = Config.GetExternalValue("menuHelpMain", "System", Config.currentLanguage);
			this.menuOptions.Text	= Config.GetExternalValue("menuOptions", "System", Config.currentLanguage);
			this.checkBox1.Text		= Config.GetExternalValue("checkBoxCategory", "System", Config.currentLanguage);
		}

		private void pResizeScrollBar(int panelHeight)
		{
			vScrollBar.Value	= 0;

			// A panel of 180 pixels or less fits, so the range collapses to 0. Example: 10 boxes
			// end at 9*21+2+4+18 = 213, giving a maximum of 61 and steps of 21, one box row.
			if(panelHeight<=180)
			{
				vScrollBar.Maximum = 0;
				vScrollBar.LargeChange = 1;
			}
			else
			{
				vScrollBar.Maximum = (panelHeight-152);
				vScrollBar.LargeChange = 21;
				vScrollBar.SmallChange = 21;
			}

			// The value was reset to 0 above, so the panel returns to its top.
			PanelMeasures.Top = -vScrollBar.Value+1;
		}

		private void lngEnglish_Click(object sender, System.EventArgs e)
		{
			// Acts only when switching; the choice is saved by MainForm_Closing.
			if(lngEnglish.Checked == false)
			{
				IsLanguageEnglish	= true;
				IsLanguageGerman	= false;
				Config.currentLanguage="English";
				lngGerman.Checked	= false;
				lngEnglish.Checked	= true;
				SetSystemNames();
			}
		}

		private void lngGerman_Click(object sender, System.EventArgs e)
		{
			if( lngGerman.Checked == false)
			{
				IsLanguageEnglish = false;
				IsLanguageGerman = true;
				lngEnglish.Checked = false;
				lngGerman.Checked = true;
				Config.currentLanguage="German";
				SetSystemNames();
			}
		}

		private void inputPanel1_EnabledChanged(object sender, System.EventArgs e)
		{
		}

		private void vScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			// The panel moves up by the scroll value inside its frame; the +1 keeps the same
			// offset pResizeScrollBar sets.
			PanelMeasures.Top = -vScrollBar.Value+1;
		}

		private void btnCustomize_Click_1(object sender, System.EventArgs e)
		{
		}

		private void MainForm_Closed(object sender, System.EventArgs e)
		{
		}

		private void checkBox1_Click(object sender, System.EventArgs e)
		{
			if(checkBox1.Checked == false)
			{
				item= "Acceleration";
				FillPanel();
			}
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// Closing the register form reloads and drops this menu entry once registered.
			Form f			= new RegisterForm();
			f.Show();
			f.Closed += new EventHandler(frm_Closed);
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Deletes the extracted help folders for both languages and stores the current
			// language through Registry.
			if(System.IO.Directory.Exists(Config.localPath + @"\Languages\HelpEnglish"))	
				System.IO.Directory.Delete(Config.localPath + @"\Languages\HelpEnglish", true);

			if(System.IO.Directory.Exists(Config.localPath + @"\Languages\HelpGerman"))	
				System.IO.Directory.Delete(Config.localPath + @"\Languages\HelpGerman", true);

			Registry reg	= new Registry();
			reg.SetLanguage(Config.currentLanguage);
		}

		private void menuHelp_Click(object sender, System.EventArgs e)
		{
			// Extracts the help pages, then opens the introduction page from the folder named
			// after the current language.
			Config.ExtractHTM();

			OpenNETCF.Diagnostics.Process proc	= new OpenNETCF.Diagnostics.Process();

			proc.StartInfo.FileName				= Config.localPath + @"\Languages\Help"+Config.currentLanguage + @"\introduction.htm";

			proc.Start();
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			// Same extraction as Help, opening a different page.
			Config.ExtractHTM();
			OpenNETCF.Diagnostics.Process proc = new OpenNETCF.Diagnostics.Process();
			proc.StartInfo.FileName = Config.localPath + @"\Languages\Help"+Config.currentLanguage + @"\convert_help.htm";
			proc.Start();
		}

		private void menuHelpMain_Click(object sender, System.EventArgs e)
		{
		}

		private void menuExit_Click(object sender, System.EventArgs e)
		{
			// Close then raises Closing, whose Exists checks find the folders already gone.
			if(System.IO.Directory.Exists(Config.localPath + @"\Languages\HelpEnglish"))	
				System.IO.Directory.Delete(Config.localPath +  @"\Languages\HelpEnglish", true);

			if(System.IO.Directory.Exists(Config.localPath + @"\Languages\HelpGerman"))	
				System.IO.Directory.Delete(Config.localPath + @"\Languages\HelpGerman", true);

			this.Close();
		}
	}
}
