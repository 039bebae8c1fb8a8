/*
 * Edits user-defined measurement categories, where each category is a run of consecutive
 * CustomCategory entries in a flat list, shown as a tree of category, measure unit and coefficient
 * nodes. The constructor loads the custom file twice: it builds the tree from one copy and edits
 * the other, arrCurrentTreeContent, in memory. Confirm (btnSave) and Add Detail change that
 * working list and the tree together and set IsSaved. Save (btnOK) writes the list back through
 * Loader only after such a change, while Cancel discards it. The language menu items and
 * SetSystemNames relabel the form from Config, and focus handlers show or hide the soft input
 * panel.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Resources;

namespace galsaLio
{
	public class EditCategory : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtFactor;
		private System.Windows.Forms.TextBox txtDetail;
		private System.Windows.Forms.TextBox txtCategory;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnAddDetail;
		/// <summary>
		/// Working copy that every edit changes and that btnOK_Click saves; arrFileContent is only
		/// used to build the initial tree.
		/// </summary>
		private ArrayList arrCurrentTreeContent = new ArrayList();
		private ArrayList arrFileContent = new ArrayList();
		private Loader myLoader = new Loader();
		/// <summary>
		/// Set only after a successful edit or added detail; btnOK_Click refuses to save while it
		/// is false.
		/// </summary>
		private bool IsSaved = false;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private MainMenu mainMenu2;
		private MenuItem menuFile;
		private MenuItem menuLang;
		private MenuItem menuEnglish;
		private MenuItem menuGerman;
		private MenuItem menuHelpMain;
		private MenuItem menuHelp;
		private System.Windows.Forms.Label CategoryName;
		private System.Windows.Forms.Label Factor;
		private System.Windows.Forms.Label DetailName;
		/// <summary>
		/// Raised by TextBoxFactor_GotFocus, which is wired to txtFactor's LostFocus, so leaving
		/// the factor box (for example by tapping Confirm) lets btnSave_Click take its factor-only
		/// edit path.
		/// </summary>
		private bool txtFactorGot_Focus = false;
		private MenuItem menuAbout;
		/// <summary>
		/// Category shown when a node was last selected; btnSave_Click lets a name through its
		/// duplicate check when it still equals this value.
		/// </summary>
		private string currentCategory = "";

		public EditCategory()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			if (MainForm.IsLanguageEnglish) 
			{
				menuEnglish.Checked = true;
				menuGerman.Checked = false;
			}
			else 
			{
				menuEnglish.Checked = false;
				menuGerman.Checked = true;
			}
          
			MainForm.selectedItem="edit category";
			
			// Both lists are read from the same file, so the tree and the working list start with
			// the same entries in the same order.
			myLoader.readCustomFile(arrCurrentTreeContent);
			myLoader.readCustomFile(arrFileContent);

			FillTreeView(arrFileContent);
			// Runs after InitializeComponent so the designer's default label and menu texts are
			// replaced with the current language's strings.
			SetSystemNames();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.treeView = new System.Windows.Forms.TreeView();
			this.txtFactor = new System.Windows.Forms.TextBox();
			this.txtDetail = new System.Windows.Forms.TextBox();
			this.txtCategory = new System.Windows.Forms.TextBox();
			this.CategoryName = new System.Windows.Forms.Label();
			this.Factor = new System.Windows.Forms.Label();
			this.DetailName = new System.Windows.Forms.Label();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnAddDetail = new System.Windows.Forms.Button();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.mainMenu2 = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuLang = new System.Windows.Forms.MenuItem();
			this.menuEnglish = new System.Windows.Forms.MenuItem();
			this.menuGerman = new System.Windows.Forms.MenuItem();
			this.menuHelpMain = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();

			this.treeView.ImageIndex = -1;
			this.treeView.Location = new System.Drawing.Point(120, 8);
			this.treeView.SelectedImageIndex = -1;
			this.treeView.Size = new System.Drawing.Size(112, 256);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			// 
			// txtFactor
			// 
			this.txtFactor.Location = new System.Drawing.Point(8, 104);
			this.txtFactor.Text = "";
			this.txtFactor.LostFocus+=new System.EventHandler(TextBoxFactor_GotFocus);
			this.txtFactor.GotFocus += new System.EventHandler(TextBoxes_GotFocus);
			// 
			// txtDetail
			// 
			this.txtDetail.Location = new System.Drawing.Point(8, 64);
			this.txtDetail.Text = "";
			this.txtDetail.LostFocus +=new System.EventHandler(TextBoxes_LostFocus);
			this.txtDetail.GotFocus +=new System.EventHandler(TextBoxes_GotFocus);
			this.txtDetail.TextChanged+=new System.EventHandler(txtDetail_TextChanged);
			// 
			// txtCategory
			// 
			this.txtCategory.Location = new System.Drawing.Point(8, 24);
			this.txtCategory.Text = "";
			this.txtCategory.LostFocus +=new System.EventHandler(TextBoxes_LostFocus);
			this.txtCategory.GotFocus +=new System.EventHandler(TextBoxes_GotFocus);
			// 
			// CategoryName
			// 
			this.CategoryName.Location = new System.Drawing.Point(8, 8);
			this.CategoryName.Size = new System.Drawing.Size(100, 16);
			this.CategoryName.Text = "Category Name";
			// 
			// Factor
			// 
			this.Factor.Location = new System.Drawing.Point(8, 88);
			this.Factor.Size = new System.Drawing.Size(100, 16);
			this.Factor.Text = "Measure Coef.";
			// 
			// DetailName
			// 
			this.DetailName.Location = new System.Drawing.Point(8, 48);
			this.DetailName.Size = new System.Drawing.Size(100, 16);
			this.DetailName.Text = "Measure unit";
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(8, 132);
			this.btnSave.Size = new System.Drawing.Size(104, 22);
			this.btnSave.Text = "Confirm";
			this.btnSave.Click += new System.EventHandler(btnSave_Click);
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(8, 244);
			this.btnClose.Size = new System.Drawing.Size(104, 20);
			this.btnClose.Text = "Cancel";
			this.btnClose.Click += new System.EventHandler(btnClose_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(8, 216);
			this.btnOK.Size = new System.Drawing.Size(104, 20);
			this.btnOK.Text = "Save";
			this.btnOK.Click += new System.EventHandler(btnOK_Click);
			// 
			// btnAddDetail
			// 
			this.btnAddDetail.Location = new System.Drawing.Point(8, 160);
			this.btnAddDetail.Size = new System.Drawing.Size(104, 22);
			this.btnAddDetail.Text = "Add Detail";
			this.btnAddDetail.Click += new System.EventHandler(btnAddDetail_Click);
			

			this.mainMenu2.MenuItems.Add(this.menuFile);
			this.mainMenu2.MenuItems.Add(this.menuHelpMain);

			this.menuFile.MenuItems.Add(this.menuLang);
			this.menuFile.Text = "File";
			this.menuLang.MenuItems.Add(this.menuEnglish);
			this.menuLang.MenuItems.Add(this.menuGerman);
			this.menuLang.Text = "Laguage";
			this.menuEnglish.Checked = true;
			this.menuEnglish.Text = "English";
			this.menuEnglish.Click +=new EventHandler(menuEnglish_Click);
			this.menuGerman.Text = "German";
			this.menuGerman.Click +=new EventHandler(menuGerman_Click);
			
			this.menuHelpMain.MenuItems.Add(this.menuHelp);
			this.menuHelpMain.MenuItems.Add(this.menuAbout);
			this.menuHelpMain.Text = "Help";
			this.menuHelp.Text = "Help";
			this.menuHelp.Click+=new EventHandler(menuHelp_Click);
			this.menuAbout.Text = "About";
			this.menuAbout.Click+=new EventHandler(menuAbout_Click);

			// 
			// EditCategory
			// 
			this.BackColor = System.Drawing.Color.Gray;
			this.ClientSize = new System.Drawing.Size(242, 270);
			this.Controls.Add(this.btnAddDetail);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.DetailName);
			this.Controls.Add(this.Factor);
			this.Controls.Add(this.CategoryName);
			this.Controls.Add(this.txtCategory);
			this.Controls.Add(this.txtDetail);
			this.Controls.Add(this.txtFactor);
			this.Controls.Add(this.treeView);
			this.Menu = this.mainMenu2;
			this.MinimizeBox = false;
			this.Text = "EditCategory";
			this.GotFocus +=new System.EventHandler(EditCategory_GotFocus);
		}
		#endregion
		/// <summary>
		/// Walks the flat list one category run at a time, using the first entry's CountDetails as
		/// the run length. For example, entries A(2), A(2), B(1) give root A with two detail nodes
		/// and root B with one; each detail node gets a single child holding its factor as text.
		/// </summary>
		private void FillTreeView(ArrayList arrList) 
		{
			
			string currentCategory = "";
			string currentDetail = "";
			double currentFactor = 0;
			int howMany = 1;
			int i = 0, counter;
			while (i < arrList.Count) 
			{
				howMany = ((CustomCategory)arrList[i]).CountDetails;
				currentCategory = ((CustomCategory)arrList[i]).Name;
				TreeNode root = new TreeNode(currentCategory);
				for (counter = 0; counter < howMany; counter++)
				{
					currentDetail = ((CustomCategory)arrList[counter+i]).Detail;
					currentFactor = ((CustomCategory)arrList[counter+i]).Factor;
					TreeNode detail = new TreeNode(currentDetail);
					TreeNode factor = new TreeNode(currentFactor.ToString());
					detail.Nodes.Add(factor);
					root.Nodes.Add(detail);
				}
				i = i + howMany;
				treeView.Nodes.Add(root);
			}
		}

		/// <summary>
		/// Linear search of the given list for an entry whose Name equals constObject.
		/// </summary>
		private bool ArrayContain(ArrayList arr, string constObject) 
		{
			bool result = false;
			for (int i = 0; i < arr.Count; i++)
			{
				if (((CustomCategory)arr[i]).Name == constObject) 
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Applies the text boxes to the entry that matches the selected node. On a category node
		/// it renames every entry of that run, unless the new name is already in the list, in which
		/// case the box is reset to the node text. On a detail node it changes the detail and
		/// factor of that one entry and both tree nodes. It returns false only when the factor does
		/// not parse; it returns true if nothing matched.
		/// </summary>
		private bool EditTreeView(ArrayList arrList) 
		{
			int counter = 0;
           
			CustomCategory myItem = new CustomCategory();

			for (int i = 0; i < arrList.Count; i++)
			{
				string currentCategory = ((CustomCategory)arrList[i]).Name;
				string currentDetail = ((CustomCategory)arrList[i]).Detail;
				double currentFactor = ((CustomCategory)arrList[i]).Factor;

				// The category check runs first, so the detail branch is reached only when the
				// entry's Name does not match the node text.
				if ((currentCategory == treeView.SelectedNode.Text) && (txtCategory.Text != ""))
				{
					counter = ((CustomCategory)arrList[i]).CountDetails;

					if (!ArrayContain(arrList, txtCategory.Text)) 
					{
						for (int j=0; j<counter;j++)
						{
							myItem = (CustomCategory)arrList[i+j];
							myItem.Name = txtCategory.Text;
							// Inserting at i+j and then removing i+j+1 puts the same, now renamed,
							// object back at its own index.
							arrList.Insert(i+j, myItem);
							arrList.RemoveAt(i+j+1);							
							treeView.SelectedNode.Text = txtCategory.Text;
						}							
					}
					else 
					{
						txtCategory.Text = treeView.SelectedNode.Text;
						break;
					}
					break;
				}
				if ((currentDetail == treeView.SelectedNode.Text) && (txtDetail.Text != "")&&(txtDetail.Text != "")) 
				{
					myItem = (CustomCategory)arrList[i];
					myItem.Detail = txtDetail.Text;
					bool parseFactor = true;
					try 
					{
						// The factor is parsed once to test it and again to store it, so a parse
						// error reaches the message instead of being thrown.
						double.Parse(txtFactor.Text);
					}
					catch 
					{
						parseFactor = false;
					}
					if (parseFactor == true) 
						myItem.Factor = double.Parse(txtFactor.Text);
					else
					{
						MessageBox.Show(evvoRix.Messages.msgFactor, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
						return false;
					}
					arrList.Insert(i, myItem);
					arrList.RemoveAt(i+1);
					// Nodes[0] is the factor child that FillTreeView and btnAddDetail_Click give
					// every detail node.
					treeView.SelectedNode.Nodes[0].Text = txtFactor.Text;
					treeView.SelectedNode.Text = txtDetail.Text;
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks the name against the categories that Loader.LoadTableCategories reads from the
		/// catalog, comparing each item's ToString.
		/// </summary>
		private bool ArrayCurrentContain(string constObject) 
		{
			bool result = false;
			ArrayList arrayCurrentContain = new ArrayList();
			arrayCurrentContain.Clear();
			myLoader.LoadTableCategories(arrayCurrentContain);			//read all categories from catalog
			for (int i = 0; i < arrayCurrentContain.Count; i++)
			{
				if (arrayCurrentContain[i].ToString() == constObject) 
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Rereads the custom file, so it checks saved names rather than the renames still held in
		/// arrCurrentTreeContent.
		/// </summary>
		private bool ArrayContain(string constObject) 
		{
			bool result = false;
			ArrayList arrayContain = new ArrayList();
			arrayContain.Clear();
			myLoader.readCustomFile(arrayContain);
			for (int i = 0; i < arrayContain.Count; i++)
			{
				if (((CustomCategory)arrayContain[i]).Name == constObject) 
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Searches details across all categories, so a measure unit must be unique in the whole
		/// list, not just within its category.
		/// </summary>
		private bool MeasureContent(string Measure, ArrayList currentCategory)
		{
            
			for (int i=0; i<currentCategory.Count; i++)
			{
				string detail = ((CustomCategory)currentCategory[i]).Detail;
				if (detail == Measure)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Chooses the factor-only edit when the factor box was left and the unit text is
		/// unchanged, because then the unit would collide with itself in MeasureContent. Otherwise
		/// the unit must be new everywhere, and the category name must be new in both the catalog
		/// and the saved file or equal the category that was selected.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if (treeView.SelectedNode != null) 
			{
				if (txtFactorGot_Focus && txtDetail.Text == treeView.SelectedNode.Text)
				{
					txtFactorGot_Focus = false;
					if (EditTreeView(arrCurrentTreeContent))
						IsSaved = true;
				}
				else 
				{
					if (!MeasureContent(txtDetail.Text, arrCurrentTreeContent))
					{
						if ((!ArrayCurrentContain(txtCategory.Text)&&(!ArrayContain(txtCategory.Text)))||currentCategory==txtCategory.Text) 
						{
							if (EditTreeView(arrCurrentTreeContent))
								IsSaved = true;
							this.inputPanel.Enabled = false;
						}
						else 
						{
							MessageBox.Show(evvoRix.Messages.msgExist, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
							txtCategory.Focus();
						}
					}
					else 
					{
						MessageBox.Show(evvoRix.Messages.msgExistsMeasure, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
						txtDetail.Focus();
					}
				}
			}
			else 
				MessageBox.Show(evvoRix.Messages.msgSave, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Expands the selected node and each of its direct children, so a category's units and
		/// their factors all show.
		/// </summary>
		private void treeCurrentNodeExpandAll() 
		{
			if (treeView.SelectedNode.IsSelected) //check if node exists (for the case of delete)
			{
				for (int i=0; i<treeView.SelectedNode.Nodes.Count;i++)
					treeView.SelectedNode.Nodes[i].Expand();
				treeView.SelectedNode.Expand();
			}
		}
		/// <summary>
		/// Fills the boxes from the working list: a category node clears the unit and factor, and a
		/// detail node fills all three. A node that matches neither, such as a factor node, leaves
		/// the boxes as they were.
		/// </summary>
		private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			string currentCategory = "";
			string currentDetail = "";
			double currentFactor = 0;
			for (int i = 0; i < arrCurrentTreeContent.Count; i++)
			{
				currentCategory = ((CustomCategory)arrCurrentTreeContent[i]).Name;
				currentDetail = ((CustomCategory)arrCurrentTreeContent[i]).Detail;
				currentFactor = ((CustomCategory)arrCurrentTreeContent[i]).Factor;
				if (treeView.SelectedNode.Text == currentCategory) 
				{
					treeCurrentNodeExpandAll();
					txtCategory.Text = currentCategory;
					txtDetail.Text = "";
					txtFactor.Text = "";
				}
				if (treeView.SelectedNode.Text == currentDetail) 
				{
					txtCategory.Text = currentCategory;
					txtDetail.Text = currentDetail;
					txtFactor.Text = currentFactor.ToString();
				}
			}
			// Read from the box after the loop, so it keeps the previous value when the node
			// matched no entry.
			this.currentCategory = txtCategory.Text;
		}

		private void btnUndo_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Publishes the result through MainForm's static fields and passes the edited category
		/// name back as selectedItem before saving the working list.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (IsSaved) 
			{
				MainForm.checkChanges = true;
				MainForm.CheckBoxChecked = false;
				MainForm.checkBox = false;
				MainForm.selectedItem = txtCategory.Text;
				myLoader.SaveCustomCategory(arrCurrentTreeContent);
				Close();
			}
			else
				MessageBox.Show(evvoRix.Messages.msgSave, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Adds a unit only when a category node is selected, both boxes are filled, the unit is
		/// new everywhere and the factor parses; otherwise it returns without a change or shows a
		/// message.
		/// </summary>
		private void btnAddDetail_Click(object sender, System.EventArgs e)
		{
			if (treeView.SelectedNode == null)
				return;
			for (int i = 0; i < arrCurrentTreeContent.Count; i++)
			{
				string currentCategory = ((CustomCategory)arrCurrentTreeContent[i]).Name;
				if (treeView.SelectedNode.Text == currentCategory) 
				{
					CustomCategory item = new CustomCategory();
					CustomCategory item2 = new CustomCategory();
					if ((txtDetail.Text != "") && (txtFactor.Text != "")) 
					{						
						if (!MeasureContent(txtDetail.Text, arrCurrentTreeContent))
						{
							item2.Name = currentCategory;
							item2.Detail = txtDetail.Text;
							bool parseFactor = true;
							try 
							{
								double.Parse(txtFactor.Text);
							}
							catch 
							{
								parseFactor = false;
							}
							if (parseFactor == true)
							{
								item2.Factor = double.Parse(txtFactor.Text);
								int howManyDetails = ((CustomCategory)arrCurrentTreeContent[i]).CountDetails;
								// Every entry of the run must carry the new count, or FillTreeView
								// would split the run on reload. For example, a run of 2 becomes 3
								// in each entry, and item2 takes 3 as well.
								for (int j = 0; j < howManyDetails; j++)
								{
									item = (CustomCategory)arrCurrentTreeContent[i+j];
									item.CountDetails = item.CountDetails + 1;
									arrCurrentTreeContent.Insert(i+j, item);
									arrCurrentTreeContent.RemoveAt(i+j+1);
								}
								item2.CountDetails = item.CountDetails; 
								// The new entry goes at the start of the run in the list, while
								// the tree node is added after the existing units.
								arrCurrentTreeContent.Insert(i, item2);
                 
								TreeNode detail = new TreeNode(txtDetail.Text);
								TreeNode factor = new TreeNode(txtFactor.Text);
								detail.Nodes.Add(factor);
								treeView.SelectedNode.Nodes.Add(detail);
								IsSaved = true;
								txtDetail.Text = "";
								txtFactor.Text = "";
							}
							else
								MessageBox.Show(evvoRix.Messages.msgFactor, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
							break;
						}
						else 
						{
							MessageBox.Show(evvoRix.Messages.msgExistsMeasure, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
							txtDetail.Focus();
							break;
						}
					}                
				}
			}
		}
		private void TextBoxFactor_GotFocus(object sender, System.EventArgs e)
		{
			txtFactorGot_Focus = true;
			this.inputPanel.Enabled = false;
		}

		private void TextBoxes_GotFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = true;
		}
		private void TextBoxes_LostFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = false;
		}

		/// <summary>
		/// Leaves without saving: arrCurrentTreeContent is dropped along with the form and MainForm
		/// is told there were no changes.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			MainForm.CheckBoxChecked = false;
			MainForm.checkChanges = false;
			MainForm.selectedItem = "Acceleration";
			Dispose();
		}

		private void EditCategory_GotFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = false;
		}

		/// <summary>
		/// Fills the shared evvoRix.Messages strings, menu texts and labels for
		/// Config.currentLanguage; the button texts keep their designer values.
		/// </summary>
		private void SetSystemNames() 
		{
			evvoRix.Messages.msgSave = Config.GetExternalValue("msgSave", "System", Config.currentLanguage);
			evvoRix.Messages.msgFactor = Config.GetExternalValue("msgFactor","System", Config.currentLanguage);
			evvoRix.Messages.msgExist = Config.GetExternalValue("msgExist","System", Config.currentLanguage);
			evvoRix.Messages.msgExistsMeasure = Config.GetExternalValue("msgMeasureExist", "System", Config.currentLanguage);
			evvoRix.Messages.msgMeasures = Config.GetExternalValue("msgMeasures", "System", Config.currentLanguage);
			menuLang.Text = Config.GetExternalValue("menuLang","System",Config.currentLanguage);
			menuAbout.Text = Config.GetExternalValue("menuAbout","System",Config.currentLanguage);
			menuFile.Text = Config.GetExternalValue("menuFile","System",Config.currentLanguage);
			menuHelp.Text = Config.GetExternalValue("menuHelp","System",Config.currentLanguage);
			menuHelpMain.Text = Config.GetExternalValue("menuHelpMain","System",Config.currentLanguage);
			this.CategoryName.Text = Config.GetExternalValue("lblCategoryName","System",Config.currentLanguage);
			this.DetailName.Text = Config.GetExternalValue("lblDetailName","System",Config.currentLanguage);
			this.Factor.Text = Config.GetExternalValue("lblFactor","System",Config.currentLanguage);
		}

		private void menuEnglish_Click(object sender, EventArgs e)
		{
			if (!menuEnglish.Checked) 
			{
				MainForm.IsLanguageEnglish = true;
				MainForm.IsLanguageGerman = false;
				// The language is set before SetSystemNames so the lookups use the new language.
				Config.currentLanguage = "English";
				menuGerman.Checked = false;
				menuEnglish.Checked = true;
				SetSystemNames();
			}
		}

		private void menuGerman_Click(object sender, EventArgs e)
		{
			if (!menuGerman.Checked) 
			{
				MainForm.IsLanguageEnglish = false;
				MainForm.IsLanguageGerman = true;
				menuEnglish.Checked = false;
				menuGerman.Checked = true;
				Config.currentLanguage = "German";
				SetSystemNames();
			}
		}

		/// <summary>
		/// Limits a unit to 12 characters; clearing the box raises TextChanged again, but with
		/// length 0 it does nothing.
		/// </summary>
		private void txtDetail_TextChanged(object sender, EventArgs e)
		{
			if (txtDetail.Text.Length > 12)
			{
				MessageBox.Show(evvoRix.Messages.msgMeasures, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				txtDetail.Text = "";
				txtDetail.Focus();
			}
		}

		private void menuAbout_Click(object sender, EventArgs e)
		{
			// ExtractHTM is called before the process starts, ahead of opening the
			// language-specific page under Config.localPath.
			Config.ExtractHTM();
			OpenNETCF.Diagnostics.Process proc = new OpenNETCF.Diagnostics.Process();
			proc.StartInfo.FileName = Config.localPath+"\\Languages\\Help"+Config.currentLanguage+"\\convert_help.htm";
			proc.Start();
		}

		private void menuHelp_Click(object sender, EventArgs e)
		{
			Config.ExtractHTM();
			OpenNETCF.Diagnostics.Process proc = new OpenNETCF.Diagnostics.Process();
            proc.StartInfo.FileName = Config.localPath+"\\Languages\\Help"+Config.currentLanguage+"\\introduction.htm";
			proc.Start();
		}
	}
}
