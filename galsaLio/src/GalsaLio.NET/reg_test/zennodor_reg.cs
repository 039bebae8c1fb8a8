using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace reg_test
{
	/// <summary>
	/// Trial and registration of a ZENNODOR desktop program, kept beside its install Path in
	/// HKLM\SOFTWARE\IFDAPPS\&lt;program&gt;: the first load records the trial, and once it has run out
	/// every load opens the register dialog; closed without a valid key, the program may not run.
	/// A key is valid when Crypter.Key.CheckKey says so.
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

		/// <summary>Records the trial on the first load; true when the program may run, after the register dialog if need be.</summary>
		public bool progResgister()
		{
			RegistryKey key = ProgKey(progName);
			// A missing KEY marks the first load. The install date is recorded and the program
			// runs without any further check.
			if (key.GetValue("KEY") == null)
			{
				DateTime today = DateTime.Now;
				key.SetValue("Install Year", today.Year);
				key.SetValue("Install Month", today.Month);
				key.SetValue("Install Day", today.Day);
				key.SetValue("KEY", "TRIAL");
				return true;
			}
			if (MayRun(key))
				return true;

			// The dialog stores a valid key in the registry, so MayRun reads it again afterwards.
			// Closing without one returns false.
			register r = new register(progName, progCode, bundleCode);
			r.ShowDialog();
			r.Dispose();
			return MayRun(key);
		}

		/// <summary>A valid key of the program or of the Bundle, or the trial within its days.</summary>
		private static bool MayRun(RegistryKey key)
		{
			string regKey = (string)key.GetValue("KEY");
			RegistryKey bundle = Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\ZENNODORBundle");
			if (IsValid(regKey) || (bundle != null && IsValid((string)bundle.GetValue("KEY"))))
				return true;

			// The install parts were stored as ints, so the casts hold. A missing part throws.
			DateTime installDate = new DateTime((int)key.GetValue("Install Year"), (int)key.GetValue("Install Month"), (int)key.GetValue("Install Day"));
			TimeSpan trial = DateTime.Now - installDate;
			// Days truncates, so 5 days 23 hours after install still counts as 5 and may run.
			// TotalDays >= 0 rejects a clock set before the install date.
			return regKey == "TRIAL" && trial.TotalDays >= 0 && trial.Days <= TRIALPERIOD;
		}

		public static bool isBundleInst()
		{
			return Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\ZENNODORBundle") != null;
		}

		private static bool IsValid(string key)
		{
			try
			{
				// Only FormatException counts as invalid. Any other exception from CheckKey
				// propagates to the caller.
				return key != null && new Crypter.Key().CheckKey(key);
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
			// Saved under the name passed in, so a Bundle key lands in the ZENNODORBundle key,
			// where MayRun reads it.
			ProgKey(progName).SetValue("KEY", key);
			return true;
		}
	}
}
