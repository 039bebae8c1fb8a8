/*
 * Hosts several separately installed tools as MDI child windows inside one container form with a
 * toolbar. Each toolbar button is tied by its position to a subkey under HKLM\SOFTWARE\IFDAPPS.
 * That subkey's "Path" value names an assembly file, and the click handler loads it, creates a
 * form of a fixed type name and parents it to this window. On load the galsaLio tool opens by
 * itself, after OpenNETCF.Desktop.Communication.dll is copied from its folder into the container's
 * folder. Exceptions from these steps, and from any window message, are shown in message boxes and
 * do not end the process.
 */
using System;
using System.Drawing;

using System.Windows.Forms;
using System.Data;


namespace TelriLix
{
	/// <summary>
	/// Summary description for FrmContainer.
	/// </summary>
	public class FrmContainer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds the 32x32 toolbar icons, filled from the form's resources; each button's
		/// ImageIndex 0 to 4 picks its icon by position in this list.
		/// </summary>
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton toolBarButCalc;
		private System.Windows.Forms.ToolBarButton toolBarButConvert;
		private System.Windows.Forms.ToolBarButton toolBarButFormula;
		private System.Windows.Forms.ToolBarButton toolBarButGeometry;
		private System.Windows.Forms.ToolBarButton toolBarButGraph;
		private System.Windows.Forms.ToolBarButton Separator1;
		private System.Windows.Forms.ToolBarButton Separator2;
		private System.Windows.Forms.ToolBarButton Separator3;
		private System.Windows.Forms.ToolBarButton Separator4;
		private System.ComponentModel.IContainer components;

