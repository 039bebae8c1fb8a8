/*
 * Lists the lng*.dll files of a language folder by name and preselects the one
 * Languages.GetLanguageName reports. On OK it writes the selected name into the first column of
 * the first Language row of that folder's language.xml, then closes.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace VelteZa
{
	/// <summary>
	/// File > Languages: lists the language dlls (lng*.dll) in the Languages folder and writes the
	/// chosen one into language.xml, which Languages reads
	/// </summary>
	public class LanguageForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lbLanguages;
		private System.Windows.Forms.Button butOK;
		private string LocationLanguagesPath;

		public LanguageForm(string LocationLanguagesPath)
		{
			this.LocationLanguagesPath = LocationLanguagesPath;
			InitializeComponent();

			foreach (string file in Directory.GetFiles(LocationLanguagesPath, "lng*.dll"))
				lbLanguages.Items.Add(Path.GetFileNameWithoutExtension(file));
			// If the reported name is not in the list, nothing is selected, and OK then closes
			// without touching language.xml.
			lbLanguages.SelectedItem = Languages.GetLanguageName(LocationLanguagesPath);
		}

		private void InitializeComponent()
		{
			this.lbLanguages = new System.Windows.Forms.ListBox();
			this.butOK = new System.Windows.Forms.Button();
			// lbLanguages
			this.lbLanguages.Location = new System.Drawing.Point(8, 8);
			this.lbLanguages.Size = new System.Drawing.Size(176, 95);
			this.lbLanguages.Sorted = true;
			// butOK
			this.butOK.Location = new System.Drawing.Point(56, 112);
			this.butOK.Text = "OK";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// LanguageForm
			this.ClientSize = new System.Drawing.Size(192, 144);
			this.Controls.Add(this.lbLanguages);
			this.Controls.Add(this.butOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LanguageForm";
			this.Text = "Languages";
		}

		private void butOK_Click(object sender, System.EventArgs e)
		{
			if (lbLanguages.SelectedItem != null)
			{
				DataSet ds = new DataSet();
				ds.ReadXml(LocationLanguagesPath + "\\language.xml");
				ds.Tables["Language"].Rows[0][0] = lbLanguages.SelectedItem;
				ds.WriteXml(LocationLanguagesPath + "\\language.xml");
			}
			this.Close();
		}
	}
}
