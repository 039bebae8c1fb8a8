/*
 * Maps a database key ("formula", "calc" or "measures") to its table names, connection string,
 * file path and backup path, and fixes the paths of the shared XML export and schema. Any other
 * key yields an empty array or an empty string.
 */
using System;
using System.Windows.Forms;

namespace PocketUpdater
{
	public class Globals
	{
		public Globals()
		{
		}

		/// <summary>
		/// Written by the dataset export, read back before overwriting, and deleted after a
		/// successful sync.
		/// </summary>
		public static string XMLFile = @"\Program Files\ZENNODOR\XMLFilePocketDB.xml";

		public static string XMLFileSchema = @"\Program Files\ZENNODOR\XMLFileSchema.xsd";
		
		/// <summary>
		/// An unknown key returns an empty array, so callers' table loops run zero times.
		/// </summary>
		public static string[] dbTableNames(string db)
		{
			string[] strTableNames = new String[0];

			switch (db)
			{
				case "formula": strTableNames = new String[2];
					strTableNames[0] = "formula";
					strTableNames[1] = "formula_values";

					break;
				case "calc": strTableNames = new String[2];
					break;
				case "measures": strTableNames = new String[2];
					strTableNames[0] = "measures_details";
					strTableNames[1] = "measures_topics";
					break;
			}
	
			return strTableNames;
		}

		
		/// <summary>
		/// Callers pass the result straight to SqlCeConnection, including the empty string for an
		/// unknown key.
		/// </summary>
		public static string strConn(string db)
		{
			string strConn = string.Empty;

			switch (db)
			{
				case "formula": strConn = @"Data Source= \Program Files\ZENNODOR\ZENNODORFormula\formula.sdf";
					break;
				case "calc": strConn = @"Data Source= \Program Files\ZENNODOR\ZENNODORCalc\calc.sdf";
					break;
				case "measures": strConn = @"Data Source= \Program Files\ZENNODOR\GalsaLio\measures.sdf";
					break;
			}

			return strConn;
		}
		
		public static string DbFileName(string db)
		{
			string strDbFile = string.Empty;

			switch (db)
			{
				case "formula": strDbFile = @"Program Files\ZENNODOR\ZENNODORFormula\formula.sdf";
					break;
				case "calc": strDbFile = @"Program Files\ZENNODOR\ZENNODORCalc\calc.sdf";
					break;
				case "measures": strDbFile = @"\Program Files\ZENNODOR\GalsaLio\measures.sdf";
					break;
			}
	
			return strDbFile;
		}
		
		/// <summary>
		/// The live file is copied here before tables are cleared, and copied back over it if the
		/// overwrite fails.
		/// </summary>
		public static string strDbFileBACKUP(string db)
		{
			string strDbFile = string.Empty;

			switch (db)
			{
				case "formula": strDbFile = @"Program Files\ZENNODOR\ZENNODORFormula\formulaBACKUP.sdf";
					break;
				case "calc": strDbFile = @"Program Files\ZENNODOR\ZENNODORCalc\calcBACKUP.sdf";
					break;
				case "measures": strDbFile = @"\Program Files\ZENNODOR\GalsaLio\measuresBACKUP.sdf";
					break;
			}

			return strDbFile;
		}
	}
}
