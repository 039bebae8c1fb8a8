using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace CustomListView
{
	/// <summary>
	/// A list view filled from a query: a row a record, its first column the text, the others sub items;
	/// with check boxes, a row is checked where its last column is 1
	/// </summary>
	public class CustomListView : ListView
	{
		/// <summary>
		/// colHead and colWidth are paired by index, so colWidth needs at least as many entries as
		/// colHead. Columns and items are cleared first, so each call replaces the whole list.
		/// </summary>
		public void Fill(string sConnString, string sSelect, ArrayList colHead, ArrayList colWidth)
		{
			this.View = View.Details;
			this.Columns.Clear();
			this.Items.Clear();
			for (int i = 0; i < colHead.Count; i++)
				this.Columns.Add((string)colHead[i], (int)colWidth[i], HorizontalAlignment.Left);

			DataTable table = new DataTable();
			new OleDbDataAdapter(sSelect, new OleDbConnection(sConnString)).Fill(table);
			foreach (DataRow row in table.Rows)
			{
				ListViewItem item = new ListViewItem(row[0].ToString());
				for (int i = 1; i < table.Columns.Count; i++)
					item.SubItems.Add(row[i].ToString());
				// The last column is shown as a sub item and is also read as the check flag. With
				// a single column, the text column itself is the flag.
				item.Checked = row[table.Columns.Count - 1].ToString() == "1";
				this.Items.Add(item);
			}
		}
	}
}
