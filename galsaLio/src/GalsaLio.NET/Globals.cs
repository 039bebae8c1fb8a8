/*
 * Shares en-US number and date formats for formatting independent of the machine's culture.
 */
using System.Globalization;

namespace VelteZa
{
	public class Globals
	{
		public Globals()
		{
			
		}
		static CultureInfo ci = new CultureInfo("en-US");
		public static NumberFormatInfo NFI = ci.NumberFormat;
		public static DateTimeFormatInfo DFI = ci.DateTimeFormat;
	}
}
