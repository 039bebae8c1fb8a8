using System;
using System.Drawing;

namespace LorvaVex
{
    /// <summary>
    /// Delegate returning the color of the cell in the given row and column.
    /// </summary>
    public delegate Color delegateGetColorRowCol(int row, int col);
}//namespace lorvaVex
