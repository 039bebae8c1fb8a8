/*
 * Synchronizes a "measures" database between the host PC and a Pocket PC in one of three modes,
 * chosen by radio buttons and started with Sync. Host to device builds an XML copy through
 * dbWrapper. It then copies that file and PocketUpdater.exe to the device through m_connector and
 * starts the updater with "measures overwrite". Device to host and compare both start the updater
 * with "measures write", wait for its XML file, copy it into Location and check that it is
 * complete. Compare then fills the grid with differing records, and the TARGET choice in each row
 * drives later overwrites before the device is pushed again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using OpenNETCF.Desktop.Communication;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using Microsoft.Win32;

namespace LorvaVex
{
	public class SyncForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox gbSyncWays;
		private System.Windows.Forms.RadioButton rbCompare;
		private System.Windows.Forms.RadioButton rbDesk_Pocket;
		private System.Windows.Forms.RadioButton rbPocket_desk;
		private System.Windows.Forms.Button butSync;
		private System.Data.OleDb.OleDbDataAdapter oleDbDataAdapter1;
		private System.Data.OleDb.OleDbConnection oleDbConn;
		private DataBaseDescription dbDesc;
		private Connector m_connector;
		private DBWrapper dbWrapper;
		private System.Windows.Forms.Label labStatus;
		private System.Windows.Forms.GroupBox gbExhRecs;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
		private System.Data.OleDb.OleDbCommand oleDbInsertCommand1;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn ColHostMeasureCode;
		private System.Windows.Forms.DataGridTextBoxColumn ColHostMeasureName;
		private System.Windows.Forms.DataGridTextBoxColumn ColHostMeasureFaktor;
		private System.Windows.Forms.DataGridTextBoxColumn ColPocketMeasureCode;
		private System.Windows.Forms.DataGridTextBoxColumn ColPocketMeasureName;
		private System.Windows.Forms.DataGridTextBoxColumn ColPocketMeasureFaktor;
		private System.Windows.Forms.DataGridTextBoxColumn ColHostMeasureCategory;
		private System.Windows.Forms.DataGridTextBoxColumn ColPocketMeasureCategory;
		private System.Windows.Forms.Button butOverwrite;
		private System.Windows.Forms.RadioButton rbAllToHostDB;
		private System.Windows.Forms.RadioButton rbAllToPocketDB;
		private System.Windows.Forms.Label labColorHost;
		private System.Windows.Forms.Label labColorPocket;

		/// <summary>
		/// Set in the constructor from the registry Path value with "\galsaLio.exe" removed, e.g.
		/// "C:\App\galsaLio.exe" becomes "C:\App". It is the host folder for PocketUpdater.exe and
		/// the XML database file.
		/// </summary>
		private string Location = string.Empty; // the Application path

		// comobobox items 
		private string ToHostDB = "To Host PC";
		/// <summary>
		/// butOverwrite_Click compares TARGET cell text with ToHostDB and ToPocketDB, and
		/// ChangeLanguage replaces both. Skip is never localized; any text other than the two
		/// targets leaves a row untouched.
		/// </summary>
		private string ToPocketDB = "To Pocket PC";
		private string Skip = "Skip";

		// color of rows
		private Color ColorHostDB = Color.LightYellow;
		/// <summary>
		/// MyGetColorRowCol uses these colors to tell host columns from device columns.
		/// </summary>
		private Color ColorPocketDB = Color.LightSkyBlue;

		/// <summary>
		/// Both datasets are replaced with empty ones at the start of each pull or compare; only
		/// dsPocketDB is filled, by ReadXml in BeginCompare.
		/// </summary>
		private System.Data.DataSet dsPocketDB = new DataSet();
		private System.Data.DataSet dsHostDB = new DataSet();

		/// <summary>
		/// Defaults that ChangeLanguage overwrites from the language string table during
		/// construction.
		/// </summary>
		string mBox1 = "The operation can not be executed. XML File is corrupt. Close all Applications on Pocket PC that might use database file.";
		string mBox2 = "File is corrupt";
		string mBox3 = "Database on Pocket PC is now synchronizing. Follow the steps on your Pocket PC screen.";
		string mBox4 = "Host database is successfully synchronized.";
		string mBox5 = "The databases are compared successfully. \r\nFollow the steps on your Pocket PC screen.";

		string colHeader1 = "Abbreviation";
		string colHeader2 = "Name";
		string colHeader3 = "Factor";
		string colHeader4 = "Category";
		/// <summary>
		/// Header of the combo column that dataGridFormat appends for the per-row overwrite
		/// direction.
		/// </summary>
		string colHeader5 = "TARGET";
			
		private System.ComponentModel.Container components = null;

		public SyncForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
			// If the subkey is missing, OpenSubKey returns null and construction throws; if only
			// Path is missing, the default 1 turns into the text "1".
			string thisLocation = key.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio").GetValue("Path",1).ToString();
			Location = thisLocation.Replace("\\galsaLio.exe","");

			m_connector = new Connector (labStatus);
			dbDesc = new DataBaseDescription("measures");
			dbWrapper = new DBWrapper(0,Location,"measures");
			// Must follow InitializeComponent, because it sets Text on controls created there.
			ChangeLanguage();
		}
		
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SyncForm));
            this.gbSyncWays = new System.Windows.Forms.GroupBox();
            this.rbCompare = new System.Windows.Forms.RadioButton();
            this.rbDesk_Pocket = new System.Windows.Forms.RadioButton();
            this.rbPocket_desk = new System.Windows.Forms.RadioButton();
            this.butSync = new System.Windows.Forms.Button();
            this.oleDbDataAdapter1 = new System.Data.OleDb.OleDbDataAdapter();
            this.oleDbInsertCommand1 = new System.Data.OleDb.OleDbCommand();
            this.oleDbConn = new System.Data.OleDb.OleDbConnection();
            this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
            this.labStatus = new System.Windows.Forms.Label();
            this.gbExhRecs = new System.Windows.Forms.GroupBox();
            this.labColorPocket = new System.Windows.Forms.Label();
            this.labColorHost = new System.Windows.Forms.Label();
            this.rbAllToPocketDB = new System.Windows.Forms.RadioButton();
            this.rbAllToHostDB = new System.Windows.Forms.RadioButton();
            this.butOverwrite = new System.Windows.Forms.Button();
            this.dataGrid1 = new System.Windows.Forms.DataGrid();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.ColHostMeasureName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.ColHostMeasureCode = new System.Windows.Forms.DataGridTextBoxColumn();
            this.ColHostMeasureFaktor = new System.Windows.Forms.DataGridTextBoxColumn();
            this.ColHostMeasureCategory = new System.Windows.Forms.DataGridTextBoxColumn();
            this.ColPocketMeasureName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.ColPocketMeasureCode = new System.Windows.Forms.DataGridTextBoxColumn();
            this.ColPocketMeasureFaktor = new System.Windows.Forms.DataGridTextBoxColumn();
            this.ColPocketMeasureCategory = new System.Windows.Forms.DataGridTextBoxColumn();
            this.gbSyncWays.SuspendLayout();
            this.gbExhRecs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // gbSyncWays
            // 
            this.gbSyncWays.Controls.Add(this.rbCompare);
            this.gbSyncWays.Controls.Add(this.rbDesk_Pocket);
            this.gbSyncWays.Controls.Add(this.rbPocket_desk);
            this.gbSyncWays.Location = new System.Drawing.Point(8, 24);
            this.gbSyncWays.Name = "gbSyncWays";
            this.gbSyncWays.Size = new System.Drawing.Size(592, 64);
            this.gbSyncWays.TabIndex = 12;
            this.gbSyncWays.TabStop = false;
            this.gbSyncWays.Text = "Way of Syncronization";
            // 
            // rbCompare
            // 
            this.rbCompare.Location = new System.Drawing.Point(344, 24);
            this.rbCompare.Name = "rbCompare";
            this.rbCompare.Size = new System.Drawing.Size(216, 24);
            this.rbCompare.TabIndex = 4;
            this.rbCompare.Text = "Compare Databases";
            this.rbCompare.CheckedChanged += new System.EventHandler(this.rbCheckedChanged);
            // 
            // rbDesk_Pocket
            // 
            this.rbDesk_Pocket.Location = new System.Drawing.Point(16, 24);
            this.rbDesk_Pocket.Name = "rbDesk_Pocket";
            this.rbDesk_Pocket.Size = new System.Drawing.Size(144, 24);
            this.rbDesk_Pocket.TabIndex = 2;
            this.rbDesk_Pocket.Text = "Host PC  -> Pocket PC";
            this.rbDesk_Pocket.CheckedChanged += new System.EventHandler(this.rbCheckedChanged);
            // 
            // rbPocket_desk
            // 
            this.rbPocket_desk.Location = new System.Drawing.Point(184, 24);
            this.rbPocket_desk.Name = "rbPocket_desk";
            this.rbPocket_desk.Size = new System.Drawing.Size(144, 24);
            this.rbPocket_desk.TabIndex = 3;
            this.rbPocket_desk.Text = "Pocket PC -> Host PC";
            this.rbPocket_desk.CheckedChanged += new System.EventHandler(this.rbCheckedChanged);
            // 
            // butSync
            // 
            this.butSync.Location = new System.Drawing.Point(624, 24);
            this.butSync.Name = "butSync";
            this.butSync.Size = new System.Drawing.Size(152, 64);
            this.butSync.TabIndex = 14;
            this.butSync.Text = "Sync";
            this.butSync.Click += new System.EventHandler(this.butSync_Click);
            // 
            // oleDbDataAdapter1
            // 
            this.oleDbDataAdapter1.InsertCommand = this.oleDbInsertCommand1;
            this.oleDbDataAdapter1.SelectCommand = this.oleDbSelectCommand1;
            this.oleDbDataAdapter1.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                        new System.Data.Common.DataTableMapping("Table", "measures_conv", new System.Data.Common.DataColumnMapping[] {
                                                                                                                                                                                                                          new System.Data.Common.DataColumnMapping("Expr1", "Expr1"),
                                                                                                                                                                                                                          new System.Data.Common.DataColumnMapping("Expr2", "Expr2"),
                                                                                                                                                                                                                          new System.Data.Common.DataColumnMapping("Expr3", "Expr3")})});
            // 
            // oleDbInsertCommand1
            // 
            this.oleDbInsertCommand1.CommandText = "INSERT INTO measures_conv(cmeasure_from, cmeasure_to, ffactor) VALUES (?, ?, ?)";
            this.oleDbInsertCommand1.Connection = this.oleDbConn;
            this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("cmeasure_from", System.Data.OleDb.OleDbType.VarWChar, 10, "Expr1"));
            this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("cmeasure_to", System.Data.OleDb.OleDbType.VarWChar, 10, "Expr2"));
            this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("ffactor", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(18)), ((System.Byte)(10)), "Expr3", System.Data.DataRowVersion.Proposed, null));
            // 
            // oleDbConn
            // 
            this.oleDbConn.ConnectionString = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database L" +
                "ocking Mode=1;Data Source=\"D:\\Projects\\VelteZa\\GalsaLioSync\\GalsaLioSync\\bin\\Deb" +
                "ug\\measures.mdb\";Jet OLEDB:Engine Type=5;Provider=\"Microsoft.Jet.OLEDB.4.0\";Jet" +
                " OLEDB:System database=;Jet OLEDB:SFP=False;persist security info=False;Extende" +
                "d Properties=;Mode=Share Deny None;Jet OLEDB:Encrypt Database=False;Jet OLEDB:" +
                "Create System Database=False;Jet OLEDB:Don\'t Copy Locale on Compact=False;Jet OL" +
                "EDB:Compact Without Replica Repair=False;User ID=Admin;Jet OLEDB:Global Bulk Tra" +
                "nsactions=1";
            // 
            // oleDbSelectCommand1
            // 
            this.oleDbSelectCommand1.CommandText = "SELECT cmeasure_from AS Expr1, cmeasure_to AS Expr2, ffactor AS Expr3 FROM measur" +
                "es_conv";
            this.oleDbSelectCommand1.Connection = this.oleDbConn;
            // 
            // labStatus
            // 
            this.labStatus.Location = new System.Drawing.Point(0, 456);
            this.labStatus.Name = "labStatus";
            this.labStatus.TabIndex = 15;
            // 
            // gbExhRecs
            // 
            this.gbExhRecs.Controls.Add(this.labColorPocket);
            this.gbExhRecs.Controls.Add(this.labColorHost);
            this.gbExhRecs.Controls.Add(this.rbAllToPocketDB);
            this.gbExhRecs.Controls.Add(this.rbAllToHostDB);
            this.gbExhRecs.Controls.Add(this.butOverwrite);
            this.gbExhRecs.Controls.Add(this.dataGrid1);
            this.gbExhRecs.Enabled = false;
            this.gbExhRecs.Location = new System.Drawing.Point(8, 96);
            this.gbExhRecs.Name = "gbExhRecs";
            this.gbExhRecs.Size = new System.Drawing.Size(776, 360);
            this.gbExhRecs.TabIndex = 16;
            this.gbExhRecs.TabStop = false;
            this.gbExhRecs.Text = "Existing Records";
            this.gbExhRecs.EnabledChanged += new System.EventHandler(this.gbExhRecs_EnabledChanged);
            // 
            // labColorPocket
            // 
            this.labColorPocket.ForeColor = System.Drawing.SystemColors.Desktop;
            this.labColorPocket.Location = new System.Drawing.Point(560, 56);
            this.labColorPocket.Name = "labColorPocket";
            this.labColorPocket.Size = new System.Drawing.Size(200, 23);
            this.labColorPocket.TabIndex = 6;
            this.labColorPocket.Text = "Records in Pocket PC database";
            // 
            // labColorHost
            // 
            this.labColorHost.ForeColor = System.Drawing.SystemColors.Info;
            this.labColorHost.Location = new System.Drawing.Point(8, 56);
            this.labColorHost.Name = "labColorHost";
            this.labColorHost.Size = new System.Drawing.Size(248, 23);
            this.labColorHost.TabIndex = 5;
            this.labColorHost.Text = "Records in Host database";
            // 
            // rbAllToPocketDB
            // 
            this.rbAllToPocketDB.Location = new System.Drawing.Point(312, 16);
            this.rbAllToPocketDB.Name = "rbAllToPocketDB";
            this.rbAllToPocketDB.Size = new System.Drawing.Size(280, 32);
            this.rbAllToPocketDB.TabIndex = 4;
            this.rbAllToPocketDB.Text = "Overwrite all Records from Host Database to Pocket PC database";
            this.rbAllToPocketDB.CheckedChanged += new System.EventHandler(this.rbOverwriteAll_CheckedChanged);
            // 
            // rbAllToHostDB
            // 
            this.rbAllToHostDB.Location = new System.Drawing.Point(8, 16);
            this.rbAllToHostDB.Name = "rbAllToHostDB";
            this.rbAllToHostDB.Size = new System.Drawing.Size(280, 32);
            this.rbAllToHostDB.TabIndex = 3;
            this.rbAllToHostDB.Text = "Overwrite all Records from  Pocket PC  database to Host database";
            this.rbAllToHostDB.CheckedChanged += new System.EventHandler(this.rbOverwriteAll_CheckedChanged);
            // 
            // butOverwrite
            // 
            this.butOverwrite.Enabled = false;
            this.butOverwrite.Location = new System.Drawing.Point(616, 16);
            this.butOverwrite.Name = "butOverwrite";
            this.butOverwrite.Size = new System.Drawing.Size(152, 24);
            this.butOverwrite.TabIndex = 2;
            this.butOverwrite.Text = "Overwrite";
            this.butOverwrite.Click += new System.EventHandler(this.butOverwrite_Click);
            // 
            // dataGrid1
            // 
            this.dataGrid1.CaptionVisible = false;
            this.dataGrid1.DataMember = "";
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(8, 80);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.ReadOnly = true;
            this.dataGrid1.RowHeadersVisible = false;
            this.dataGrid1.Size = new System.Drawing.Size(760, 272);
            this.dataGrid1.TabIndex = 0;
            this.dataGrid1.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
                                                                                                  this.dataGridTableStyle1});
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.DataGrid = this.dataGrid1;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
                                                                                                                  this.ColHostMeasureName,
                                                                                                                  this.ColHostMeasureCode,
                                                                                                                  this.ColHostMeasureFaktor,
                                                                                                                  this.ColHostMeasureCategory,
                                                                                                                  this.ColPocketMeasureName,
                                                                                                                  this.ColPocketMeasureCode,
                                                                                                                  this.ColPocketMeasureFaktor,
                                                                                                                  this.ColPocketMeasureCategory});
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "DATA";
            // 
            // ColHostMeasureName
            // 
            this.ColHostMeasureName.Format = "";
            this.ColHostMeasureName.FormatInfo = null;
            this.ColHostMeasureName.HeaderText = "Name";
            this.ColHostMeasureName.MappingName = "A.cmeasure_name";
            this.ColHostMeasureName.Width = 110;
            // 
            // ColHostMeasureCode
            // 
            this.ColHostMeasureCode.Format = "";
            this.ColHostMeasureCode.FormatInfo = null;
            this.ColHostMeasureCode.HeaderText = "Abbreviation";
            this.ColHostMeasureCode.MappingName = "A.cmeasure_code";
            this.ColHostMeasureCode.Width = 85;
            // 
            // ColHostMeasureFaktor
            // 
            this.ColHostMeasureFaktor.Format = "";
            this.ColHostMeasureFaktor.FormatInfo = null;
            this.ColHostMeasureFaktor.HeaderText = "Factor";
            this.ColHostMeasureFaktor.MappingName = "A.ffactor";
            this.ColHostMeasureFaktor.Width = 70;
            // 
            // ColHostMeasureCategory
            // 
            this.ColHostMeasureCategory.Format = "";
            this.ColHostMeasureCategory.FormatInfo = null;
            this.ColHostMeasureCategory.HeaderText = "Category";
            this.ColHostMeasureCategory.MappingName = "C.ctopic_name";
            this.ColHostMeasureCategory.Width = 75;
            // 
            // ColPocketMeasureName
            // 
            this.ColPocketMeasureName.Format = "";
            this.ColPocketMeasureName.FormatInfo = null;
            this.ColPocketMeasureName.HeaderText = "Name";
            this.ColPocketMeasureName.MappingName = "B.cmeasure_name";
            this.ColPocketMeasureName.Width = 110;
            // 
            // ColPocketMeasureCode
            // 
            this.ColPocketMeasureCode.Format = "";
            this.ColPocketMeasureCode.FormatInfo = null;
            this.ColPocketMeasureCode.HeaderText = "Abbreviation";
            this.ColPocketMeasureCode.MappingName = "B.cmeasure_code";
            this.ColPocketMeasureCode.Width = 85;
            // 
            // ColPocketMeasureFaktor
            // 
            this.ColPocketMeasureFaktor.Format = "";
            this.ColPocketMeasureFaktor.FormatInfo = null;
            this.ColPocketMeasureFaktor.HeaderText = "Factor";
            this.ColPocketMeasureFaktor.MappingName = "B.ffactor";
            this.ColPocketMeasureFaktor.Width = 70;
            // 
            // ColPocketMeasureCategory
            // 
            this.ColPocketMeasureCategory.Format = "";
            this.ColPocketMeasureCategory.FormatInfo = null;
            this.ColPocketMeasureCategory.HeaderText = "Category";
            this.ColPocketMeasureCategory.MappingName = "D.ctopic_name";
            this.ColPocketMeasureCategory.Width = 75;
            // 
            // SyncForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 477);
            this.Controls.Add(this.gbExhRecs);
            this.Controls.Add(this.labStatus);
            this.Controls.Add(this.butSync);
            this.Controls.Add(this.gbSyncWays);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(800, 504);
            this.MinimumSize = new System.Drawing.Size(800, 504);
            this.Name = "SyncForm";
            this.Text = "LorvaVex";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SyncForm_Closing);
            this.gbSyncWays.ResumeLayout(false);
            this.gbExhRecs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion


		private void butSync_Click(object sender, System.EventArgs e)
		{		
			// With no mode selected none of the branches runs, and the cursor is simply restored.
			Cursor.Current = Cursors.WaitCursor;

			if (this.rbDesk_Pocket.Checked == true)
			{
				this.gbExhRecs.Enabled = false;
				this.butOverwrite.Enabled= false;
				// The XML copy has to be built from the host data before OverWritePocketDB copies
				// it to the device.
				dbWrapper.createXMLPocketDB("Host");
				OverWritePocketDB();
			}
			else if (this.rbPocket_desk.Checked == true)
			{
				this.gbExhRecs.Enabled = false;
				this.butOverwrite.Enabled= false;
				OverWriteHostDB();
			}
			else if (this.rbCompare.Checked == true)
			{
				// Enabling the group raises gbExhRecs_EnabledChanged, which checks rbAllToHostDB;
				// if that check changes, butOverwrite is enabled. The next line disables it again
				// until the user chooses.
				this.gbExhRecs.Enabled = true;
				this.butOverwrite.Enabled= false;
				BeginCompare();
			}

			Cursor.Current = Cursors.Default;
		}

		
		/// <summary>
		/// Handles all three mode buttons: switching away from compare disables the records group,
		/// while selecting compare leaves it as it is until Sync is pressed.
		/// </summary>
		private void rbCheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbCompare.Checked == true)
				return;
			this.gbExhRecs.Enabled = false;
		}

		private void OverWritePocketDB()
		{
			try
			{
				if (!m_connector.Connected)
					m_connector.Connect();
				// The updater goes into dbDesc.PocketDest next to the XML file; if ProcessStart
				// returns false the method ends without a message.
				m_connector.CopyFileToDevice(Location+"\\"+"PocketUpdater.exe",dbDesc.PocketDest+"\\"+"PocketUpdater.exe");
				m_connector.CopyFileToDevice(Location+"\\"+dbDesc.XMLFilePocketDB,dbDesc.PocketDest+"\\"+dbDesc.XMLFilePocketDB);
				if (m_connector.ProcessStart(dbDesc.PocketDest+"\\"+"PocketUpdater.exe","measures overwrite")==false)
					return;
				MessageBox.Show(this.mBox3, "Info", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			catch (Exception ex)
			{
		
				MessageBox.Show(ex.Message,"OverWritePocketDB");
			}
		}

		/// <summary>
		/// Pulls the device database into the host. The device XML is deleted first, so the wait
		/// below only ends once the updater has written a fresh file.
		/// </summary>
		private void OverWriteHostDB()
		{
			try
			{
				if (!m_connector.Connected)
					m_connector.Connect();
				dsHostDB = new DataSet ();
				dsPocketDB = new DataSet ();

				// Delete the Database-File on Pocket
				m_connector.DeleteFILE(dbDesc.PocketDest+"\\"+dbDesc.XMLFilePocketDB);

				// Copy the Updater to Pocket
				m_connector.CopyFileToDevice(Location+"\\"+"PocketUpdater.exe",dbDesc.PocketDest+"\\"+"PocketUpdater.exe");
				// Copy the Database-File to Host
				if (m_connector.ProcessStart(dbDesc.PocketDest+"\\"+"PocketUpdater.exe","measures write")==false)
					return;
				// Wait to create the XML File on Pocket
				do
				{}
				while (!m_connector.ExistsXML(dbDesc.PocketDest+"\\"+dbDesc.XMLFilePocketDB));
				// Together with the loop above, control stays here until the file exists on the
				// device and a copy into Location succeeds; both loops retry at once.
				do
				{}
				while (!m_connector.CopyFileFromDevice(Location+"\\"+dbDesc.XMLFilePocketDB,dbDesc.PocketDest+"\\"+dbDesc.XMLFilePocketDB));
				// A file without its closing tag is not passed on to dbWrapper.overwriteDB, and
				// the device file is then left in place.
				if (isXMLFileCorrupt(Location+"\\"+dbDesc.XMLFilePocketDB))
				{
					MessageBox.Show(mBox1,"Info",MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}
				// The success message appears only when overwriteDB returns true, but the device
				// file is deleted in either case.
				if (dbWrapper.overwriteDB())
					MessageBox.Show(mBox4,"Info",MessageBoxButtons.OK,MessageBoxIcon.Information);
			
				// Delete the Database-File on Pocket
				m_connector.DeleteFILE(dbDesc.PocketDest+"\\"+dbDesc.XMLFilePocketDB);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message,"OverWriteHostDB");	
			}
		}

		/// <summary>
		/// Reads line by line and reports the file complete only when some line is exactly
		/// "&lt;/NewDataSet&gt;". An indented "  &lt;/NewDataSet&gt;" or a read error counts as
		/// corrupt, and a read error also shows mBox2. The reader is opened outside the try, so a
		/// missing file throws to the caller.
		/// </summary>
		private bool isXMLFileCorrupt(string File)
		{
			StreamReader  r = new StreamReader (File);
			string  line;
			bool isCorrupt;
			try
			{
				while ( (line = r.ReadLine ()) != null )
				{
					if (line == "</NewDataSet>")
					{
						r.Close ();
						isCorrupt= false;
						return isCorrupt;
					}
				}
				r.Close ();
			}
			catch (Exception ex)
			{
				MessageBox.Show(mBox2,"isXMLFileCorrupt");
				r.Close ();
			}
			isCorrupt= true;
			return isCorrupt;
		}

		/// <summary>
		/// Follows the same delete, copy, start, wait and check steps as OverWriteHostDB, then
		/// loads both sides and shows their differences.
		/// </summary>
		public void BeginCompare()
		{
			try
			{
				if (!m_connector.Connected)
					m_connector.Connect();
				
				dsPocketDB = new DataSet ();
				dsHostDB = new DataSet ();

				// Delete the Database-File on Pocket
				m_connector.DeleteFILE(dbDesc.PocketDest+"\\"+dbDesc.XMLFilePocketDB);

				// Copy the Updater to Pocket
				m_connector.CopyFileToDevice(Location+"\\"+"PocketUpdater.exe",dbDesc.PocketDest+"\\"+"PocketUpdater.exe");
				
				// Copy the Database-File to Host
				if (m_connector.ProcessStart(dbDesc.PocketDest+"\\"+"PocketUpdater.exe","measures write")==false)
					return;

				// Wait to Create the XML File on Pocket
				do
				{}
				while (!m_connector.ExistsXML(dbDesc.PocketDest+"\\"+dbDesc.XMLFilePocketDB));
				do
				{}
				while (!m_connector.CopyFileFromDevice(Location+"\\"+dbDesc.XMLFilePocketDB,dbDesc.PocketDest+"\\"+dbDesc.XMLFilePocketDB));
				if (isXMLFileCorrupt(Location+"\\"+dbDesc.XMLFilePocketDB))
				{
					MessageBox.Show("The operation can not be executed. XML File is corrupt. Close all Applications on Pocket PC that might use database file.",
						"Info",MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}
				
				// fill the dataset with the pocket File 
				dsPocketDB.ReadXml(Location+"\\"+dbDesc.XMLFilePocketDB);
				// The device XML is read first, then the host tables are filled, and only then can
				// DataGridPopulate compare the two.
				dbWrapper.FillHostTables();
				DataGridPopulate();
			}
			catch (Exception ex)
			{
		
				MessageBox.Show(ex.Message,"butUpdate_Click");
			}
		}

		private void DataGridPopulate()
		{
			try
			{
				// Only the first two names of each array are used below.
				string[] tbls = dbDesc.dbTableNames();
				string[] emptyTbl = dbDesc.dbEmptyTableNames();
			
				// fill cross-referencing records from both dbs to table_dif			
				dbWrapper.InsertIntoTablesDifferences(tbls[0],emptyTbl[0],tbls[1],emptyTbl[1]);
				// The second call swaps the roles of the named and empty tables from the first
				// call, so records missing on either side are collected.
				dbWrapper.InsertIntoTablesDifferences(emptyTbl[0],tbls[0],emptyTbl[1],tbls[1]);
				// The grid is changed only when exactly one table comes back; it is renamed "DATA"
				// to match the table style's MappingName.
				DataSet dsTables = dbWrapper.DSPopulate();
				if (dsTables.Tables.Count ==1)
				{
					dsTables.Tables[0].TableName = "DATA";
					dataGridFormat(dsTables.Tables[0]);
					// No differing rows means the databases agree: the records group is disabled,
					// the device copy is rebuilt from "Pocket" and pushed, and mBox5 is shown.
					if (dsTables.Tables[0].Rows.Count == 0)
					{
						this.gbExhRecs.Enabled = false;
						dbWrapper.createXMLPocketDB("Pocket");
						OverWritePocketDB();
						MessageBox.Show(mBox5,"Info",MessageBoxButtons.OK,MessageBoxIcon.Information);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message,"DataGridPopulate");
			}
		}

		/// <summary>
		/// Applies the TARGET choice row by row and then refreshes the grid and pushes the result
		/// to the device. ToHostDB copies from the named tables to the empty ones, and ToPocketDB
		/// the other way round. An unset TARGET is DBNull, whose ToString is "", so that row is
		/// skipped.
		/// </summary>
		void butOverwrite_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			try
			{
				string [] tb1;
				string [] tb2;
			
				// get the whole (virtual) table 
				DataTable dtTable = (DataTable )this.dataGrid1.DataSource;
				
				for (int i=0; i<dtTable.Rows.Count; i++)
				{		
					// see wither overwrite to Host or to Pocket
					if (dtTable.Rows[i]["TARGET"].ToString() == ToHostDB)
					{
						tb1 = dbDesc.dbTableNames();
						tb2 = dbDesc.dbEmptyTableNames();
					}
					else if (dtTable.Rows[i]["TARGET"].ToString() == ToPocketDB)
					{
						tb1 = dbDesc.dbEmptyTableNames();
						tb2 = dbDesc.dbTableNames();
					}
					else
						continue;
					
					string pKey = dbDesc.PrimaryKey(tb1[0]);
					// The key is the grid's first column for row i, read through the grid indexer
					// rather than the DataTable.
					string key = this.dataGrid1[i,0].ToString();
					dbWrapper.OverwriteToDB(tb1[0],tb2[0],pKey,key);
				}
				DataGridPopulate();
				dbWrapper.createXMLPocketDB("Pocket");
				OverWritePocketDB();
				// The cursor is reset on both the normal and the exception path.
				Cursor.Current = Cursors.Default;
	
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show(ex.Message,"butOverwrite_Click");
			}
		}
		
		/// <summary>
		/// Gives each data column a colored text column whose index is passed to MyGetColorRowCol.
		/// Known column names get localized headers and widths, and others keep the default header.
		/// The style applies only because its MappingName equals dt.TableName.
		/// </summary>
		private void dataGridFormat(DataTable dt)
		{
			// Format the dataGrid, i.e. add the colors of different DB and comboboxex for overriding
			DataGridTableStyle myTableStyle = new DataGridTableStyle();
			myTableStyle.MappingName = dt.TableName; 
            
			DataGridColoredTextBoxColumn ctb;
		
			delegateGetColorRowCol MyColor = new delegateGetColorRowCol(MyGetColorRowCol);
			for (int i=0; i < dt.Columns.Count; i++)
			{
				ctb = new DataGridColoredTextBoxColumn(MyColor,i);
				ctb.MappingName = dt.Columns[i].ColumnName;						
				myTableStyle.GridColumnStyles.Add(ctb);
				switch (dt.Columns[i].ColumnName)
				{
					case "A.cmeasure_code":
						ctb.HeaderText = colHeader1;
						ctb.Width =75;
						break;
					case "A.cmeasure_name":
						ctb.HeaderText = colHeader2;
						ctb.Width =100;
						break;
					case "A.ffactor":
						ctb.HeaderText = colHeader3;
						ctb.Width =70;
						break;
					case "C.ctopic_name":
						ctb.HeaderText = colHeader4;
						ctb.Width =75;
						break;
					case "B.cmeasure_code":
						ctb.HeaderText = colHeader1;
						ctb.Width =75;
						break;
					case "B.cmeasure_name":
						ctb.HeaderText = colHeader2;
						ctb.Width =100;
						break;
					case "B.ffactor":
						ctb.HeaderText = colHeader3;
						ctb.Width =70;
						break;
					case "D.ctopic_name":
						ctb.HeaderText = colHeader4;
						ctb.Width =75;
						break;
				}
				
			}
			
			// TARGET is added to the DataTable itself, so it starts as DBNull in every row and is
			// what butOverwrite_Click reads.
			dt.Columns.Add(("TARGET"));
			DataGridComboBoxColumn cb = new DataGridComboBoxColumn();
			cb.HeaderText = colHeader5;
			cb.MappingName = "TARGET";
			cb.ColumnComboBox.ValueMember = "TARGET";
			cb.ColumnComboBox.Items.Add(ToHostDB);
			cb.ColumnComboBox.Items.Add(ToPocketDB);
			cb.ColumnComboBox.Items.Add(Skip);
			// Choosing any combo item, Skip included, enables the Overwrite button.
			cb.ColumnComboBox.SelectedIndexChanged +=new EventHandler(comboColumn_SelectedIndexChanged);
			myTableStyle.GridColumnStyles.Add(cb);					
			
			// Removes the designer style so only the style built here maps "DATA".
			this.dataGrid1.TableStyles.Clear();				
			this.dataGrid1.TableStyles.Add(myTableStyle);
			this.dataGrid1.DataSource = dt;
		}
		
		/// <summary>
		/// The row is ignored: columns 0 to 3 get the host color and every later column gets the
		/// device color. The TARGET column, at index 8 with the usual eight data columns, is
		/// therefore blue.
		/// </summary>
		public Color MyGetColorRowCol(int row, int col)
		{
			// get the color of the DB cell depending on its column
			// i.e. if it's an Host-DB or Pocket-DB row
			try
			{
				if (col <4)
					return ColorHostDB;
				else
					return ColorPocketDB;
			}
			catch (Exception ex)
			{
				return Color.White;
			}
		}

		// Make enable the Overwrite Button
		private void rbOverwriteAll_CheckedChanged(object sender, System.EventArgs e)
		{
			// The button is enabled even when there is no grid; a null DataSource makes dt.Rows
			// throw, and the catch returns quietly.
			this.butOverwrite.Enabled = true;
			DataTable dt = (DataTable)this.dataGrid1.DataSource;
			try
			{
				if (dt.Rows.Count <= 0)
					return;
			}
			catch (Exception)
			{
				return;
			}
			// The sender's Name decides which target string fills every row's TARGET cell.
			if (((RadioButton )sender).Name == "rbAllToHostDB")
				for (int i=0; i<dt.Rows.Count; i++)
					dt.Rows[i]["TARGET"] = this.ToHostDB;
			if (((RadioButton )sender).Name == "rbAllToPocketDB")
				for (int i=0; i<dt.Rows.Count; i++)
					dt.Rows[i]["TARGET"] = this.ToPocketDB;
					
		}

		private void comboColumn_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.butOverwrite.Enabled = true;
		}

		/// <summary>
		/// Enabling the group preselects every row as going to the host, through
		/// rbOverwriteAll_CheckedChanged.
		/// </summary>
		private void gbExhRecs_EnabledChanged(object sender, System.EventArgs e)
		{
			if (this.gbExhRecs.Enabled)
				this.rbAllToHostDB.Checked= true;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			OverWritePocketDB();
		}

		private void ChangeLanguage()
		{
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
			string thisLocation = key.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio").GetValue("Path",1).ToString();
			// This strips "\iFDConvert\galsaLio.exe", unlike the constructor, e.g.
			// "C:\A\iFDConvert\galsaLio.exe" gives the language folder "C:\A\Languages".
			string appLocation = thisLocation.Replace("\\iFDConvert\\galsaLio.exe","");
			string LangDir = appLocation + "\\Languages";
			// Every lookup key is this prefix plus a member name, e.g. "ConvSync-mBox1".
			string CmdIndex = "ConvSync-";
			
			VelteZa.Languages lang = new VelteZa.Languages(LangDir);

			this.mBox1 = lang.GetFromStringTable(CmdIndex+"mBox1");
			this.mBox2 = lang.GetFromStringTable(CmdIndex+"mBox2");
			this.mBox3 = lang.GetFromStringTable(CmdIndex+"mBox3");
			this.mBox4 = lang.GetFromStringTable(CmdIndex+"mBox4");
			this.mBox5 = lang.GetFromStringTable(CmdIndex+"mBox5");
			this.colHeader1 = lang.GetFromStringTable(CmdIndex+"colHeader1");
			this.colHeader2 = lang.GetFromStringTable(CmdIndex+"colHeader2");
			this.colHeader3 = lang.GetFromStringTable(CmdIndex+"colHeader3");
			this.colHeader4 = lang.GetFromStringTable(CmdIndex+"colHeader4");
			this.colHeader5 = lang.GetFromStringTable(CmdIndex+"colHeader5");
			this.gbSyncWays.Text = lang.GetFromStringTable(CmdIndex+"gbSyncWays");
			this.gbExhRecs.Text = lang.GetFromStringTable(CmdIndex+"gbExhRecs");
			this.rbAllToHostDB.Text = lang.GetFromStringTable(CmdIndex+"rbAllToHostDB");
			this.rbAllToPocketDB.Text = lang.GetFromStringTable(CmdIndex+"rbAllToPocketDB");
			this.labColorHost.Text = lang.GetFromStringTable(CmdIndex+"labColorHost");
			this.labColorPocket.Text = lang.GetFromStringTable(CmdIndex+"labColorPocket");
			this.ToHostDB = lang.GetFromStringTable(CmdIndex+"ToHostDB");
			this.ToPocketDB = lang.GetFromStringTable(CmdIndex+"ToPocketDB");
			this.butOverwrite.Text = lang.GetFromStringTable(CmdIndex+"butOverwrite");
			this.rbCompare.Text = lang.GetFromStringTable(CmdIndex+"rbCompare");
		}

		/// <summary>
		/// Empties the two Pocket_ tables of "measures" when the form closes; the close is never
		/// cancelled.
		/// </summary>
		private void SyncForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			dbWrapper.DeleteAllFromTbl("Pocket_measures_details","measures");
			dbWrapper.DeleteAllFromTbl("Pocket_measures_topics","measures");
		}
		
	}


}
