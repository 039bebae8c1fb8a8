using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalvaVan;
using Xunit;

namespace ZENNODOR.Tests
{
	public class ScrollLabelTests
	{
		/// <summary>
		/// Calls the protected mouse handler directly with a left-button event at x.
		/// </summary>
		static void Mouse(Control control, string handler, int x)
		{
			typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0) });
		}

		/// <summary>
		/// Equal points act as a click. A leftward drag shows earlier text, and a rightward one
		/// shows later text.
		/// </summary>
		static void Drag(Control control, int from, int to)
		{
			Mouse(control, "OnMouseDown", from);
			Mouse(control, "OnMouseUp", to);
		}

		[Fact]
		public void ALongTextScrollsWithTheMouse()
		{
			using (Form form = new Form())
			{
				ScrollLabel scrollLabel = new ScrollLabel();
				scrollLabel.Size = new System.Drawing.Size(200, 24);
				scrollLabel.LabelWidth = 200;
				scrollLabel.LabelTextMaxLenght = 12;
				scrollLabel.LabelText = "1'234'567'890.123456789 km";
				form.Controls.Add(scrollLabel);
				form.Show();
				// the mouse lands on the label that fills the control
				Label label = scrollLabel.Controls.OfType<Label>().Single();

				// a click shows the last segment
				Drag(label, 100, 100);
				Assert.Equal("123456789 km", scrollLabel.LabelText);
				// The 26-character text shows 12 at a time, so the last segment starts at index
				// 14. Each drag moves 12: from 14 to 2, then it stops at 0.
				Drag(label, 150, 50);
				Assert.Equal("234'567'890.", scrollLabel.LabelText);
				Drag(label, 150, 50);
				Assert.Equal("1'234'567'89", scrollLabel.LabelText);
				Drag(label, 50, 150);
				// From 0, moving on 12 gives index 12.
				Assert.Equal("0.123456789 ", scrollLabel.LabelText);
				// past the end the last segment shows again
				Drag(label, 50, 150);
				Assert.Equal("123456789 km", scrollLabel.LabelText);
				// after a reset a click starts again from the last segment
				Drag(label, 150, 50);
				scrollLabel.SetScrollDefaultPosition();
				Drag(label, 100, 100);
				Assert.Equal("123456789 km", scrollLabel.LabelText);
			}
		}
	}
}
