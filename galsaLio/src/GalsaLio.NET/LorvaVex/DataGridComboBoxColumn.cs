using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorvaVex
{
	/// <summary>
	/// A DataGrid column whose cells are chosen from a list: while a cell is edited its ColumnComboBox
	/// stands over it, and the item chosen there becomes the cell's value; it goes when the edit ends
	/// or the grid gets a new table
	/// </summary>
	public class DataGridComboBoxColumn : DataGridTextBoxColumn
	{
		public ComboBox ColumnComboBox = new ComboBox();
		private CurrencyManager m_source;
		private int m_rowNum;
		private bool m_editing = false;

		public DataGridComboBoxColumn()
		{
			ColumnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			ColumnComboBox.Visible = false;
			ColumnComboBox.SelectedIndexChanged += new EventHandler(ColumnComboBox_SelectedIndexChanged);
		}

		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
			// Stays false while the combo is moved and SelectedItem is set, so the
			// SelectedIndexChanged this raises does not write back to the row. It is set true
			// last.
			m_editing = false;
			m_source = source;
			m_rowNum = rowNum;
			// The combo takes the text box's parent and bounds so it covers the cell, and the text
			// box is hidden.
			ColumnComboBox.Parent = TextBox.Parent;
			ColumnComboBox.Bounds = TextBox.Bounds;
			ColumnComboBox.SelectedItem = GetColumnValueAtRow(source, rowNum).ToString();
			TextBox.Visible = false;
			// The combo stays hidden while the cell is scrolled out of view.
			ColumnComboBox.Visible = cellIsVisible;
			ColumnComboBox.BringToFront();
			m_editing = true;
		}

		protected override void ConcedeFocus()
		{
			// Cleared before hiding, so later selection changes no longer write to the row.
			m_editing = false;
			ColumnComboBox.Visible = false;
			base.ConcedeFocus();
		}

		protected override void SetDataGridInColumn(DataGrid value)
		{
			base.SetDataGridInColumn(value);
			if (value != null)
				value.DataSourceChanged += new EventHandler(DataGrid_DataSourceChanged);
		}

		// the grid gets a new table: this column is no longer edited
		private void DataGrid_DataSourceChanged(object sender, EventArgs e)
		{
			ConcedeFocus();
		}

		private void ColumnComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Stores the item's text, so the cell holds a string such as the translated ToHostDB.
			if (m_editing && ColumnComboBox.SelectedItem != null)
				SetColumnValueAtRow(m_source, m_rowNum, ColumnComboBox.SelectedItem.ToString());
		}
	}
}
