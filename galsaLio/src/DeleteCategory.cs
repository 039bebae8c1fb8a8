/*
 * Lets the user delete single measures or whole categories from the custom category list, then
 * save or discard the result. The list is flat: each category is a run of consecutive entries, and
 * the run's first entry's CountDetails gives the run length. FillTreeView and both delete handlers
 * depend on that layout. Every delete edits the working list and the tree view together, while a
 * second copy loaded at start stays untouched for Undo. Save writes the working list through
 * Loader, or deletes the category file when the tree is empty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using OpenNETCF.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.IO;

namespace galsaLio
{
	public class DeleteCategory : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set to true by Save, whether the list was written or the file was deleted.
		/// </summary>
		public static bool checkDeleteCategory = false;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TreeView treeView;
        private System.Windows.Forms.Button btnDeleteAll;        
        private System.Windows.Forms.Button btnUndo;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.MainMenu mainMenu2;
        private System.Windows.Forms.MenuItem menuFile;
        private System.Windows.Forms.MenuItem menuLang;
        private System.Windows.Forms.MenuItem menuEnglish;
        private System.Windows.Forms.MenuItem menuGerman;
        private System.Windows.Forms.MenuItem menuHelpMain;
        private System.Windows.Forms.MenuItem menuHelp;
        private System.Windows.Forms.MenuItem menuAbout;
        private System.Windows.Forms.Label lblCategory;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnDelCategory;
        private System.Windows.Forms.Button btnDelete;

        /// <summary>
        /// Snapshot of the file as loaded; no delete handler touches it, so Undo can rebuild the
        /// tree from it.
        /// </summary>
        ArrayList arrCustomList = new ArrayList();
		Loader myLoader = new Loader();
		/// <summary>
		/// Gates the delete handlers. Selecting a node or focusing the tree sets it; a measure
		/// delete, Delete All and Undo clear it.
		/// </summary>
		bool IsChecked = false;
		TreeView tv = new TreeView();
		/// <summary>
		/// Working list that the delete handlers edit and Save writes out.
		/// </summary>
		ArrayList arrCurrentTreeContent = new ArrayList();

		public DeleteCategory()
		{
			InitializeComponent();
			if(MainForm.IsLanguageEnglish) {
				this.menuEnglish.Checked=true;
				this.menuGerman.Checked=false;
			}
			else {
				this.menuEnglish.Checked=false;
				this.menuGerman.Checked=true;
			}
			// Reading into each list separately gives two independent lists, so edits to the
			// working list leave the snapshot intact for Undo.
			myLoader.readCustomFile(arrCustomList);
			myLoader.readCustomFile(arrCurrentTreeContent);
			SetSystemNames();
			FillTreeView(arrCustomList);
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
            this.btnClose = new System.Windows.Forms.Button();
            this.treeView = new System.Windows.Forms.TreeView();
            this.btnDeleteAll = new System.Windows.Forms.Button();
            this.btnUndo = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.mainMenu2 = new System.Windows.Forms.MainMenu();
            this.menuFile = new System.Windows.Forms.MenuItem();
            this.menuLang = new System.Windows.Forms.MenuItem();
            this.menuEnglish = new System.Windows.Forms.MenuItem();
            this.menuGerman = new System.Windows.Forms.MenuItem();
            this.menuHelpMain = new System.Windows.Forms.MenuItem();
            this.menuHelp = new System.Windows.Forms.MenuItem();
            this.menuAbout = new System.Windows.Forms.MenuItem();
            this.lblCategory = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnDelCategory = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(8, 232);
            this.btnClose.Size = new System.Drawing.Size(72, 24);
            this.btnClose.Text = "Cancel";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // treeView
            // 
            this.treeView.ImageIndex = -1;
            this.treeView.Location = new System.Drawing.Point(88, 8);
            this.treeView.SelectedImageIndex = -1;
            this.treeView.Size = new System.Drawing.Size(144, 248);
            this.treeView.GotFocus += new System.EventHandler(this.treeView_GotFocus);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.LostFocus += new System.EventHandler(this.treeView_LostFocus);
            // 
            // btnDeleteAll
            // 
            this.btnDeleteAll.Location = new System.Drawing.Point(8, 120);
            this.btnDeleteAll.Text = "Delete All";
            this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
            // 
            // btnUndo
            // 
            this.btnUndo.Location = new System.Drawing.Point(8, 152);
            this.btnUndo.Text = "Undo All";
            this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(8, 200);
            this.btnOK.Size = new System.Drawing.Size(72, 24);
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
            // lblCategory
            // 
            this.lblCategory.Location = new System.Drawing.Point(8, 16);
            this.lblCategory.Size = new System.Drawing.Size(64, 16);
            this.lblCategory.Text = "Delete";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnDelCategory);
            this.panel1.Controls.Add(this.btnDelete);
            this.panel1.Location = new System.Drawing.Point(8, 32);
            this.panel1.Size = new System.Drawing.Size(72, 64);
            // 
            // btnDelCategory
            // 
            this.btnDelCategory.Location = new System.Drawing.Point(4, 5);
            this.btnDelCategory.Size = new System.Drawing.Size(64, 24);
            this.btnDelCategory.Text = "Category";
            this.btnDelCategory.Click += new System.EventHandler(this.btnDelCategory_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(4, 34);
            this.btnDelete.Size = new System.Drawing.Size(64, 24);
            this.btnDelete.Text = "Measure";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // DeleteCategory
            // 
            this.BackColor = System.Drawing.Color.Gray;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnUndo);
            this.Controls.Add(this.btnDeleteAll);
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.btnClose);
            this.Menu = this.mainMenu2;
            this.MinimizeBox = false;
            this.Text = "DeleteCategory";

        }
		#endregion

		/// <summary>
		/// Builds one root per category, one child per measure and one grandchild holding that
		/// measure's factor.
		/// </summary>
		private void FillTreeView(ArrayList arrList)
		{
			string sCategory = "";
			string sMeasure = "";
			double factor = 0;
			int cntDetails = 1;
			int i=0;
			int j=0;
			int k=0;
			int l = 0;
			while(i<arrList.Count)  {
				// The run's first entry sets the stride. For example, entries [A/m1, A/m2, B/m3]
				// with CountDetails 2, 2, 1 give root A at i=0 with m1 and m2, then root B at i=2.
				cntDetails = ((CustomCategory)arrList[i]).CountDetails;
				sCategory = ((CustomCategory)arrList[i]).Name;
				TreeNode rootNode = new TreeNode(sCategory);
				k=0;
				while(k<cntDetails) {
					sMeasure = ((CustomCategory)arrList[k+i]).Detail;
					factor = ((CustomCategory)arrList[k+i]).Factor;
					TreeNode childMeasure = new TreeNode(sMeasure);
					TreeNode childFactor = new TreeNode(factor.ToString());
					childMeasure.Nodes.Add(childFactor);
					rootNode.Nodes.Add(childMeasure);
					k++;
				}
				j=cntDetails;
				i+=cntDetails;
				treeView.Nodes.Add(rootNode);
				l++;
			}
		}

		private void treeCurrentNodeExpandAll()
		{
			if((this.treeView.SelectedNode.IsSelected == true) )
			{
				for(int i=0;i<this.treeView.SelectedNode.Nodes.Count;i++)
					(this.treeView.SelectedNode.Nodes[i]).Expand();
				(this.treeView.SelectedNode).Expand();
			}
		}

		private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			IsChecked = true;
			string tmp = "";

			// Only nodes whose text matches a category name are expanded, so selecting a measure
			// or factor node just sets IsChecked.
			for(int i=0;i<arrCurrentTreeContent.Count;i++) {					
				tmp = ((CustomCategory)arrCurrentTreeContent[i]).Name;
				if(this.treeView.SelectedNode.Text == tmp)  {
					treeCurrentNodeExpandAll();
					break;
				}
			}
		}

		/// <summary>
		/// Removes one measure: its list entry, its tree node, and one from the CountDetails of
		/// every other entry in its category run.
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			if((IsChecked)&&(this.treeView.Nodes.Count>0)) {
				for(int i=0;i<arrCurrentTreeContent.Count;i++)  {
					string parent = ((CustomCategory)arrCurrentTreeContent[i]).Detail;
					// The first entry anywhere whose Detail equals the selected text decides which
					// category is edited.
					if(parent == this.treeView.SelectedNode.Text)  {
						int child = ((CustomCategory)arrCurrentTreeContent[i]).CountDetails;
						string cat = ((CustomCategory)arrCurrentTreeContent[i]).Name;
						for(int j=0;j<arrCurrentTreeContent.Count;j++)
							if(cat == ((CustomCategory)arrCurrentTreeContent[j]).Name) {
								bool IsTrue = true;
								// Trace for run [m1, m2, m3] with m2 selected: m1 drops to 2; m2
								// is removed, k and child step back, so m3 slides to the same
								// index and also drops to 2; the loop then ends at j+2.
								for(int k=j;k<child+j;k++) {
									CustomCategory cc = (CustomCategory)arrCurrentTreeContent[k];
									string sTmp = ((CustomCategory)arrCurrentTreeContent[k]).Detail;
									if(parent == sTmp) {
										if(IsTrue) {
											arrCurrentTreeContent.RemoveAt(k);
											this.treeView.SelectedNode.Remove();
											IsTrue = false;
											k--;
											child--;
										}
									}
									// Keeping CountDetails equal to the shorter run length lets
									// FillTreeView step correctly after the list is saved and
									// reloaded.
									if(parent != sTmp) {
										cc.CountDetails=cc.CountDetails-1;
										// Inserting then removing the next slot puts cc back at
										// index k with its lowered count.
										arrCurrentTreeContent.Insert(k,cc);
										arrCurrentTreeContent.RemoveAt(k+1);   										
									}
								}
								break;
							}
						break;
					}
				}
				IsChecked = false;
			}
		}

		private void btnDelCategory_Click(object sender, System.EventArgs e)
		{
			bool IsRemoved = false;
			if(IsChecked) {
				for(int i=0;i<arrCurrentTreeContent.Count;i++)   {
					if(((CustomCategory)arrCurrentTreeContent[i]).Name == this.treeView.SelectedNode.Text) {
						int child = ((CustomCategory)arrCurrentTreeContent[i]).CountDetails;
						// Removes at i each time because later entries shift down, so a run of 3
						// at index 2 is removed as index 2 three times.
						for(int j=i;j<child+i;j++)
							arrCurrentTreeContent.RemoveAt(i);
						IsRemoved = true;
						break;
					}
				}
				// The tree node is removed only when a list entry matched, so the tree and list
				// stay in step.
				if(IsRemoved)
					this.treeView.SelectedNode.Remove();
			}
		}

		private void btnDeleteAll_Click(object sender, System.EventArgs e)
		{
			if(this.treeView.Nodes.Count > 0) {
				arrCurrentTreeContent.Clear();
				this.treeView.Nodes.Clear();
			}
			IsChecked = false;
		}

		private void btnUndo_Click(object sender, System.EventArgs e)
		{
			this.treeView.Nodes.Clear();
			// Rebuilds the tree from the snapshot and reloads the working list from the file,
			// discarding every delete since opening.
			FillTreeView(arrCustomList);
			arrCurrentTreeContent.Clear();
			myLoader.readCustomFile(arrCurrentTreeContent);
			treeView.Refresh();
			IsChecked = false;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// An empty tree means everything was deleted, so the file is removed instead of saved.
			if(treeView.Nodes.Count != 0)
			{
				checkDeleteCategory = true;
				MainForm.checkCustomCategory = false;
				MainForm.CheckBoxChecked = false;
				myLoader.SaveCustomCategory(arrCurrentTreeContent);
			}
			else
			{
				checkDeleteCategory = true;
				MainForm.CheckBoxChecked = false;
				MainForm.checkBox = false;
				myLoader.deleteCategoryFile();
			}
			this.Close();
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			MainForm.CheckBoxChecked = false;
			// Closes without saving; the working list is discarded.
			this.Dispose();
		}

		/// <summary>
		/// Focus alone enables the delete buttons, even before a node is selected.
		/// </summary>
		private void treeView_GotFocus(object sender, System.EventArgs e)
		{
			IsChecked = true;
		}

		private void SetSystemNames()
		{
			// Each caption is looked up by key in the "System" section for the current language.
			this.lblCategory.Text = Config.GetExternalValue("lblDelete", "System", Config.currentLanguage);
			this.menuLang.Text = Config.GetExternalValue("menuLang", "System", Config.currentLanguage);
			this.menuAbout.Text = Config.GetExternalValue("menuAbout", "System", Config.currentLanguage);
			this.menuFile.Text = Config.GetExternalValue("menuFile", "System", Config.currentLanguage);
			this.menuHelp.Text = Config.GetExternalValue("menuHelp", "System", Config.currentLanguage);
			this.menuHelpMain.Text = Config.GetExternalValue("menuHelpMain", "System", Config.currentLanguage);
		}

		private void menuEnglish_Click(object sender, System.EventArgs e)
		{
			// Acts only on a change. Config.currentLanguage is static, so the new language applies
			// beyond this form.
			if(this.menuEnglish.Checked != true)
			{
				Config.currentLanguage = "English";
				this.menuGerman.Checked = false;
				this.menuEnglish.Checked = true;
				SetSystemNames();
			}
		}

		private void menuGerman_Click(object sender, System.EventArgs e)
		{
			if(this.menuGerman.Checked != true)
			{
				this.menuEnglish.Checked = false;
				this.menuGerman.Checked = true;
				Config.currentLanguage = "German";
				SetSystemNames();
			}
		}

		private void treeView_LostFocus(object sender, System.EventArgs e)
		{
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			Config.ExtractHTM();

			OpenNETCF.Diagnostics.Process browser = new OpenNETCF.Diagnostics.Process();
			// For language "German", this opens localPath\Languages\HelpGerman\convert_help.htm
			// after ExtractHTM has run.
			browser.StartInfo.FileName = Config.localPath + "\\Languages\\Help"+Config.currentLanguage +"\\convert_help.htm";
			browser.Start();	
		}

		private void menuHelp_Click(object sender, System.EventArgs e)
		{
			Config.ExtractHTM();

			OpenNETCF.Diagnostics.Process browser = new OpenNETCF.Diagnostics.Process();
			browser.StartInfo.FileName = Config.localPath + "\\Languages\\Help"+Config.currentLanguage +"\\introduction.htm";
			browser.Start();	
		}
	}
}
