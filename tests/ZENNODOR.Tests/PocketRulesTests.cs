/*
 * Checks the rules the converter's jobs rest on. It moves the trial's install date in the registry
 * and checks the message shown and the static REGISTERED flag, then puts the old date back in a
 * finally block. It also checks that CheckKey refuses short or malformed keys, that the unit
 * tables keep their row order and count, and how CalcCustomRow spreads one value over the units of
 * the category held in MainForm.ComboItem.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using galsaLio;
using Xunit;

namespace ZENNODOR.Tests
{
	/// <summary>The rules the Pocket PC converter's jobs rest on: the trial dates, the key check, the unit tables.</summary>
	public class PocketRulesTests
	{
		[Fact]
		public void TheTrialDatesDecideTheRegistration()
		{
			galsaLio.Registry reg = new galsaLio.Registry();
			reg.RegProgram("TRIAL");
			Microsoft.Win32.RegistryKey key = PocketConverterTests.TrialKey(true);
			// The three values are saved before any change, so the finally block can write the
			// same date back for the other tests.
			object[] installed = { key.GetValue("Install Year"), key.GetValue("Install Month"), key.GetValue("Install Day") };
			try
			{
				Assert.True(reg.CheckStartDate(DateTime.Now));
				Assert.False(reg.CheckStartDate(DateTime.Now.AddDays(-1)));

				foreach (object[] trial in new[] {
					new object[] { -4, "Trial almost expired!", true },
					new object[] { -10, "Trial period has expired!\r\nDo you want to register?", false },
					new object[] { 2, "Incorrect date and time in device!", false } })
				{
					// The offset sets the install date: four days back still counts as registered
					// with a warning, ten days back asks to register, and two days ahead is later
					// than today.
					DateTime install = DateTime.Now.AddDays((int)trial[0]);
					key.SetValue("Install Year", install.Year);
					key.SetValue("Install Month", install.Month);
					key.SetValue("Install Day", install.Day);
					// Mono writes registry keys out later: the program may read them from disk first
					key.Flush();
					// The boxes are answered No, so the expired trial's question to register is
					// declined; All holds the text they showed.
					using (MessageBoxes boxes = new MessageBoxes(DialogResult.No))
					{
						reg.RegProgram("TRIAL");
						Assert.Equal(trial[1], boxes.All);
					}
					// REGISTERED is static, so it still holds what the RegProgram call above left
					// after the boxes are disposed.
					Assert.Equal(trial[2], galsaLio.Registry.REGISTERED);
				}
			}
			finally
			{
				// back to this run's own trial for the other tests
				key.SetValue("Install Year", installed[0]);
				key.SetValue("Install Month", installed[1]);
				key.SetValue("Install Day", installed[2]);
				key.Flush();
				reg.RegProgram("TRIAL");
			}
		}

		[Fact]
		public void CheckKeyRefusesWrongKeys()
		{
			Crypter.Key key = new Crypter.Key();

			Assert.False(key.CheckKey(""));
			Assert.False(key.CheckKey("12345678901"));
			Assert.False(key.CheckKey("123456789012"));
		}

		[Fact]
		public void TheUnitTablesKeepTheOrderTheCalcCodeUses()
		{
			Loader loader = new Loader();
			DataTable categories = loader.LoadTableCategories(new ArrayList());
			// Finds the category row by Name and returns its detail codes in row order; the [0]
			// index throws when no category has that name.
			Func<string, string[]> codes = name => loader.LoadTableDetailsByID((int)categories.Select("Name = '" + name + "'")[0]["ID"])
				.Rows.Cast<DataRow>().Select(row => (string)row["Code"]).ToArray();

			Assert.Equal(new[] { "Rankine", "Celsius", "Fahrenheit", "Kelvin", "Reaumur" }, codes("Temperature"));
			Assert.Equal(new[] { "Bin", "Oct", "Dec", "Hex" }, codes("Binary Operations"));
			Assert.Equal(9, loader.CountTableCategories);
			Assert.Equal(1609.344, loader.LoadTableDetailsByID(4).Select("Code = 'mi'")[0]["Factor"]);
		}
	
		[Fact]
		public void CalcCustomRowConvertsFromAnyUnitOfTheChosenCategory()
		{
			CustomCategory[] units = {
				new CustomCategory { Name = "Beer", CountDetails = 1, Detail = "Pint", Factor = 1 },
				new CustomCategory { Name = "Money", CountDetails = 2, Detail = "USD", Factor = 0.9 },
				new CustomCategory { Name = "Money", CountDetails = 2, Detail = "EUR", Factor = 1 } };
			MainForm.ComboItem = "Money";

			// The expected values fit this path: 9 / 0.9 gives 10, then 10 × 0.9 is 9 for USD and
			// 10 × 1 is 10 for EUR, while Beer is left out because it is not Money. With 1 / 3 the
			// results come out as 0.3 and 0.33, rounded to two places.
			Assert.Equal(new object[] { 9.0, 10.0 }, new Calculator().CalcCustomRow("9", 0.9, new ArrayList(units)).ToArray());
			Assert.Equal(new object[] { 0.3, 0.33 }, new Calculator().CalcCustomRow("1", 3, new ArrayList(units)).ToArray());
		}
	}
}