        private string LocationExe = "";
		public FrmContainer()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmContainer));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.toolBarButCalc = new System.Windows.Forms.ToolBarButton();
			this.Separator1 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButConvert = new System.Windows.Forms.ToolBarButton();
			this.Separator2 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButFormula = new System.Windows.Forms.ToolBarButton();
			this.Separator3 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButGeometry = new System.Windows.Forms.ToolBarButton();
			this.Separator4 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButGraph = new System.Windows.Forms.ToolBarButton();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.toolBarButCalc,
																						this.Separator1,
																						this.toolBarButConvert,
																						this.Separator2,
																						this.toolBarButFormula,
																						this.Separator3,
																						this.toolBarButGeometry,
																						this.Separator4,
																						this.toolBarButGraph});
			this.toolBar1.ButtonSize = new System.Drawing.Size(32, 32);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.imageList1;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(608, 44);
			this.toolBar1.TabIndex = 3;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// toolBarButCalc
			// 
			this.toolBarButCalc.ImageIndex = 0;
			this.toolBarButCalc.ToolTipText = "zennoDorCalc";
			// 
			// Separator1
			// 
			this.Separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButConvert
			// 
			this.toolBarButConvert.ImageIndex = 1;
			this.toolBarButConvert.ToolTipText = "galsaLio";
			// 
			// Separator2
			// 
			this.Separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButFormula
			// 
			this.toolBarButFormula.ImageIndex = 2;
			this.toolBarButFormula.ToolTipText = "zennoDorFormula";
			// 
			// Separator3
			// 
			this.Separator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButGeometry
			// 
			this.toolBarButGeometry.ImageIndex = 3;
			this.toolBarButGeometry.ToolTipText = "zennoDorGeometry";
			// 
			// Separator4
			// 
			this.Separator4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButGraph
			// 
			this.toolBarButGraph.ImageIndex = 4;
			this.toolBarButGraph.ToolTipText = "zennoDorGraph";
			// 
			// FrmContainer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Gray;
			this.ClientSize = new System.Drawing.Size(608, 409);
			this.Controls.Add(this.toolBar1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Name = "FrmContainer";
			this.Text = "zennoDor Bundle";
            this.Load += new System.EventHandler(this.FrmContainer_Load);
			this.ResumeLayout(false);

		}

        #endregion
        #region Menu
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
           // Runs the message loop with the container as main form, and the process ends when it
           // closes; Windows Forms needs the STAThread attribute on this entry point.
           Application.Run(new FrmContainer());
           
		}
        #endregion
        private void button1_Click(object sender, System.EventArgs e)
        {
            Form childForm = new Form();
            childForm.MdiParent = this;
            childForm.Text ="Window#";
            childForm.Show();
        }

        /// <summary>
        /// Every case follows one pattern: check the IFDAPPS key, then the tool's subkey, read
        /// Path, load the assembly with LoadFile and create the form by its full type name. If
        /// IFDAPPS itself is absent nothing is shown; if only the tool's subkey is absent a
        /// not-installed message appears. Each click creates a new form instance.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            try
            {
                Microsoft.Win32.RegistryKey  rkey = Microsoft.Win32.Registry.LocalMachine;
                // The index counts separators too, so the five tools sit at 0, 2, 4, 6 and 8 and
                // odd indices match no case; reordering Buttons.AddRange changes which tool a
                // button opens.
                switch(toolBar1.Buttons.IndexOf(e.Button))
                {
                    case 0: //zennoDorCalc
                    {

                        if (rkey.OpenSubKey(@"SOFTWARE\IFDAPPS") != null)
                        {
                            if (rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\ZENNODORCalc") != null)
                            {

                                string key = rkey.ToString();
                                // GetValue returns the default 1 when Path is missing; its text
                                // "1" is not an absolute file path, so LoadFile throws and the
                                // catch below shows the message.
                                string keyValue = rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\ZENNODORCalc").GetValue("Path", 1).ToString();

								System.Reflection.Assembly ass   = System.Reflection.Assembly.LoadFile(keyValue);
								// CreateInstance returns null when the type name is not found, so
								// setting MdiParent then throws NullReferenceException, which the
								// outer catch reports.
								Form frm = (System.Windows.Forms.Form)ass.CreateInstance("ZENNODORCalcWin.CalcMain");
                                frm.MdiParent = this;
                                frm.Show();
                            }
                            else
                                MessageBox.Show("This program is not installed.");
                        }
                        break;
                    }
 
                    case 2: //galsaLio
                    {
                        if (rkey.OpenSubKey(@"SOFTWARE\IFDAPPS") != null)
                        {
                            if (rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio") != null)
                            {
                                //copy file DDL from galsaLioer
                                string key      = rkey.ToString();

                                string keyValue = rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio").GetValue("Path", 1).ToString();

                                string strPathSelf     = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath).Replace("file:\\","");
                                
                                // Here the DLL is copied only when absent, while the load handler
                                // always overwrites it. The source folder comes from removing
                                // \galsaLio.exe from Path, e.g. C:\Apps\galsaLio\galsaLio.exe
                                // becomes C:\Apps\galsaLio. The replace is case-sensitive, so a
                                // differently cased file name stays in the path and File.Copy
                                // throws into the catch.
                                if(!System.IO.File.Exists(strPathSelf + "\\OpenNETCF.Desktop.Communication.dll"))
                                    System.IO.File.Copy(keyValue.Replace(@"\galsaLio.exe", "") + "\\OpenNETCF.Desktop.Communication.dll",
                                        strPathSelf + "\\OpenNETCF.Desktop.Communication.dll", true);

                                System.Reflection.Assembly ass   = System.Reflection.Assembly.LoadFile(keyValue);
                                Form frm = (System.Windows.Forms.Form)ass.CreateInstance("VelteZa.CalcMeasures");
                                frm.MdiParent = this;
                                frm.Show();
                            }
                            else
                                MessageBox.Show("This program is not installed.");
                        }
                        break;
                    }
 

                    case 4: //zennoDorFormula
                    {

                        if (rkey.OpenSubKey(@"SOFTWARE\IFDAPPS") != null)
                        {
                            if (rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\ZENNODORFormula") != null)
                            {

                                string key = rkey.ToString();
                                string keyValue = rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\ZENNODORFormula").GetValue("Path", 1).ToString();

                                System.Reflection.Assembly ass   = System.Reflection.Assembly.LoadFile(keyValue);
                                Form frm = (Form)ass.CreateInstance("ZENNODORFormulaWin.CalcFormula");
                                frm.MdiParent = this;
                                frm.Show();
                            }
                            else
                                MessageBox.Show("This program is not installed.");
                        }
                        break;
                    }
 
                    case 6: //zennoDorGeometry
                    {
                        if (rkey.OpenSubKey(@"SOFTWARE\IFDAPPS") != null)
                        {
                            if (rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\ZENNODORGeometry") != null)
                            {
                                string key      = rkey.ToString();

                                string keyValue = rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\ZENNODORGeometry").GetValue("Path", 1).ToString();

                                System.Reflection.Assembly ass   = System.Reflection.Assembly.LoadFile(keyValue);
                                Form frm = (System.Windows.Forms.Form)ass.CreateInstance("ZENNODORGeometryWin.Geometry");
                                frm.MdiParent = this;
                                frm.Show();
                            }
                            else
                                MessageBox.Show("This program is not installed.");
                        }
                        break;
                    }
 
 
                    case 8: //zennoDorGraph
                    {
                        if (rkey.OpenSubKey(@"SOFTWARE\IFDAPPS") != null)
                        {
                            if (rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\ZENNODORGraph") != null)
                            {
                                string key      = rkey.ToString();

                                string keyValue = rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\ZENNODORGraph").GetValue("Path", 1).ToString();

                                System.Reflection.Assembly ass   = System.Reflection.Assembly.LoadFile(keyValue);
                                Form frm = (Form)ass.CreateInstance("ZENNODORGraphWin.ZENNODORGraph");
                                frm.MdiParent = this;
                                frm.Show();
                            }
                            else
                                MessageBox.Show("This program is not installed.");
                        }
                        break;
                    }
                }
            }
            catch(System.Exception ex)
            {
                // A failure anywhere in a case, from registry access to the form's constructor or
                // Show, ends here as a plain message box and the toolbar stays usable.
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Runs when the form first loads and opens galsaLio without a click, following the same
        /// steps as case 2 of the toolbar handler; if either registry key is missing nothing
        /// happens and no message is shown.
        /// </summary>
        private void FrmContainer_Load(object sender, System.EventArgs e)
        {
            try
            {
                Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine;
                if (rkey.OpenSubKey(@"SOFTWARE\IFDAPPS") != null)
                {
                    if (rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio") != null)
                    {
                        //copy file DDL from galsaLioer
                        string key = rkey.ToString();

                        string keyValue = rkey.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio").GetValue("Path", 1).ToString();

                        string strPathSelf = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath).Replace("file:\\", "");

                        // Copies with overwrite on every start; if the copy throws, the galsaLio
                        // form is not opened and the exception message is shown below.
                        System.IO.File.Copy(keyValue.Replace(@"\galsaLio.exe", "") + "\\OpenNETCF.Desktop.Communication.dll",
                            strPathSelf + "\\OpenNETCF.Desktop.Communication.dll", true);

                        System.Reflection.Assembly ass = System.Reflection.Assembly.LoadFile(keyValue);
                        Form frm = (Form)ass.CreateInstance("VelteZa.CalcMeasures");
                        frm.MdiParent = this;
                        frm.Show();
                    }

                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //#######################################
        //    Method removing exceptions before     the App is terminated 
        //    
        //#################
        protected override void WndProc(ref Message m)
        {

            // Wraps all message dispatch for this form, so an exception escaping a handler run
            // from a window message is shown here and processing continues with the next message;
            // the second box only marks where it was caught.
            try
            {

                base.WndProc(ref m);
            }
            catch(Exception ex)
            {

                MessageBox.Show(ex.Message, "System Error");
                MessageBox.Show("WndProc");
            }
        }
    }
}
