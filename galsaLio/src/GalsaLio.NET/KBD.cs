using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelteZa
{
	/// <summary>
	/// The keypad of the desktop converter: its keys type into the measure field that had the focus (txtBoxRef)
	/// </summary>
	public class KBD : Control
	{
		public TextBox txtBoxRef;
		/// <summary>
		/// The order fixes the grid: i % 3 is the column and i / 3 the row, so the 12 keys fill 4
		/// rows of 3. For example "0" (index 9) sits at (0, 60).
		/// </summary>
		private string[] keys = {"7", "8", "9", "4", "5", "6", "1", "2", "3", "0", ".", "<"};

		public KBD()
		{
			for (int i = 0; i < keys.Length; i++)
			{
				Button key = new Button();
				key.Text = keys[i];
				key.Size = new Size(26, 20);
				key.FlatStyle = FlatStyle.Flat;
				key.Font = new Font("Tahoma", 7F);
				key.Location = new Point((i % 3) * 26, (i / 3) * 20);
				key.Click += new EventHandler(key_Click);
				Controls.Add(key);
			}
			this.BackColor = Color.Gray;
		}

		/// <summary>
		/// With no target field, keys do nothing. "&lt;" removes the last character and does
		/// nothing on empty text. Any change raises the field's TextChanged.
		/// </summary>
		private void key_Click(object sender, EventArgs e)
		{
			if (txtBoxRef == null)
				return;
			string key = ((Button)sender).Text;
			if (key != "<")
				txtBoxRef.Text += key;
			else if (txtBoxRef.Text.Length > 0)
				txtBoxRef.Text = txtBoxRef.Text.Substring(0, txtBoxRef.Text.Length - 1);
		}
	}
}
