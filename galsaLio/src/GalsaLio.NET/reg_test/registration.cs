/*
 * Collects a product key typed into three boxes of 4, 4 and 5 characters and checks it with
 * `zennodor_reg.KeyValidation`. The check runs against the program name, or against the bundle
 * name when the bundle option is chosen. The dialog closes only when validation succeeds. The
 * option panel appears only when `zennodor_reg.isBundleInst()` reports a bundle. The label and
 * message texts are replaced from the language string table after the controls are built.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using scrollNew;
using VelteZa;

namespace reg_test
{
	/// <summary>
	/// Registration dialog for entering a product key.
	/// </summary>
	public class register : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labKey;
		private System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Button btnReset;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.MainMenu mainMenu1;
		private string progName;//AppName
		private string progCode;//ProgCode
		private string bundleCode;
		private System.Windows.Forms.RadioButton rbSProg;
		private System.Windows.Forms.RadioButton rbBundle;

		private string labInfoText = "What do you want to register:";
		private string labKeyText = "Enter KEY: ";
		private string labDevIDText = "Product Key: ";
		private string helpMess = "For any problems concerning this software please write to: ";
		private string rbMess = "Choose which Software you wish to register.";
		private System.Windows.Forms.Label labInfo;
		private System.Windows.Forms.TextBox txtKey1;
		private System.Windows.Forms.TextBox txtKey2;
		private System.Windows.Forms.Label labLink;
		private System.Windows.Forms.Button butHelp;
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// `progName` becomes the first option's text and is the name checked when the bundle
		/// option is not chosen.
		/// </summary>
		public register(string progName, string progCode, string bundleCode)
		{			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must follow `InitializeComponent`, because it writes into labels that are created
			// there.
			ChangeLanguage();
			// The panel starts hidden, so both options stay hidden unless a bundle is installed.
			if (zennodor_reg.isBundleInst()) panel1.Visible = true;
			this.bundleCode = bundleCode;


			rbSProg.Text = progName;
			
			this.progName = progName;
			this.progCode = progCode;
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
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(register));
				this.labKey = new System.Windows.Forms.Label();
				this.txtKey = new System.Windows.Forms.TextBox();
				this.btnReset = new System.Windows.Forms.Button();
				this.mainMenu1 = new System.Windows.Forms.MainMenu();
				this.butOK = new System.Windows.Forms.Button();
				this.rbSProg = new System.Windows.Forms.RadioButton();
				this.rbBundle = new System.Windows.Forms.RadioButton();
				this.labInfo = new System.Windows.Forms.Label();
				this.panel1 = new System.Windows.Forms.Panel();
				this.txtKey1 = new System.Windows.Forms.TextBox();
				this.txtKey2 = new System.Windows.Forms.TextBox();
				this.labLink = new System.Windows.Forms.Label();
				this.butHelp = new System.Windows.Forms.Button();
				this.panel1.SuspendLayout();
				this.SuspendLayout();
				// 
				// labKey
				// 
				this.labKey.Location = new System.Drawing.Point(0, 120);
				this.labKey.Name = "labKey";
				this.labKey.Size = new System.Drawing.Size(68, 36);
				this.labKey.TabIndex = 7;
				this.labKey.Text = "Enter KEY: ";
				// 
				// txtKey
				// 
				this.txtKey.Location = new System.Drawing.Point(64, 120);
				this.txtKey.MaxLength = 4;
				this.txtKey.Name = "txtKey";
				this.txtKey.Size = new System.Drawing.Size(46, 20);
				this.txtKey.TabIndex = 1;
				this.txtKey.Text = "";
				// 
				// btnReset
				// 
				this.btnReset.Location = new System.Drawing.Point(152, 192);
				this.btnReset.Name = "btnReset";
				this.btnReset.TabIndex = 6;
				this.btnReset.Text = "Reset";
				this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
				// 
				// butOK
				// 
				this.butOK.Location = new System.Drawing.Point(64, 192);
				this.butOK.Name = "butOK";
				this.butOK.TabIndex = 5;
				this.butOK.Text = "OK";
				this.butOK.Click += new System.EventHandler(this.butOK_Click);
				// 
				// rbSProg
				// 
				this.rbSProg.Location = new System.Drawing.Point(16, 32);
				this.rbSProg.Name = "rbSProg";
				this.rbSProg.Size = new System.Drawing.Size(94, 20);
				this.rbSProg.TabIndex = 0;
				this.rbSProg.Text = "radioButton1";
				this.rbSProg.CheckedChanged += new System.EventHandler(this.rbSProg_CheckedChanged);
				// 
				// rbBundle
				// 
				this.rbBundle.Location = new System.Drawing.Point(128, 32);
				this.rbBundle.Name = "rbBundle";
				this.rbBundle.Size = new System.Drawing.Size(78, 20);
				this.rbBundle.TabIndex = 2;
				this.rbBundle.Text = "ZENNODORBundle";
				this.rbBundle.CheckedChanged += new System.EventHandler(this.rbBundle_CheckedChanged);
				// 
				// labInfo
				// 
				this.labInfo.Location = new System.Drawing.Point(8, 0);
				this.labInfo.Name = "labInfo";
				this.labInfo.Size = new System.Drawing.Size(208, 20);
				this.labInfo.TabIndex = 1;
				this.labInfo.Text = "What do you want to register:";
				// 
				// panel1
				// 
				this.panel1.Controls.Add(this.rbSProg);
				this.panel1.Controls.Add(this.rbBundle);
				this.panel1.Controls.Add(this.labInfo);
				this.panel1.Location = new System.Drawing.Point(0, 48);
				this.panel1.Name = "panel1";
				this.panel1.Size = new System.Drawing.Size(232, 62);
				this.panel1.TabIndex = 4;
				this.panel1.Visible = false;
				// 
				// txtKey1
				// 
				this.txtKey1.Location = new System.Drawing.Point(120, 120);
				this.txtKey1.MaxLength = 4;
				this.txtKey1.Name = "txtKey1";
				this.txtKey1.Size = new System.Drawing.Size(46, 20);
				this.txtKey1.TabIndex = 2;
				this.txtKey1.Text = "";
				// 
				// txtKey2
				// 
				this.txtKey2.Location = new System.Drawing.Point(176, 120);
				this.txtKey2.MaxLength = 5;
				this.txtKey2.Name = "txtKey2";
				this.txtKey2.Size = new System.Drawing.Size(54, 20);
				this.txtKey2.TabIndex = 3;
				this.txtKey2.Text = "";
				// 
				// labLink
				// 
				this.labLink.Location = new System.Drawing.Point(8, 16);
				this.labLink.Name = "labLink";
				this.labLink.Size = new System.Drawing.Size(76, 20);
				this.labLink.TabIndex = 1;
				this.labLink.Text = "Registration:";
				// 
				// butHelp
				// 
				this.butHelp.Location = new System.Drawing.Point(152, 224);
				this.butHelp.Name = "butHelp";
				this.butHelp.TabIndex = 0;
				this.butHelp.Text = "Help";
				this.butHelp.Click += new System.EventHandler(this.butHelp_Click);
				// 
				// register
				// 
				this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
				this.ClientSize = new System.Drawing.Size(244, 273);
				this.Controls.Add(this.butHelp);
				this.Controls.Add(this.labLink);
				this.Controls.Add(this.txtKey2);
				this.Controls.Add(this.txtKey1);
				this.Controls.Add(this.txtKey);
				this.Controls.Add(this.panel1);
				this.Controls.Add(this.butOK);
				this.Controls.Add(this.btnReset);
				this.Controls.Add(this.labKey);
				this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
				this.MaximizeBox = false;
				this.MaximumSize = new System.Drawing.Size(252, 307);
				this.Menu = this.mainMenu1;
				this.MinimizeBox = false;
				this.MinimumSize = new System.Drawing.Size(252, 307);
				this.Name = "register";
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
				this.Text = "Register galsaLio";
				this.Closing += new System.ComponentModel.CancelEventHandler(this.register_Closing);
				this.Load += new System.EventHandler(this.register_Load);
				this.panel1.ResumeLayout(false);
				this.ResumeLayout(false);

		}
		#endregion

		// Forms Stuff

		private void register_Load(object sender, System.EventArgs e)
		{
			// Puts the cursor in the first key box when the dialog opens.
			txtKey.Focus();
		}

		private void register_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{

		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			base.Close();
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			// Clears all three parts, so the next OK starts from an empty key.
			txtKey.Text = "";
			txtKey1.Text = "";
			txtKey2.Text = "";
		}

		private void butOK_Click(object sender, System.EventArgs e)
		{
			// `Visible` is false for children of a hidden panel, so the "choose one" message
			// appears only when the panel shows and neither option is ticked.
			if (((!rbBundle.Checked & !rbSProg.Checked)) & ((rbBundle.Visible) & (rbSProg.Visible)))
				MessageBox.Show(rbMess);
			else 
			{
				// The parts are joined in box order, e.g. "ABCD" + "EFGH" + "12345" gives a
				// 13-character key.
				string key = txtKey.Text;
				key += txtKey1.Text;
				key += txtKey2.Text;
				// When the panel is hidden, `rbBundle` cannot be checked, so validation falls to
				// the program name.
				if ((rbBundle.Checked))
				{
					// On failure the dialog stays open, and the entered text remains for another
					// try.
					if (zennodor_reg.KeyValidation(key, "ZENNODORBundle")) base.Close();
				}
				else 
				{
					if (zennodor_reg.KeyValidation(key, progName)) base.Close();
				}
			}

		}

		private void rbBundle_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbBundle.Checked)
			{
			
			}		
		}

		private void rbSProg_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbSProg.Checked)
			{
				
			}		
		}

		private void ChangeLanguage()
		{
			Microsoft.Win32.RegistryKey regkey2 = Microsoft.Win32.Registry.LocalMachine;
			string str2 = regkey2.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio").GetValue("Path", 1).ToString(); 
			// zennoDor_App exe Path
			string str3 = (str2.Replace("iFDConvert\\galsaLio.exe", ""));
			string path = (str3 + "\\Languages");

			// Prefix shared by every string-table key this dialog reads.
			string mPop = "REG-2-";
			
			labInfo.Text = Languages.GetFromStringTable(path, mPop + "labInfoText");
			labKey.Text = Languages.GetFromStringTable(path, mPop + "labKeyText");
			// Stored rather than shown now: `butHelp_Click` and `butOK_Click` display them later.
			helpMess = Languages.GetFromStringTable(path, mPop + "helpMess");
			rbMess = Languages.GetFromStringTable(path, mPop + "rbMess");

		}

		private void butHelp_Click(object sender, System.EventArgs e)
		{
			// Adds the support contact address after the localized help text.
			MessageBox.Show(helpMess + " support@vendor.example");
		}
	}
}
