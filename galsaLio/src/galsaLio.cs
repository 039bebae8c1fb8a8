/*
 * Keeps the program's trial and registration state in the device registry through OpenNETCF.Win32,
 * under one product subkey that holds the install date, version, key and a rolling start date.
 * RegProgram is the entry point. On first run it creates the subkeys and writes trial values;
 * otherwise it stores any new key and lets CheckPeriod decide, through the trial window or
 * Crypter.Key, whether the program may run. The outcome goes into static flags that the rest of
 * the program reads.
 */
using System;
using System.Windows.Forms;

using OpenNETCF.Win32;

namespace galsaLio
{
	public class Registry
	{
		public const string progName = "Convert";
		private const string progCode = "SNNCRY"; 
		/// <summary>
		/// These static flags are shared program-wide. REGISTERED holds the final run decision from
		/// RegProgram, and HARMFULL is set when the device clock is earlier than the trial install
		/// date.
		/// </summary>
		public static bool REGISTERED = false;
		public static bool HARMFULL = false;
		public static bool ValidKey = true;
		public static bool IsRegistered = false;
		public static bool IsTrial = true;
		/// <summary>
		/// Every registry call made by an instance goes through this LocalMachine root.
		/// </summary>
		private RegistryKey myReg = OpenNETCF.Win32.Registry.LocalMachine ;
		/// <summary>
		/// Any exception while reading, such as a missing product subkey, falls back to English.
		/// </summary>
		public string GetLanguage ()
		{
			string lang = "";
			try
			{
				lang = (string)myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("Language");
			}
			catch
			{
				lang = "English";
			}
			return lang;
		}
		/// <summary>
		/// Changes only the in-memory Config value and writes nothing to the registry.
		/// </summary>
		public void SetLanguage (string language)
		{
			Config.currentLanguage = language;
		}
		/// <summary>
		/// Guards against the clock being set back. The first call stores today and returns true.
		/// Later calls return false if today is before the stored date; otherwise they move the
		/// stored date forward to today. For example, with day 10 stored, today being day 12
		/// returns true and stores day 12, while today being day 9 returns false and leaves day 10.
		/// </summary>
		public bool CheckStartDate (DateTime today)
		{
			if (myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("Start Year") == null)
			{
				myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Start Year",today.Year) ;
				myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Start Month",today.Month) ;
				myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Start Day",today.Day) ;
				return true;
			}
			else
			{
				int year = (int)myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("Start Year");
				int month = (int)myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("Start Month");
				int day = (int)myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("Start Day");
				DateTime lastDate = new DateTime (year,month,day);
				if ((today - lastDate).TotalDays < 0)
					return false;
				else
				{
					myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Start Year",today.Year) ;
					myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Start Month",today.Month) ;
					myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Start Day",today.Day) ;
					return true;
				}
			}

		}
		
