/*
 * A form for choosing which codes of a category belong to the saved selection. The constructor
 * reads the saved selection into arrTableDetails through Loader, sets the language texts and binds
 * the category combo box to a Categories table sorted by name. Choosing a category fills listBox1
 * with that category's codes and moves the already saved ones into listBox2. Add and Remove move
 * single codes between the lists and keep arrTableDetails in step. Save writes the list through
 * Loader and hands the chosen category and list to MainForm's static fields, and Default deletes
 * the saved file after a confirmation.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using OpenNETCF.Windows.Forms;
using System.IO;
using evvoRix;

namespace galsaLio
{
	public class CategoryView : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox comboBox1;		
		private System.Windows.Forms.ListBox listBox2;
		private System.Windows.Forms.ListBox listBox1;		
		private int ComboSelectedIndex;
		private DataSet mySet;
		private Loader myLoad;	
		private System.Windows.Forms.Panel PanMeasure;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Button btnAdd;	
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuLang;
		private System.Windows.Forms.MenuItem menuEnglish;
		private System.Windows.Forms.MenuItem menuGerman;
		private System.Windows.Forms.MenuItem menuHelpMain;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.Label lblCategory;
		private System.Windows.Forms.Button btnCancel;
		private ComboBox comboCategories = new ComboBox();
		/// <summary>
		/// Values below 2 let comboBox1_SelectedIndexChanged refill the lists; FillListBoxes raises
		/// it, and Add, Remove, Save and the combo's GotFocus set it back to 1.
		/// </summary>
		private int checkComboSelectedIndex=1;
		private CustomDetails tbDetails=new CustomDetails();		
		/// <summary>
		/// CustomDetails records (ID is the category ID, Code the code) that make up the selection;
		/// read by Loader.readFile, changed by Add and Remove, written by Save.
		/// </summary>
		private ArrayList arrTableDetails=new ArrayList();		
		private System.Windows.Forms.Button btnDefault;
		int maxElements=0;
		private static int cnt=0;
		/// <summary>
		/// Static, so it counts successful adds across every instance of this form.
		/// </summary>
		public static int count=0;
		
		public CategoryView()
		{
			mySet = new DataSet("Storage Set");
			myLoad = new Loader();
			// The saved codes are read before the combo is bound in FillCombo, so they are in
			// place when a category first gets selected and the lists are filled.
			myLoad.readFile(arrTableDetails);	
			InitializeComponent();

			if (MainForm.IsLanguageEnglish)
			{
				menuEnglish.Checked=true;
				menuGerman.Checked=false;
			}
			else
			{
				menuEnglish.Checked=false;
				menuGerman.Checked=true;
			}

			// Runs after InitializeComponent because it overwrites the texts set there.
			SetSystemNames();
			this.FillCombo();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.listBox2 = new System.Windows.Forms.ListBox();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.lblCategory = new System.Windows.Forms.Label();
			this.PanMeasure = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuLang = new System.Windows.Forms.MenuItem();
			this.menuEnglish = new System.Windows.Forms.MenuItem();
			this.menuGerman = new System.Windows.Forms.MenuItem();
			this.menuHelpMain = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnDefault = new System.Windows.Forms.Button();
			//
			// comboBox1
			//
			this.comboBox1.Location = new System.Drawing.Point(64,6);
			this.comboBox1.Size = new System.Drawing.Size(168,22);
			this.comboBox1.GotFocus += new System.EventHandler(this.comboBox1_GotFocus);
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			//
			// listBox1
			//
			this.listBox1.Location = new System.Drawing.Point(8,32);
			this.listBox1.Size = new System.Drawing.Size(224,86);

			//
			// listBox2
			//
			this.listBox2.Location = new System.Drawing.Point(8,144);
			this.listBox2.Size = new System.Drawing.Size(224,100);
			//
			// btnRemove
			//
			this.btnRemove.Location = new System.Drawing.Point(168,120);
			this.btnRemove.Size = new System.Drawing.Size(64,20);
			this.btnRemove.Text = "Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			//
			// btnAdd
			//
			this.btnAdd.Location = new System.Drawing.Point(8,120);
			this.btnAdd.Size = new System.Drawing.Size(64,20);
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			//
			// lblCategory
			//
			this.lblCategory.Location = new System.Drawing.Point(8, 8);
			this.lblCategory.Size = new System.Drawing.Size(56,16);
			this.lblCategory.Text = "Category:";
			//
			// btnOK
			//
			this.btnOK.Location = new System.Drawing.Point(8, 248);
			this.btnOK.Size = new System.Drawing.Size(64,19);
			this.btnOK.Text = "Save";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// mainMenu1
			//
			this.mainMenu1.MenuItems.Add(this.menuFile);
			this.mainMenu1.MenuItems.Add(this.menuHelpMain);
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
			// btnCancel
			//
			this.btnCancel.Location = new System.Drawing.Point(176, 248);
			this.btnCancel.Size = new System.Drawing.Size(56,19);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// btnDefault
			//
			this.btnDefault.Location = new System.Drawing.Point(88, 248);
			this.btnDefault.Size = new System.Drawing.Size(64,19);
			this.btnDefault.Text = "Default";
			this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
			//
			// CategoryView
			//
			this.BackColor = System.Drawing.Color.Gray;
			this.ClientSize = new System.Drawing.Size(240,296);
			this.Controls.Add(this.btnDefault);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblCategory);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.listBox2);
			this.Controls.Add(this.listBox1);
			this.Menu=this.mainMenu1;
			this.MinimizeBox=false;
			this.Text = "Measures View";
			this.Load += new System.EventHandler(this.CategoryView_Load);

		}

		/// <summary>
		/// The table set is cleared first because a DataSet refuses a second table with the same
		/// name. Binding to the sorted DefaultView lists the categories by name and makes each
		/// combo item a DataRowView, which the handlers cast to read the ID column.
		/// </summary>
		private void FillCombo()
		{
			ArrayList arr = new ArrayList();			
			mySet.Tables.Clear();
			mySet.Tables.Add(myLoad.LoadTableCategories(arr));
			mySet.Tables["Categories"].DefaultView.Sort = "Name";
			comboBox1.DisplayMember = "Name";
			comboBox1.DataSource = mySet.Tables["Categories"].DefaultView;
		}

		private void CategoryView_Load(object sender, System.EventArgs e)
		{
			// When MainForm already holds a selection, the list is cleared and read again so its
			// entries are not read twice.
			if (MainForm.arrTableDetails.Count!=0)
			{
				arrTableDetails.Clear();
				myLoad.readFile(arrTableDetails);
			}
		}

		private void FillComboBox()
		{			
		}

		/// <summary>
		/// If MainForm.comboSelectedItem is set, that category is selected by its exact name
		/// instead of the user's pick. The reselection at the end raises this event again, but by
		/// then FillListBoxes has raised checkComboSelectedIndex to 2, so the nested call does not
		/// refill the lists.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{			
			if (checkComboSelectedIndex<2)
			{
				checkComboSelectedIndex=1;
				if (comboBox1.SelectedIndex != -1)
				{					
					cnt++;
					if (MainForm.comboSelectedItem!=null)
					{
						comboBox1.SelectedIndex=comboBox1.FindStringExact(MainForm.comboSelectedItem);						
						DataRowView row = (DataRowView)comboBox1.SelectedItem;
						int id = (int)row["ID"];
						ComboSelectedIndex = id;
						FillListBoxes(id);
					}
					else
					{
						DataRowView row = (DataRowView)comboBox1.SelectedItem;
						int id = (int)row["ID"];
						ComboSelectedIndex = id;
						FillListBoxes(id);
					}
					comboBox1.SelectedIndex=comboBox1.FindStringExact(MainForm.comboSelectedItem);
				}
			}
			listBox1.Focus();
	}

		/// <summary>
		/// Lists every code of category ID in listBox1, then moves each code saved for that ID into
		/// listBox2. For example, codes A, B, C with B saved give A, C in listBox1 and B in
		/// listBox2.
		/// </summary>
		private void FillListBoxes(int ID)
		{			
			DataTable tab1 = myLoad.LoadTableDetailsByID(ID);
			// Marks that a fill took place, so a selection change raised during this pass is
			// ignored.
			checkComboSelectedIndex++;
			if (listBox1.Items.Count>0 || listBox2.Items.Count>0)
			{
				this.listBox2.Items.Clear();
				this.listBox1.Items.Clear();
			}

			for(int i=0;i<tab1.Rows.Count;i++)
				listBox1.Items.Add(tab1.Rows[i]["Code"]);

			for(int i=0;i<arrTableDetails.Count;i++)
				if(((CustomDetails)arrTableDetails[i]).ID==ID)
				{					
					listBox1.Items.Remove(((CustomDetails)arrTableDetails[i]).Code);					
					listBox2.Items.Add(((CustomDetails)arrTableDetails[i]).Code);
				}
		}

		/// <summary>
		/// Reads the ID column of the selected category row.
		/// </summary>
		private int GetTableID()
		{
			DataRowView row = (DataRowView)comboBox1.SelectedItem;
			int id = (int)row["ID"];
			return id;
		}

		/// <summary>
		/// Moves the selected code from listBox1 to listBox2 and records it for the current
		/// category. A code already in listBox2 only brings up a message.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{						
			checkComboSelectedIndex=1;
			if (listBox1.SelectedIndex != -1)
			{
				string tmpString = (listBox1.SelectedItem).ToString();
				
				if(!listBox2.Items.Contains(((listBox1.SelectedItem).ToString())))
				{
					count++;
					
					listBox2.Items.Add(tmpString);
					listBox1.Items.Remove(tmpString);
					tbDetails.ID=ComboSelectedIndex;
					tbDetails.Code=tmpString.ToString();				

					bool isInserted=false;
					// Local counter; it hides the static field of the same name.
					int cnt=0;										 
					
					// The new record goes in front of the first record with the same category ID,
					// so a category's records stay together. Example: with records for categories
					// 3 and 5, adding to 5 inserts at index 1; with no record for the category it
					// is appended.
					if (arrTableDetails.Count!=0)
						while ((!isInserted)&&(cnt<arrTableDetails.Count))
						{
							if(((CustomDetails)arrTableDetails[cnt]).ID==ComboSelectedIndex)
							{
								isInserted=true;
								arrTableDetails.Insert(cnt,tbDetails);
								break;
							}
							cnt++;
						}					
						
					if(!isInserted)arrTableDetails.Add(tbDetails);	
                    
					if (listBox1.SelectedIndex!=listBox1.Items.Count-1)
						listBox1.SelectedIndex=listBox1.SelectedIndex+1;					
				}
				else
					MessageBox.Show(evvoRix.Messages.msgSelected, "Message", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);				
			}
			else
				MessageBox.Show(evvoRix.Messages.msgNotSelected, "Message", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Moves the selected code from listBox2 to the top of listBox1 and removes records whose
		/// Code matches it. It works only while listBox2 holds more than two codes; otherwise a
		/// message is shown and the selection is cleared.
		/// </summary>
		private void btnRemove_Click(object sender, System.EventArgs e)
		{			
			maxElements--;
			checkComboSelectedIndex=1;
			if (listBox2.SelectedIndex != -1)
				if (listBox2.Items.Count>2)
				{					
					int tmpVar=listBox2.SelectedIndex;						
					listBox1.Items.Insert(0,listBox2.SelectedItem);
					for(int i=0;i<arrTableDetails.Count;i++)
						if(((CustomDetails)arrTableDetails[i]).Code==(listBox2.SelectedItem).ToString())							
							arrTableDetails.RemoveAt(i);							
					listBox2.Items.RemoveAt(listBox2.SelectedIndex);											

					// After the removal the item before the removed one is selected, falling back
					// to the first item.
					if (listBox2.SelectedIndex!=0)
					{
						listBox2.SelectedIndex=tmpVar-1;
						if (listBox2.SelectedIndex == -1)
							listBox2.SelectedIndex=0;
					}
					else
						listBox2.SelectedIndex=0;
				}
				else
				{				
					MessageBox.Show(evvoRix.Messages.msgItems, "Message", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);							
					listBox2.SelectedIndex=-1;							
				}
		}

		/// <summary>
		/// Writes the selection through Loader, then gives MainForm the chosen category name and
		/// the list before closing.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{					
			checkComboSelectedIndex=1;
			MainForm.CheckBoxChecked=false;
			myLoad.SaveConfig(arrTableDetails);		

			MainForm.selectedItem = ((DataRowView)this.comboBox1.Items[comboBox1.SelectedIndex]).Row["Name"].ToString();			
			MainForm.arrTableDetails=arrTableDetails;			
			MainForm.IsComboBoxChecked=false;
			this.Close();
		}

		//SetSystem Names
		private void SetSystemNames()
		{			
			// Each text is looked up in the current language's resource library. The message
			// strings in evvoRix.Messages are static, so later message boxes use the new language
			// too.
			evvoRix.Messages.msgDefaultCategories=Config.GetExternalValue("msgDefault","System",Config.currentLanguage);
            evvoRix.Messages.msgItems=Config.GetExternalValue("msgItems","System",Config.currentLanguage);
			evvoRix.Messages.msgNotSelected=Config.GetExternalValue("msgNotSelected","System",Config.currentLanguage);
			evvoRix.Messages.msgSelected=Config.GetExternalValue("msgSelected","System",Config.currentLanguage);
			
			this.lblCategory.Text = Config.GetExternalValue("lblCategory","System",Config.currentLanguage);			
			this.menuLang.Text=Config.GetExternalValue("menuLang","System",Config.currentLanguage);
			this.menuAbout.Text=Config.GetExternalValue("menuAbout","System",Config.currentLanguage);			
			this.menuFile.Text=Config.GetExternalValue("menuFile","System",Config.currentLanguage);	
			this.menuHelp.Text=Config.GetExternalValue("menuHelp","System",Config.currentLanguage);	
			this.menuHelpMain.Text=Config.GetExternalValue("menuHelpMain","System",Config.currentLanguage);
		}

		#region Languages
		//change English language
		private void menuEnglish_Click(object sender, System.EventArgs e)
		{
			// Clicking the language that is already checked does nothing. The language is set
			// before SetSystemNames so the lookups use it.
			if (menuEnglish.Checked==false)
			{
				Config.currentLanguage = "English";				
				menuGerman.Checked=false;
				menuEnglish.Checked=true;
				SetSystemNames();			
			}
		}
		//change German language
		private void menuGerman_Click(object sender, System.EventArgs e)
		{
			if (menuGerman.Checked==false)
			{
				menuEnglish.Checked=false;
				menuGerman.Checked=true;
				Config.currentLanguage = "German";				
				SetSystemNames();			
			}
		}
		#endregion

		/// <summary>
		/// Closes without writing, so changes made since opening are not saved.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			MainForm.CheckBoxChecked=false;
			this.Dispose();
		}

		private void btnAddAll_Click(object sender, System.EventArgs e)
		{						
		}

		private void comboBox1_GotFocus(object sender, System.EventArgs e)
		{
			checkComboSelectedIndex=1;
			return ;
		}

		/// <summary>
		/// After a Yes answer the saved file is deleted and the form closes without saving.
		/// </summary>
		private void btnDefault_Click(object sender, System.EventArgs e)
		{
			DialogResult result = MessageBox.Show(evvoRix.Messages.msgDefaultCategories, "!",  System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1);			
			if(result==DialogResult.Yes)
			{
				this.myLoad.deleteConfigFile();				
				this.Close();
			}												
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			// ExtractHTM first writes the help pages of the current language to disk, so the file
			// exists when the process opens it.
			Config.ExtractHTM();
			OpenNETCF.Diagnostics.Process process=new OpenNETCF.Diagnostics.Process();
			process.StartInfo.FileName=Config.localPath+"\\Languages\\Help"+ Config.currentLanguage+"\\convert_help.htm";			
			process.Start();				
		}

		private void menuHelp_Click(object sender, System.EventArgs e)
		{
			// Extracts the help pages as the About handler does, then opens the introduction page
			// for the current language.
			Config.ExtractHTM();
			OpenNETCF.Diagnostics.Process process=new OpenNETCF.Diagnostics.Process();
			process.StartInfo.FileName=Config.localPath+"\\Languages\\Help"+ Config.currentLanguage+"\\introduction.htm";
			process.Start();				
		}

	}
}
