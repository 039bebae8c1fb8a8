/*
 * Checks DBCal's unit conversion, digit grouping and error reporting against a freshly installed
 * measures.mdb, and checks that the registration key check refuses wrong keys. Each test builds on
 * one DBCal object that the constructor opens after a fresh install.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Calc;
using VelteZa;
using Xunit;

namespace ZENNODOR.Tests
{
	/// <summary>The rules the desktop's jobs rest on: DBCal's conversion and formatting, the Jet stand-in's errors, the key check.</summary>
	public class DesktopRulesTests
	{
		readonly DBCal db;

		public DesktopRulesTests()
		{
			// The install runs first, so DBCal opens a newly laid out measures.mdb and not one
			// that an earlier test changed.
			BundleTests.Install();
			db = new DBCal("Provider=\"Microsoft.Jet.OLEDB.4.0\";Data Source=\"" + BundleTests.Mdb + "\";User ID=Admin");
		}

		string[] Convert(int topic, string code, double value, int decimals, bool addNulls)
		{
			// The array gets one slot per measure of the topic with iview = 1, and InitDetails
			// fills those slots before ConvertValue writes every detail's text.
			Detail[] details = new Detail[db.GetCountFromTable("measures_details", "itopic = " + topic + " AND iview = 1")];
			db.InitDetails(details, topic);
			db.ConvertValue(details, code, topic, value, decimals, addNulls);
			return details.Select(detail => detail.sCode + "=" + detail.sTxtValue).ToArray();
		}

		[Fact]
		public void ConvertValueGoesThroughTheBaseByFactorOrFormula()
		{
			// One pound at three decimals with no padding: 0.000454 t rounds to 0, and 1 lb gives
			// 16 oz.
			Assert.Equal(new[] { "kg=0.454", "g=453.592", "t=0", "lb=1", "oz=16" }, Convert(2, "lb", 1, 3, false));
			// Temperature goes through formulas, not factors: -40 F is -40 C, which is 233.15 K.
			Assert.Equal(new[] { "K=233.15", "C=-40", "F=-40", "R=419.67", "Re=-32" }, Convert(9, "F", -40, 2, false));
		}

		[Fact]
		public void DigitGroupingAndNullsFollowTheSignAndTheDecimals()
		{
			// With addNulls set, the value keeps all three decimals (.500), and apostrophes group
			// the integer digits, sign included.
			Assert.Equal("m=-1'234'567.500", Convert(1, "m", -1234567.5, 3, true)[0]);
			Assert.Equal("m=1'234'567.5", Convert(1, "m", 1234567.5, 3, false)[0]);
			// A value this large comes out in exponent form, without grouping or padding.
			Assert.Equal("m=1E+21", Convert(1, "m", 1e21, 3, true)[0]);
		}

		[Fact]
		public void SqlErrorsComeOutAsOleDbExceptions()
		{
			// A broken expression returns an empty string and sets the error flag and text, and
			// the next valid expression still gets an answer.
			Assert.Equal("", db.Calculate("1 +"));
			Assert.True(db.bError);
			Assert.Contains("syntax error", db.sExceptionText);
			Assert.Equal("6", db.Calculate("1.5 * 4"));
		}

		[Fact]
		public void KeyValidationRefusesWrongKeys()
		{
			using (MessageBoxes boxes = new MessageBoxes())
			{
				// Twelve digits, a letter among them, and an empty key are each refused with the
				// same message.
				Assert.False(reg_test.zennodor_reg.KeyValidation("123456789012", "GalsaLio"));
				Assert.False(reg_test.zennodor_reg.KeyValidation("12345678901A", "GalsaLio"));
				Assert.False(reg_test.zennodor_reg.KeyValidation("", "GalsaLio"));
				Assert.Equal(new[] { "The key is not valid.", "The key is not valid.", "The key is not valid." }, boxes.Texts);
			}
		}
	}
}
