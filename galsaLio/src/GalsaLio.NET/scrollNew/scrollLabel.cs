/*
 * A gray 300×17 control covered by one white label at its top-left corner, which displays the
 * text. Setting `FullText` keeps the stored text and the label text the same. `CheckRegion` tests
 * whether a mouse event's coordinates fall inside the label's bounds.
 */
using System.Drawing;
using System.Windows.Forms;

namespace scrollNew
{
	/// <summary>
	/// Summary description for ScrollLabel.
	/// </summary>
	public class ScrollLabel : System.Windows.Forms.Control
	{
		private System.Drawing.Point pointDown;
		private System.Drawing.Point pointUp;
		public System.Windows.Forms.Label labRef;
			
		private string fullText;

		public ScrollLabel(string FullText, int x, int y)
		{
			Location = new System.Drawing.Point(x, y);
			BackColor = Color.Gray;

			labRef = new Label();
			// Runs after `labRef` is created, because the setter writes to the label.
			this.FullText = FullText;
			labRef.Location = new System.Drawing.Point(0, 0);
			labRef.Width = 300;
			labRef.Height = 17;
			labRef.ForeColor = Color.White;

			this.Size = new System.Drawing.Size(300, 17);
			Controls.Add(labRef);
			labRef.BringToFront();

		}
		
		public string FullText {
			set { 
				fullText = value;
				labRef.Text = value; 
			}
			get { return fullText;}
		}

		public bool CheckRegion(System.Windows.Forms.MouseEventArgs e)
		{
			// Both sides are shifted by the label's offset, so with the label at (0,0) this means
			// 0 ≤ X ≤ 300 and 0 ≤ Y ≤ 17. For example, (150,10) is inside and (301,5) is not.
			if (labRef.Location.X <=  e.X+labRef.Location.X)
				if ((labRef.Location.X + labRef.Width) >= (e.X+labRef.Location.X))
					if	(labRef.Location.Y <= (e.Y+labRef.Location.Y))
						if ((labRef.Location.Y + labRef.Height) >= (e.Y+labRef.Location.Y))
						{
							return true;
						}
			return false;
			
		}
	}
}
