// Stand-in for the OpenNETCF Smart Device Framework's OpenNETCF.Windows.Forms (ButtonEx, TextBoxEx):
// only the members the Pocket PC converter uses, on the desktop's Windows Forms.
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
	public enum TextBoxStyle
	{
		Default,
		Numeric
	}

	/// <summary>A text box whose Numeric style lets only digits be typed.</summary>
	public class TextBoxEx : TextBox
	{
		public TextBoxStyle Style = TextBoxStyle.Default;

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (Style == TextBoxStyle.Numeric && !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
				e.Handled = true;
			base.OnKeyPress(e);
		}
	}

	/// <summary>An image button: shows ActiveBackgroundImage while it is pressed.</summary>
	public class ButtonEx : Button
	{
		public Image ActiveBackgroundImage;
		Image inactiveImage;

		public BorderStyle BorderStyle
		{
			get { return FlatStyle == FlatStyle.Flat ? BorderStyle.None : BorderStyle.FixedSingle; }
			set { FlatStyle = value == BorderStyle.None ? FlatStyle.Flat : FlatStyle.Standard; }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			inactiveImage = BackgroundImage;
			if (ActiveBackgroundImage != null)
				BackgroundImage = ActiveBackgroundImage;
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			BackgroundImage = inactiveImage;
			base.OnMouseUp(e);
		}
	}
}
