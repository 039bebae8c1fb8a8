/*
 * Holds user-facing message texts as static strings shared across the program. Each one starts as
 * null and must be assigned elsewhere before it is shown.
 */
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;

namespace evvoRix
{
	public class Messages
	{
		public static string msgNumber;
		public static string msgExist;
		public static string msgFill;
		public static string msgInfo;
		public static string msgFactor ;
		public static string msgSelected ;
		public static string msgNotSelected ;
		public static string msgItems;
		public static string msgDefaultCategories ;
		public static string msgSave ;
		public static string msgMeasures ;
		public static string msgExistsMeasure ;
		public static string msgCustomItems;
	}
}
