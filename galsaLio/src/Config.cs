/*
 * Static settings and helpers for localized text and help pages. Each language is a library named
 * Lang<language>.dll in a Languages folder next to the program, loaded again on every call.
 * GetExternalValue reads one string from a named resource file in that library. ExtractHTM uses
 * GetResNames and GetHTM to copy the embedded help pages into a folder for the current language so
 * they can be opened as files.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace galsaLio
{
	public class Config
	{
		public Config()
		{		
		}

		#region Variables and Consts
		public static int RoundDigits = 2;
		/// <summary>
		/// Folder of the running assembly, taken from its CodeBase URI turned into a local path.
		/// </summary>
		public static string localPath = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
		public static System.Globalization.NumberFormatInfo devNFI = System.Globalization.NumberFormatInfo.CurrentInfo;		
		/// <summary>
		/// A fixed en-US culture, so NFI and DFI format numbers and dates the same way whatever the
		/// device setting is; devNFI follows the device setting.
		/// </summary>
		private static CultureInfo ci = new CultureInfo("en-US");
		public static NumberFormatInfo NFI = ci.NumberFormat;
		public static DateTimeFormatInfo DFI = ci.DateTimeFormat;
		public const int TRIALPERIOD = 5;		
		#endregion
		
		public static string currentLanguage = "English";		
		public static string projectDirectory = localPath;

		#region Methods
		/// <summary>
		/// Returns the text for key, or a visible placeholder when the key is missing. For example,
		/// a missing "menuLang" in English gives "{LangEnglish.System.menuLang}". Any failure, such
		/// as a missing library, gives a fixed error string.
		/// </summary>
		public static string GetExternalValue(string key, string libFile, string language)
		{
			string strLang = "Lang"+language;
			string languagesDirName = "Languages";
			try 
			{
				string msg;
				string dllPath;
				Assembly ass;
				ResourceManager rm;

				dllPath = localPath+"\\"+languagesDirName+"\\"+strLang+".dll";
				ass = Assembly.LoadFrom(dllPath);
				rm=new ResourceManager(strLang+"."+libFile, ass);
				
				msg = rm.GetString(key);
				if (msg != null)
					return msg;
				else
					return "{"+strLang+"."+libFile+"."+key+"}";
			}
			catch (Exception)
			{
				return "FATAL ERROR:#17";
			}
			
		}

		//Get embedded resource from the language dll file
		public static Stream GetHTM(string language, string resname)
		{
			try
			{
				string dllPath = localPath+@"\Languages\Lang"+language+".dll";					
				Stream aStream = Assembly.LoadFrom(dllPath).GetManifestResourceStream(resname);
				return aStream;
			}
			catch
			{		
				return null;
			}
		}

		/// <summary>
		/// Has no catch, so a missing library makes this throw.
		/// </summary>
		public static string[] GetResNames(string language)
		{
			string languagesDirName = "Languages";
			string dllPath;
			dllPath = localPath+"\\"+languagesDirName+"\\Lang"+language+".dll";
			return Assembly.LoadFrom(dllPath).GetManifestResourceNames();
		}

		public static void ExtractHTM()
		{			
			string localhelpPath = @"\Languages\Help"+currentLanguage;
			if (!Directory.Exists(localPath+localhelpPath))
				Directory.CreateDirectory(localPath+localhelpPath);

			string [] resList=GetResNames(currentLanguage);
			for (int i = 0; i < resList.Length; i++)
			{
				// Only names that contain "Help" after their start are extracted.
				if(resList[i].IndexOf("Help",0)>0)
				{								
				Stream aStream = GetHTM(currentLanguage,resList[i]);	
					if (aStream!=null)
					{					
						// The language and Help prefix is stripped to form the file name, so
						// "LangEnglish.Help.introduction.htm" becomes "introduction.htm".
						// FileMode.Create overwrites an earlier copy.
						FileStream newFile = new FileStream(localPath+localhelpPath+"\\"+resList[i].Replace("Lang"+currentLanguage+".Help.",""), FileMode.Create, FileAccess.Write);
						BinaryReader br = new BinaryReader(aStream);
						BinaryWriter bw = new BinaryWriter(newFile);
						try
						{
							while(br.BaseStream.Position < br.BaseStream.Length)
								bw.Write(br.ReadByte());
							bw.Flush();
							bw.Close();
							br.Close();
							newFile.Close();
						}
						catch(Exception ex)
						{
							MessageBox.Show(ex.Message);
							br.Close();
							newFile.Close();
						}
					}
					else
						MessageBox.Show("There is no help for language: "+currentLanguage);
				}
			}
		}
		#endregion
	}
}
