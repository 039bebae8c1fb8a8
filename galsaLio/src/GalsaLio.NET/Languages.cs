/*
 * Looks up localized strings in a resource assembly chosen by a language.xml file in a given
 * folder. The first cell of the first row of that file's "Language" table names both the assembly
 * file (<name>.dll) and its resource base name (<name>.<name>). An instance reads the name and
 * loads the assembly once in its constructor. The static pair repeats both steps on every call.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace VelteZa
{

	public class Languages
	{
		private Assembly m_asm;
        private string LocationLangDLL;
		private string m_namespc;
		private string m_tbl;
		private int m_status = -1;



		public int Status
		{
			get
			{
				return m_status;
			}
		}
		public Languages(string LocationLangDLL)
		{
            // The trailing backslash is stored in the field, so the instance GetLanguageName joins
            // file names directly, while the static overloads add the separator themselves.
            LocationLangDLL += "\\";
            this.LocationLangDLL        = LocationLangDLL;
			// Must run after the field is assigned, because GetLanguageName reads it to find
			// language.xml.
			m_namespc    = GetLanguageName();

			try
			{
                m_asm      = Assembly.LoadFrom(LocationLangDLL + m_namespc + ".dll");
			}
			catch (Exception ex)
			{
				MessageBox.Show("There was a problem at application startup. Please reinstall.","System Error",MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
				return;
			}
			
			m_tbl       = m_namespc;

		}

		public string GetLanguageName()
		{
			string table       = "Language";
			DataSet ds         = new DataSet();
			
			try
			{
                ds.ReadXml(LocationLangDLL + "language.xml");
				return ds.Tables[table].Rows[0].ItemArray[0].ToString();
			}
			catch(Exception ex)
			{
				MessageBox.Show("The application file language.xml is missing or is corrupt. Please reinstall the application","System Error",MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
				// After the error box the name falls back to "lngEnglish", so the constructor then
				// tries to load lngEnglish.dll from the same folder.
				return "lngEnglish";
			}
		}

		public string GetFromStringTable(string key)
		{
			ResourceManager     rm     = new ResourceManager(m_namespc + "." + m_tbl, m_asm);
			string str = rm.GetString(key);
			if (str!=null)
				return str;
			else
				return "!";
		}
		
		public static string GetFromStringTable(string LocationLangDLL, string key)
		{
			string an  = GetLanguageName(LocationLangDLL);
			string tbl = an;
            // With folder C:\App and name lngEnglish, this loads C:\App\lngEnglish.dll and uses
            // base name lngEnglish.lngEnglish, redoing the XML read and the load on each call.
            Assembly asm = Assembly.LoadFrom(LocationLangDLL + "\\" + an + ".dll");
			ResourceManager rm = new ResourceManager(an + "." + tbl, asm);
			string str = rm.GetString(key);
			if (str!=null)
				return str;
			else
				return "!";
		}
		public static string GetLanguageName(string LocationLangDLL)
		{
			string table       = "Language";
			DataSet ds         = new DataSet();
			
			try
			{
                ds.ReadXml(LocationLangDLL + "\\language.xml");
				return ds.Tables[table].Rows[0].ItemArray[0].ToString();
			}
			catch(Exception ex)
			{
				MessageBox.Show("The application file language.xml is missing or is corrupt. Please reinstall the application","System Error",MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
				return "lngEnglish";
			}
		}
	}
}