		/// <summary>
		/// Writes the version, install date and key into the product subkey. A real key supplies
		/// its own install date through Crypter.Key; if that date lies in the future, localized
		/// text 67 is shown and nothing is written. TRIAL uses the current date instead.
		/// </summary>
		private void AddNewValues(RegistryKey regKey, string key)
		{
			if (key != "TRIAL")
			{
				Crypter.Key cKey = new Crypter.Key ();
				DateTime installDate = cKey.GetInstallDate (key);
				if ((DateTime.Now - installDate).Days < 0)
					System.Windows.Forms.MessageBox.Show (Config.GetExternalValue("67","System",Config.currentLanguage));
				else
				{
					regKey.CreateSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert");
					regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true) ;
					regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Version","1.0") ;
					regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Install Year",installDate.Year) ;
					regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Install Month",installDate.Month) ;
					regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Install Day",installDate.Day) ;
					regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("KEY",key);
				}
			}
			else
			{
				DateTime date = System.DateTime.Now;
				regKey.CreateSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert");
				regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true) ;
				regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Version","1.0") ;
				regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Install Year",date.Year) ;
				regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Install Month",date.Month) ;
				regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("Install Day",date.Day) ;
				regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("KEY","TRIAL");
			}
		}

		/// <summary>
		/// Rebuilds the install date from three separate integer values; the casts throw if any of
		/// them is missing.
		/// </summary>
		public DateTime GetInstallDate ()
		{
			int year = (int)myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("Install Year");
			int month = (int)myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("Install Month");
			int day = (int)myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("Install Day");
			DateTime lastDate = new DateTime (year,month,day);
			return lastDate;
		}
		public string GetKey ()
		{
			string key = (string)myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("KEY");
			return key;
		}
	
		/// <summary>
		/// Decides from the stored KEY whether the program may run. TRIAL allows days 0 to 2
		/// silently, warns but allows days 3 to 5, and offers registration from day 6. So an
		/// install 4 days old warns and returns true, and one 7 days old prompts. A real key passes
		/// when CheckKey accepts it; otherwise it gets the same prompt.
		/// </summary>
		private  bool CheckPeriod(RegistryKey regKey)
		{
			string key = (string)regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("KEY") ;

			// This brace-less if governs everything down to the Reinstall branch, which runs only
			// when no KEY is stored.
			if (key != null)
				
				if (key == "TRIAL")
				{
					int year = (int)regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("Install Year") ;
					int month = (int)regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("Install Month") ;
					int day = (int)regKey.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert").GetValue ("Install Day");

					DateTime startDate = new DateTime (year,month,day);
					DateTime now = System.DateTime.Now;
					TimeSpan diffDate = now - startDate;

					// A clock earlier than the install date fails the check and flags HARMFULL.
					if (diffDate.TotalDays < 0)
					{
						System.Windows.Forms.MessageBox.Show ("Incorrect date and time in device!");
						HARMFULL = true;
						return false;
					}
					if (diffDate.Days > 2 && diffDate.Days < 6)
					{
						System.Windows.Forms.MessageBox.Show ("Trial almost expired!");
						return true;
					}

					if (diffDate.Days > 5)
					{
                        DialogResult result = System.Windows.Forms.MessageBox.Show ("Trial period has expired!\r\nDo you want to register?","Register",
							MessageBoxButtons.YesNo, MessageBoxIcon.Question , MessageBoxDefaultButton.Button1);

						if (result == DialogResult.Yes)
						{
							IsRegistered = false;
							RegisterForm register = new RegisterForm ();
							// After the modal dialog closes, execution falls through to the end of
							// the method.
							register.ShowDialog ();
						}
						else 
							return false;
					}
					else
						return true;
				}
				else
				{
					Crypter.Key cKey = new Crypter.Key ();
					if (cKey.CheckKey (key))
					{
						IsRegistered = true;
						return true;
					}
					else
					{
						DialogResult result = System.Windows.Forms.MessageBox.Show ("Trial period has expired!\r\nDo you want to register?","Register",
							MessageBoxButtons.YesNo, MessageBoxIcon.Question , MessageBoxDefaultButton.Button1);

						if (result == DialogResult.Yes)
						{
							IsRegistered = false;
							RegisterForm register = new RegisterForm ();
							register.ShowDialog ();
						}
						else 
							return false;
					}
				}
			else
			{
				System.Windows.Forms.MessageBox.Show ("Reinstall product!","Fatal error");
				return false;
			}
			// Reached only after a registration dialog, so the result is whatever REGISTERED holds
			// at that point.
			if (REGISTERED)
				return true;
			else
				return false;
		}

		/// <summary>
		/// When the product subkey or its parent is missing, trial values are written and
		/// REGISTERED is set to true without any period check.
		/// </summary>
		public void RegProgram (string key)
		{
			if ((myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR")) != null)
			{
				if ((myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert")) == null)
				{
					AddNewValues (myReg,"TRIAL");
					this.SetLanguage (Config.currentLanguage);
					REGISTERED = true;
				}
				else
				{
					// The new key is stored before CheckPeriod runs, so the check validates it
					// rather than the previous key. A passing check sets REGISTERED and clears
					// ValidKey.
					if (key != "TRIAL")
						myReg.OpenSubKey ("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert",true).SetValue ("KEY",key) ;
					if (this.CheckPeriod(myReg))
					{
						ValidKey = false;
						REGISTERED = true;
					}
					else
						REGISTERED = false;

				}
			}
			else
			{
				myReg.CreateSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR");
				myReg.CreateSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert");

				AddNewValues (myReg,"TRIAL");
				this.SetLanguage (Config.currentLanguage);
				REGISTERED = true;
			}
		}
	}
}
