/*
 * A fixed-size About dialog showing the product name; its OK button closes it with DialogResult.OK
 * and also answers Enter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelteZa
{
	/// <summary>
	/// Help > About of the desktop converter
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labProduct;
		private System.Windows.Forms.Button butOK;

		public About()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labProduct = new System.Windows.Forms.Label();
			this.butOK = new System.Windows.Forms.Button();
			// labProduct
			this.labProduct.Location = new System.Drawing.Point(8, 8);
			this.labProduct.Size = new System.Drawing.Size(224, 48);
			this.labProduct.Text = "zennoDor Convert (GalsaLio.NET)\r\nZENNODOR unit-conversion suite";
			// butOK
			this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.butOK.Location = new System.Drawing.Point(80, 64);
			this.butOK.Text = "OK";
			// About
			this.AcceptButton = this.butOK;
			this.ClientSize = new System.Drawing.Size(240, 96);
			this.Controls.Add(this.labProduct);
			this.Controls.Add(this.butOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.Text = "About zennoDor Convert";
		}
	}
}
