/*
 * A DataGrid text column that asks a delegate for each cell's background color at paint time,
 * passing the row being painted and the column index fixed at construction.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace LorvaVex
{
    public class DataGridColoredTextBoxColumn : DataGridTextBoxColumn
    {
        private delegateGetColorRowCol _getColorRowCol;
        private int _column;

        public DataGridColoredTextBoxColumn(delegateGetColorRowCol getcolorRowCol, int column) : base()
        {
            _getColorRowCol = getcolorRowCol;
            _column = column;
        }

     
       protected override void Paint(Graphics g,
           Rectangle bounds,
           System.Windows.Forms.CurrencyManager source,
            int rowNum, Brush backBrush,
            Brush foreBrush, bool alignToRight)
        {
            Brush colorBrush = null;
            try
            {
             
                // If the delegate throws, the exception is raised before either assignment, so the
                // original brushes are used.
                backBrush = colorBrush = new SolidBrush(_getColorRowCol(rowNum, _column));
                foreBrush = Brushes.Black;
                
            }
            catch (Exception ex)
            {
                // don't worry about it
            } 
            finally {
                // Painting sits in finally so the cell is drawn whether or not the color lookup
                // failed; the brush created here is disposed only after base.Paint has used it.
                base.Paint(g, bounds, source, rowNum, backBrush,   foreBrush, alignToRight);
                if (colorBrush != null)
                    colorBrush.Dispose();
            }//finally


        }//Paint
    }
}
