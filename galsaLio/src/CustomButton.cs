/*
 * A button that carries a keypad code, kept as the enum value, its number and that number as text,
 * all set once by the constructor.
 */
using OpenNETCF.Windows.Forms;
using System.Windows.Forms;

namespace galsaLio
{
	/// <summary>
	/// Summary description for CustomButton.
	/// </summary>
	public class CustomButton : ButtonEx
	{
		#region KBD CODES
		/// <summary>
		/// ZERO to F take the values 0 to 15; DOT is set to 17, so BACK, CLEAR and CALC are 18, 19
		/// and 20, and 16 is not used.
		/// </summary>
		public enum KBDCode
		{   ZERO,
			ONE,
			TWO,
			THREE,
			FOUR,
			FIVE,
			SIX,
			SEVEN,
			EIGHT,
			NINE,
			A,
			B,
			C,
			D,
			E,
			F,
			DOT=17,
			BACK,
			CLEAR,
			CALC
		}		
		#endregion
		public KBDCode KeyCode;
		public string strCode;
		public int intCode;
		public CustomButton(KBDCode code)
		{						
			KeyCode=code;			
			intCode=(int)KeyCode;
			// For example, DOT gives intCode 17 and strCode "17".
			strCode=intCode.ToString();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
