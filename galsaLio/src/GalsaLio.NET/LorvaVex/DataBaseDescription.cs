using System;

namespace LorvaVex
{
	/// <summary>
	/// Describes a database the desktop and the Pocket PC share: its tables, their Pocket_ twins on the
	/// host (the device's rows while they are compared), the XML files that carry the rows, and the
	/// device folder where PocketUpdater writes them (PocketUpdater.Globals.XMLFile)
	/// </summary>
	public class DataBaseDescription
	{
		private string m_sDBName;
		public string XMLFilePocketDB = "XMLFilePocketDB.xml";
		public string XMLFileHostDB = "XMLFileHostDB.xml";
		public string PocketDest = "\\Program Files\\ZENNODOR";

		public DataBaseDescription(string DBName)
		{
			m_sDBName = DBName;
		}

		/// <summary>
		/// The order matters: index 0 is details and 1 is topics, and SyncForm pairs tbls[i] with
		/// emptyTbl[i]. "measures" gives "measures_details" and "measures_topics".
		/// </summary>
		public string[] dbTableNames()
		{
			return new string[] {m_sDBName + "_details", m_sDBName + "_topics"};
		}

		public string[] dbEmptyTableNames()
		{
			return new string[] {"Pocket_" + m_sDBName + "_details", "Pocket_" + m_sDBName + "_topics"};
		}

		/// <summary>
		/// Any name not ending in "_details" gets "itopic_id". The Pocket_ twins map the same way,
		/// e.g. "Pocket_measures_details" gives "cmeasure_code".
		/// </summary>
		public string PrimaryKey(string table)
		{
			return table.EndsWith("_details") ? "cmeasure_code" : "itopic_id";
		}
	}
}
