/*
 * A gray WinForms row control that combines an editable text box, a picture loaded from a resource
 * assembly and a scrolling label showing a code. The code and the text box value both have commas
 * turned into dots on read and write, and a typed comma is converted at once. The constructor
 * finds the install folder through the registry to load the picture. Init must run first, because
 * setting the code and hooking TextChanged need the label and text box it creates. Pressing on the
 * label widens the control to show the full code, and releasing shrinks it back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using scrollNew;

namespace VelteZa
{
    public class Detail : Control
    {
        #region private members
        Bitmap MyImage;
        private int m_iNr = 0;
        private string m_sCode = string.Empty;
        private string m_sName = string.Empty;
        private int m_topicNr = 0;
        private bool leftAllign = false;
        #endregion
        private PictureBox PicTB = new PictureBox();
        #region Public Properties
        public TextBox txtBox;
        /// <summary>
        /// Read and write both swap commas for dots, so "1,5" is stored and shown on the label as
        /// "1.5"; setting it needs lab1, which Init creates.
        /// </summary>
        public string sCode
        {
            get
            {
                return this.m_sCode.Replace(",", ".");
            }
            set
            {
                this.m_sCode = value.Replace(",", ".");
                lab1.FullText = this.m_sCode;
            }
        }

        ScrollLabel lab1;

        public int iNr
        {
            get
            {
                return this.m_iNr;
            }
            set
            {
                this.m_iNr = value;
            }
        }

        public string sName
        {
            get
            {
                return this.m_sName;
            }
            set
            {
                this.m_sName = value;
            }
        }

        public string sTxtValue
        {
            get
            {
                return this.txtBox.Text.Replace(",", ".");
            }
            set
            {
                this.txtBox.Text = value.Replace(",", ".");
            }
        }
        public int topicNr
        {
            get
            {
                return m_topicNr;
            }
            set
            {
                m_topicNr = value;
            }
        }
        #endregion
        #region Public Methodes
        #region Constructors
        public Detail(string sInitCode)
        {
            Init();
            // The key must exist: OpenSubKey returns null otherwise and the next line throws.
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio");
            string convexe = rk.GetValue("Path", 1).ToString();
            rk.Close();
            // Removing the executable name leaves its folder, where ConvRes.dll is expected; the
            // match is case-sensitive.
            string path = convexe.Replace("\\galsaLio.exe", "");
            SetImage(path + "\\ConvRes.dll", "ConvRes", "PicTB.gif");
            this.PicTB = new PictureBox();
            this.PicTB.Location = new Point(0, 0);
            this.PicTB.Width = 150;
            this.PicTB.Height = 23;
            this.Controls.Add(this.PicTB);
            this.PicTB.Image = this.MyImage;
            this.Width = 500;
            
            this.sCode = sInitCode;
            this.txtBox.TextChanged += new EventHandler(textBox1_TextChanged);
        }
        #endregion
        #region protected methodes
        protected void Init()
        {
            this.txtBox = new TextBox();
            this.lab1 = new ScrollLabel("", 112, 6);

            this.Controls.Add(this.txtBox);
            this.Controls.Add(this.lab1);

            this.txtBox.Location = new Point(4, 2);
            this.txtBox.Size = new Size(140, 18);
            lab1.Location = new Point(150, 6);
            lab1.Size = new Size(300, 14);

            this.BackColor = Color.Gray;
            this.txtBox.Multiline = true;
            this.txtBox.TextAlign = HorizontalAlignment.Center;
            this.txtBox.BackColor = Color.Black;
            this.txtBox.ForeColor = Color.White;
            this.txtBox.BorderStyle = BorderStyle.None;
            InitializeEvents();
        }

        private void InitializeEvents()
        {
            lab1.labRef.MouseDown += new MouseEventHandler(this.ScrollLabel_MouseDown);
            lab1.labRef.MouseUp += new MouseEventHandler(this.ScrollLabel_MouseUp);
        }

        #endregion
        public void SetTxtFieldBackColor(Color clr)
        {
            this.txtBox.BackColor = clr;
        }
       /// <summary>
       /// Reassigning through sTxtValue replaces typed commas, and setting Text moves the caret, so
       /// the caret is saved and restored: typing "3,2" becomes "3.2" with the caret kept at
       /// position 3.
       /// </summary>
       private void textBox1_TextChanged(object sender, EventArgs e)
        {
            int caret = this.txtBox.SelectionStart;
            sTxtValue = this.txtBox.Text;
            this.txtBox.SelectionStart = caret;
        }
        #endregion
       #region Images utility methodes
       
       /// <summary>
       /// Does nothing if any argument is empty; otherwise loads the resource named namespc.path,
       /// here "ConvRes.PicTB.gif". On any failure it shows a message and MyImage keeps its value,
       /// null in the constructor's case, so the picture box stays blank.
       /// </summary>
       private void SetImage(string asm, string namespc, string path)
       {
           if (path != "" && asm != "" && namespc != "")
           {
               try
               {
                   MyImage = new Bitmap(Assembly.LoadFrom(asm).GetManifestResourceStream(namespc + "." + path));
               }
               catch (Exception)
               {
                   System.Windows.Forms.MessageBox.Show("The application file " + asm + " is missing. Please reinstall the skin", "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
               }
           }
       }
       #endregion
        public void ScrollLabel_MouseDown(object sender, MouseEventArgs e)
        {           
            if (lab1.CheckRegion(e))
            {
                // Width grows by 7 per character past a base of 112: a 20-character code gives
                // 252.
                this.Width = 112 + (lab1.FullText.Length * 7);
                this.BringToFront();
            }
        }
        public void ScrollLabel_MouseUp(object sender, MouseEventArgs e)
        {
            // Release always collapses the control to 154, which also replaces the initial width
            // of 500.
            this.Width = 154;
        }
    }
}
