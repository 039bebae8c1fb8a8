/*
 * A PictureBox used as a button, whose image is loaded from an embedded resource in the assembly
 * "myasm". While the mouse is held down it shows a "_pressed" variant. The constructor attaches
 * the mouse handlers and then replaces the default error texts with localized strings. The folder
 * holding those strings is derived from an install path read from the registry.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Resources;
using BelsaDex;


namespace VelteZa
{
	public class TopicButton : System.Windows.Forms.PictureBox
	{
		private string m_ImagePath;
        private int m_iNum;

		public string ImagePath
		{
			get{return m_ImagePath;}
			set{
				m_ImagePath = value;
				SetImage(value);
			}
		}

        public int iNum
        {
            get { return m_iNum; }
            set
            {
                m_iNum = value;
            }
        }//iNum

		/// <summary>
		/// These are default texts; ChangeLanguage overwrites them in the constructor, and SetImage
		/// uses them in its error box.
		/// </summary>
		private string mBoxText1_1 = "The application file " ;
		private string mBoxText1_2 = " is missing. Please reinstall the application";
		private string mBSysErr = "System Error";

		public TopicButton()
		{
			InitializeComponents();
			ChangeLanguage();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose( disposing );
		}

		private void InitializeComponents()
		{
			MouseDown += new MouseEventHandler(ImageButton_MouseDown);
			MouseUp += new MouseEventHandler(ImageButton_MouseUp);
		}

		private void SetImage(string Value)
		{
			if(Value != "")
			{
				// Load button images from the embedded resources
                try
                { 
				    // Value is used as a name inside "myasm", for example "topic.png" gives
				    // "myasm.topic.png". A failed load keeps the current image.
				    Image = new Bitmap(Assembly.Load("myasm").GetManifestResourceStream("myasm." + Value));
                }
                catch (Exception err)
                {
                    MessageBox.Show(mBoxText1_1 + "" + Value + mBoxText1_2,
								mBSysErr,
								MessageBoxButtons.OK,
								MessageBoxIcon.Error,
								MessageBoxDefaultButton.Button1);
                }
			}
		}

		private void ImageButton_MouseDown(object sender, MouseEventArgs e)
		{
			// "_pressed" is inserted before the last four characters, read as the extension, so
			// "topic.png" becomes "topic_pressed.png". ImagePath must have at least four
			// characters.
			SetImage(ImagePath.Substring(0, ImagePath.Length - 4) + "_pressed" + ImagePath.Substring(ImagePath.Length-4, 4));
		}

		private void ImageButton_MouseUp(object sender, MouseEventArgs e)
		{
			// On release the image is reloaded from the unmodified ImagePath.
			SetImage(ImagePath);
		}

		//****************************************************************
		// Sub Name : ChangeLanguage()
		// Purpose : Loading the localized message texts from the language schema
		//           in the Languages dir of the installation.
		//****************************************************************
		private void ChangeLanguage()
		{
			// The Path value of this subkey, which defaults to 1 when absent, has
			// "galsaLio\galsaLio.exe" removed to leave the install folder, and "\Languages" is
			// added to it. The subkey must exist, otherwise the constructor fails. The string keys
			// are prefixed with "custTreeV-".
			RegistryKey rk = Registry.LocalMachine;
			string value = rk.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio").GetValue("Path", 1).ToString();
			string part1 = value.Replace("galsaLio\\galsaLio.exe", "");
			string Path = part1 + "\\Languages";

			string SchemaName = "custTreeV-";

			mBoxText1_1 = Languages.GetFromStringTable(Path, SchemaName + "mBoxText1_1");
			mBoxText1_2 = Languages.GetFromStringTable(Path, SchemaName + "mBoxText1_2");
			mBSysErr = Languages.GetFromStringTable(Path, SchemaName + "mBSysErr");
		} // ChangeLanguage
	}
}
