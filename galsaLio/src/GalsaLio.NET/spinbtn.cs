/*
 * A small counter control: a disabled text box shows an integer, and two image buttons raise or
 * lower it between 0 and `maxValue`. The button images and the background picture come from
 * resources in `ConvRes.dll` in the install folder, which is found through the registry. Changes
 * made through `SetValue` are not range-checked.
 */
using System;using System.Threading;using System.ComponentModel;
using System.Drawing;using System.Timers;using System.Windows.Forms;
using BelsaDex;

namespace VelteZa
{
	
	/// <summary>
	/// Custom Control, Spin button
	/// </summary>
	public class Spinbtn : System.Windows.Forms.Control
	{
		private System.Windows.Forms.TextBox txtBox;
		private BelsaDex.ImageButton btnUp;
		private BelsaDex.ImageButton btnDown;
		private System.Drawing.Bitmap MyImage;
		/// <summary>
		/// Upper limit checked by the up button only.
		/// </summary>
		private int maxValue = 14;
		private PictureBox PicTB = new PictureBox();
		private string Loc = "";

		public Spinbtn()
		{
			InitializeComponent();

			Microsoft.Win32.RegistryKey regkey2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio");
			string str2 = regkey2.GetValue("Path", 1).ToString(); // zennoDor_App exe Path
			regkey2.Close();

			string str3 = (str2.Replace("\\galsaLio.exe", ""));
			// Loads `MyImage` before the picture box uses it; if loading fails, `MyImage` stays
			// null and the box shows nothing.
			SetImage(str3 + "\\ConvRes.dll", "ConvRes", "PicTBNL.gif");
			PicTB = new PictureBox();
			PicTB.Location = new System.Drawing.Point(0,0);
			PicTB.Width = 56;
			PicTB.Height = 23;
			// Added after the text box and buttons, so it sits lowest in the z-order and acts as
			// their background.
			Controls.Add(PicTB);
			PicTB.Image = MyImage;
		}
		
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			txtBox = new System.Windows.Forms.TextBox();
			btnDown = new BelsaDex.ImageButton();
			btnUp = new BelsaDex.ImageButton();
			Microsoft.Win32.RegistryKey regkey2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio");
			string str2 = regkey2.GetValue("Path",
				1).ToString(); // zennoDor_App exe Path
			regkey2.Close();
			string str3 = (str2.Replace("\\galsaLio.exe", ""));
			this.Controls.Add(txtBox);
			this.Controls.Add(btnDown);
			this.Controls.Add(btnUp);
			this.Size = new System.Drawing.Size(68, 25);

			// Spin Box
			this.txtBox.Font = new System.Drawing.Font("Tahoma", 9F,System.Drawing.FontStyle.Bold);
			this.txtBox.Location = new System.Drawing.Point(5, 2);
			this.txtBox.Multiline = true;
			this.txtBox.Enabled = false;
			this.txtBox.Size = new System.Drawing.Size(38, 18);
			this.txtBox.Text = "1";
			this.txtBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtBox.ForeColor = Color.White;
			this.txtBox.BackColor = Color.Black;
			this.txtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			// Buttons

			this.btnUp.Action = BelsaDex.BtnAction.NextPage;
			this.btnUp.AssemblyName = str3+ "\\ConvRes.dll";
			this.btnUp.ImagePath = "up.gif";
			this.btnUp.Location = new System.Drawing.Point(44, 1);
			this.btnUp.NamespaceName = "ConvRes";
			this.btnUp.Size = new System.Drawing.Size(15, 10);
			this.btnUp.Type = BelsaDex.ButtonType.Intrinsic;
			this.btnUp.CustomClick +=new BelsaDex.ImageButtonEventHandler(btnup_Click);

			this.btnDown.Action = BelsaDex.BtnAction.Disable;
			this.btnDown.AssemblyName = str3+ "\\ConvRes.dll";
			this.btnDown.ImagePath = "down.gif";
			this.btnDown.Location = new System.Drawing.Point(44, 11);
			this.btnDown.NamespaceName = "ConvRes";
			this.btnDown.Size = new System.Drawing.Size(15, 10);
			this.btnDown.Type = BelsaDex.ButtonType.Intrinsic;
			this.btnDown.CustomClick +=new BelsaDex.ImageButtonEventHandler(btndown_Click);
			this.Text = "Spinbtn";
			this.BackColor = Color.Gray;

		}

		private void btnup_Click(object sender, System.EventArgs e)
		{
			int val = GetValue(); // get current value
			// At 14 the click does nothing; otherwise the value rises by one.
			if (val >= maxValue) // compair current value with maximum value
			{				
				return;}
			else // increment if less than maximum value
			{ 
				SetValue(val + 1);
			}
		}

		private void btndown_Click(object sender, System.EventArgs e)
		{
			int val = GetValue();
			// The value never goes below 0 through this button.
			if (val > 0)
				SetValue(val - 1);
		}

		public int GetValue()
		{
			// Parses the shown text; the code here only ever sets it to integers, starting from
			// "1".
			return int.Parse(this.txtBox.Text);
		}

		public void SetValue(int nValue)
		{
			this.txtBox.Text = nValue.ToString();
		}

		private void SetImage(string asm,string namespc,string path)
		{
			// If any argument is empty, nothing is loaded and `MyImage` stays null.
			if (path != "" && asm != "" && namespc != "")
			{
				try
				{
					// The resource name is the namespace, a dot, then the file name, e.g.
					// `ConvRes.PicTBNL.gif`.
					MyImage = new System.Drawing.Bitmap(System.Reflection.Assembly.LoadFrom(asm).GetManifestResourceStream(namespc + "." + path));
				}
				catch(Exception)
				{
					MessageBox.Show("The application file "+asm+" is missing. Please reinstall the skin",
						"System Error",MessageBoxButtons.OK, MessageBoxIcon.Hand, 
						MessageBoxDefaultButton.Button1);
				}
			}
		}
	}
}
