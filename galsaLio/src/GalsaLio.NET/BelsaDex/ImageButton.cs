/*
 * Declares the click delegate and a WinForms control that paints an image, stretched over its
 * client area, and passes each click on through CustomClick. The image comes from an embedded
 * resource in an assembly loaded from a path. Each of the three name setters tries the load again,
 * but the load runs only once all three names are non-empty, so they may be set in any order.
 */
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

namespace BelsaDex
{
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    public enum BtnAction
    {
        NextPage,
        Disable,
        FixedWidthImageButton
    }

    public enum ButtonType
    {
        Intrinsic,
        TrasparentPNG
    }

    /// <summary>
    /// A button drawn with an image that AssemblyName, NamespaceName and ImagePath name in a
    /// resource dll (loaded as CalvaVan.ScrollLabel loads its image); a click raises CustomClick.
    /// </summary>
    public class ImageButton : Control
    {
        private string m_AssemblyName = "";
        private string m_NamespaceName = "";
        private string m_ImagePath = "";
        private Image m_Image;
        public BtnAction Action;
        public ButtonType Type;
        public event ImageButtonEventHandler CustomClick;

        /// <summary>
        /// The setter invalidates the control so it repaints with the new bitmap; SetImage also
        /// goes through this setter.
        /// </summary>
        public Image Image
        {
            get { return m_Image; }
            set { m_Image = value; Invalidate(); }
        }

        public string AssemblyName
        {
            get { return m_AssemblyName; }
            set { m_AssemblyName = value; SetImage(); }
        }

        public string NamespaceName
        {
            get { return m_NamespaceName; }
            set { m_NamespaceName = value; SetImage(); }
        }

        public string ImagePath
        {
            get { return m_ImagePath; }
            set { m_ImagePath = value; SetImage(); }
        }

        /// <summary>
        /// The resource name is NamespaceName + "." + ImagePath, so "Skin" and "ok.png" give
        /// "Skin.ok.png". Any exception while loading, including from a resource stream that cannot
        /// be found, only shows a message box and keeps the previous image.
        /// </summary>
        private void SetImage()
        {
            if (m_AssemblyName != "" && m_NamespaceName != "" && m_ImagePath != "")
            {
                try
                {
                    Image = new Bitmap(Assembly.LoadFrom(m_AssemblyName).GetManifestResourceStream(m_NamespaceName + "." + m_ImagePath));
                }
                catch (Exception) //Image load exception
                {
                    MessageBox.Show("The application file " + m_AssemblyName + " is missing. Please reinstall the skin", "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// The image is drawn before base.OnPaint, so Paint subscribers draw on top of it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_Image != null)
                e.Graphics.DrawImage(m_Image, ClientRectangle);
            base.OnPaint(e);
        }

        /// <summary>
        /// The standard Click fires first, inside base.OnClick, and then CustomClick gets the same
        /// arguments; the null check covers the case with no subscribers.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (CustomClick != null)
                CustomClick(this, e);
        }
    }
}
