/*
 * Shows the measures of one topic as a checkable three-column list and saves their view status
 * when the form closes. The constructor runs in a fixed order: it builds the controls, then
 * `ChangeLanguage` fills the captions and column titles, then `InitListView` uses those titles.
 * After that it builds a Jet OLE DB connection to `measures.mdb` in the install folder read from
 * the registry. `Settings_Load` sets the save checkbox from the `measures_sys` table.
 * `Settings_Closing` passes the list and the checkbox to `DBCE`, and it can keep the form open.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using BelsaDex;

namespace VelteZa
{
	/// <summary>
	/// Настройки программы
	/// </summary>
	public class Settings : System.Windows.Forms.Form
	{
		/// <summary>
		/// Database helper built at the end of the constructor; `Settings_Load` and
		/// `Settings_Closing` both call it.
		/// </summary>
		private Calc.DBCal DBCE;
		/// <summary>
		/// Topic number put into the list query's `where itopic =` filter.
		/// </summary>
		private int m_iTopic = 0;
		private System.Windows.Forms.CheckBox chbSave;
		private CustomListView.CustomListView custLV;
		/// <summary>
		/// `ChangeLanguage` sets these column titles, and `InitListView` reads them, so the
		/// language step must run first.
		/// </summary>
		private string ColName;
		private string ColAbbrev;
		private string ColView;
		/// <summary>
		/// Localized warning text and caption shown when closing is refused.
		/// </summary>
		private string message1;
		private string caption1;

		private System.ComponentModel.Container components = null;

		public Settings(int iTopic)
		{
			// Stored before `InitListView` runs, because the list query is built from it.
			m_iTopic = iTopic;
			InitializeComponent();
			ChangeLanguage();
			InitListView();

			Microsoft.Win32.RegistryKey regkey2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio");
			// If the `Path` value is absent, `GetValue` returns the default 1, so the result is
			// the string "1".
			string str2 = regkey2.GetValue("Path", 1).ToString(); // zennoDor_App exe Path
			regkey2.Close();
			// Removes the executable name to leave its folder, e.g. `C:\App\galsaLio.exe` becomes
			// `C:\App`.
			string str3 = (str2.Replace("\\galsaLio.exe", ""));
			// Any `@` in the folder is removed before `\measures.mdb` is appended as the data
			// source.
			string Measures_Conn_Str = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;" +
				"Jet OLEDB:Database Locking Mode=1;Data Source=" +
				str3.Replace("@", "") + "\\measures.mdb;" +
				"Jet OLEDB:Engine Type=5;Provider=\"Microsoft.Jet.OLEDB.4.0\";Jet OLEDB:System database=;" +
				"Jet OLEDB:SFP=False;persist security info=False;" +
				"Extended Properties=;Mode=Share Deny None;Jet OLEDB:Encrypt Database=False;" +
				"Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;" +
				"Jet OLEDB:Compact Without Replica Repair=False;User ID=Admin;" +
				"Jet OLEDB:Global Bulk Transactions=1";

			DBCE = new Calc.DBCal(Measures_Conn_Str);

		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Settings));
			this.chbSave = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// chbSave
			// 
			this.chbSave.Location = new System.Drawing.Point(8, 272);
			this.chbSave.Name = "chbSave";
			this.chbSave.Size = new System.Drawing.Size(194, 20);
			this.chbSave.TabIndex = 0;
			this.chbSave.Text = "Save state on exit?";
			// 
			// Settings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(240, 318);
			this.Controls.Add(this.chbSave);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(248, 352);
			this.MinimumSize = new System.Drawing.Size(248, 352);
			this.Name = "Settings";
			this.Text = "Settings";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Settings_Closing);
			this.Load += new System.EventHandler(this.Settings_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void InitListView()
		{
			// The list is created in code rather than in `InitializeComponent`, so it is placed
			// here at the top, above the checkbox at y 272.
			custLV = new CustomListView.CustomListView();
			this.Controls.Add(custLV);

			custLV.Location = new System.Drawing.Point(0,0);
			custLV.Size = new System.Drawing.Size(240,200);
			custLV.CheckBoxes = true;

			System.Collections.ArrayList colhead = new ArrayList();
			colhead.Add(ColName);
			colhead.Add(ColAbbrev);
			colhead.Add(ColView);

			System.Collections.ArrayList colwidth = new ArrayList();
			colwidth.Add(160);
			colwidth.Add(78);
			// Width 0 keeps the `iview` column loaded but hidden; the widths match the headers and
			// the selected columns by position.
			colwidth.Add(0);

			Microsoft.Win32.RegistryKey regkey2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio");
			string str2 = regkey2.GetValue("Path", 1).ToString(); // zennoDor_App exe Path
			regkey2.Close();
			string str3 = (str2.Replace("\\galsaLio.exe", ""));
			string Measures_Conn_Str = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;" +
				"Jet OLEDB:Database Locking Mode=1;Data Source=" +
				str3.Replace("@", "") + "\\measures.mdb;" +
				"Jet OLEDB:Engine Type=5;Provider=\"Microsoft.Jet.OLEDB.4.0\";Jet OLEDB:System database=;" +
				"Jet OLEDB:SFP=False;persist security info=False;" +
				"Extended Properties=;Mode=Share Deny None;Jet OLEDB:Encrypt Database=False;" +
				"Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;" +
				"Jet OLEDB:Compact Without Replica Repair=False;User ID=Admin;" +
				"Jet OLEDB:Global Bulk Transactions=1";

			custLV.Fill(Measures_Conn_Str, "select cmeasure_name, cmeasure_code, iview from measures_details " +
				"where  itopic = " + m_iTopic.ToString(), colhead, colwidth);
		}

		private void Settings_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A result above 15 counts as a failure: the warning is shown and `e.Cancel` keeps the
			// form open. For example, 16 blocks closing, while 15 or less lets it close.
			if(DBCE.UpdateViewStatus(custLV, chbSave.Checked) > 15)
			{
				MessageBox.Show(message1, caption1, MessageBoxButtons.OK, MessageBoxIcon.Hand,
					MessageBoxDefaultButton.Button1);
				e.Cancel = true;
			}
		}

		private void Settings_Load(object sender, System.EventArgs e)
		{
			// The box is ticked only when exactly one `measures_sys` row has `isave = 1`; zero or
			// several rows leave it unticked.
			if(DBCE.GetCountFromTable("measures_sys","isave = 1") == 1)
				chbSave.Checked = true;
		}

		private void ChangeLanguage()
		{
			Microsoft.Win32.RegistryKey regkey2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio");
			string str2 = regkey2.GetValue("Path", 1).ToString();
			regkey2.Close();
			// zennoDor_App exe Path
			string str3 = (str2.Replace("iFDConvert\\galsaLio.exe", ""));
			string path = (str3 + "\\Languages");

			// Each text comes from the language string table by key; `chbSave` must already exist,
			// so this runs after `InitializeComponent`.
			chbSave.Text = Languages.GetFromStringTable(path, "M-3-chbSave");
			this.Text = Languages.GetFromStringTable(path, "M-1-menuItem4");
			ColName = Languages.GetFromStringTable(path, "M-2-dataGridTextBoxColumn1");
			ColAbbrev = Languages.GetFromStringTable(path, "M-2-labAbbreviation");
			ColView = Languages.GetFromStringTable(path, "M-3-View");
			message1 = Languages.GetFromStringTable(path, "M-1-mBoxText1");
			caption1 = Languages.GetFromStringTable(path, "M-1-mBoxWarning");
		}
	}
}
