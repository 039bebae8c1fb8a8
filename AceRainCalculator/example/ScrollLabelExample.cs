using System;
using System.Drawing;
using System.Windows.Forms;
using CalvaVan;

namespace ScrollLabelExample
{
	/// <summary>
	/// Shows a ScrollLabel with a text longer than it can show:
	/// press the mouse on it and release it further left to scroll to the text's start, further right to scroll back.
	/// </summary>
	public class ScrollLabelExample
	{
		public static ScrollLabel CreateLabel()
		{
			ScrollLabel label = new ScrollLabel();
			label.Location = new Point(10, 10);
			label.Size = new Size(200, 24);
			label.LabelWidth = 200;
			label.LabelHeight = 18;
			label.ScrollY = 19;
			// The first mouse release shows the last 12 characters of this 33-character text. Each
			// drag then moves the shown window by 12 characters.
			label.LabelTextMaxLenght = 12;
			label.LabelText = "1'234'567'890.123456789 Kilometer";
			return label;
		}

		[STAThread]
		public static void Main()
		{
			Form form = new Form();
			form.Text = "ScrollLabel";
			form.Controls.Add(CreateLabel());
			Application.Run(form);
		}
	}
}
