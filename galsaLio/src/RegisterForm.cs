/*
 * A Register dialog whose text box takes at most 12 characters. An empty key does nothing, a
 * rejected one shows a message, and only an accepted one is stored before the dialog closes;
 * Cancel just closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galsaLio
{
	/// <summary>
	/// Registration of zennoDor Convert: the key the user types is checked by Crypter.Key.CheckKey,
	/// and only a valid key goes on to Registry.RegProgram
	/// </summary>
	public class RegisterForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblKey;
		private System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.Button btnClose;

		public RegisterForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblKey = new System.Windows.Forms.Label();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.btnRegister = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			// 
			// lblKey
			// 
			this.lblKey.Location = new System.Drawing.Point(8, 16);
			this.lblKey.Size = new System.Drawing.Size(224, 16);
			this.lblKey.Text = "Registration Key";
			// 
			// txtKey
			// 
			this.txtKey.Location = new System.Drawing.Point(8, 40);
			this.txtKey.MaxLength = 12;
			this.txtKey.Size = new System.Drawing.Size(224, 20);
			// 
			// btnRegister
			// 
			this.btnRegister.Location = new System.Drawing.Point(8, 72);
			this.btnRegister.Size = new System.Drawing.Size(72, 24);
			this.btnRegister.Text = "Register";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(160, 72);
			this.btnClose.Size = new System.Drawing.Size(72, 24);
			this.btnClose.Text = "Cancel";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// RegisterForm
			// 
			this.BackColor = System.Drawing.Color.Gray;
			this.ClientSize = new System.Drawing.Size(240, 108);
			this.Controls.Add(this.lblKey);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.btnRegister);
			this.Controls.Add(this.btnClose);
			this.MinimizeBox = false;
			this.Text = "Register";
		}
		#endregion

		private void btnRegister_Click(object sender, System.EventArgs e)
		{
			if(txtKey.Text.Length == 0)
				return;

			bool valid;
			// A FormatException from CheckKey counts as an invalid key instead of escaping the
			// click handler.
			try
			{
				valid = new Crypter.Key().CheckKey(txtKey.Text);
			}
			catch (FormatException)
			{
				valid = false;
			}
			if(!valid)
			{
				// The rejection text is looked up in the current language, and the form stays open
				// for another try.
				MessageBox.Show(Config.GetExternalValue("msgKey","System",Config.currentLanguage));
				return;
			}

			Registry reg = new Registry();
			reg.RegProgram(txtKey.Text);
			this.Close();
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
