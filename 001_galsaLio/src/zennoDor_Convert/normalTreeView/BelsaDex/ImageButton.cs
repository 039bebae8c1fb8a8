using System;



namespace BelsaDex
{
    /// <summary>
    /// <para>
    /// Delegate for defining the MouseImageButtonClick EventHandler.
    /// </para>
    /// </summary>
    public delegate void ImageButtonEventHandler(object sender, EventArgs e);
}
