using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace reg_test
{
	/// <summary>
	/// Trial and registration of a ZENNODOR desktop program, kept beside its install Path in
	/// HKLM\SOFTWARE\IFDAPPS\&lt;program&gt;: the first load records the trial, and once it has run out
	/// every load opens the register dialog. A key is valid when Crypter.Key.CheckKey says so.
	/// </summary>
	public class zennodor_reg
	{
		public const int TRIALPERIOD = 5;
		private string progName;
		private string progCode;
		private string bundleCode;
		private string path;

		public zennodor_reg(string progName, string progCode, string bundleCode, string path)
		{
			this.progName = progName;
			this.progCode = progCode;
			this.bundleCode = bundleCode;
			this.path = path;
		}

		private static RegistryKey ProgKey(string progName)
		{
			return Registry.LocalMachine.CreateSubKey("SOFTWARE\\IFDAPPS\\" + progName);
		}

		public void progResgister()
		{
			RegistryKey key = ProgKey(progName);
			string regKey = (string)key.GetValue("KEY");
			if (regKey == null)
			{
				DateTime today = DateTime.Now;
				key.SetValue("Install Year", today.Year);
				key.SetValue("Install Month", today.Month);
				key.SetValue("Install Day", today.Day);
				key.SetValue("KEY", "TRIAL");
				return;
			}
			if (regKey != "TRIAL" && IsValid(regKey))
				return;

			DateTime installDate = new DateTime((int)key.GetValue("Install Year"), (int)key.GetValue("Install Month"), (int)key.GetValue("Install Day"));
			if ((DateTime.Now - installDate).Days > TRIALPERIOD || regKey != "TRIAL")
			{
				register r = new register(progName, progCode, bundleCode);
				r.ShowDialog();
				r.Dispose();
			}
		}

		public static bool isBundleInst()
		{
			return Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\ZENNODORBundle") != null;
		}

		private static bool IsValid(string key)
		{
			try
			{
				return new Crypter.Key().CheckKey(key);
			}
			catch (FormatException)
			{
				return false;
			}
		}

		public static bool KeyValidation(string key, string progName)
		{
			if (!IsValid(key))
			{
				MessageBox.Show("The key is not valid.", "Register", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			ProgKey(progName).SetValue("KEY", key);
			return true;
		}
	}
}
