using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using galsaLio;
using Xunit;

namespace ZENNODOR.Tests
{
	/// <summary>The Pocket PC converter's jobs, run on MainForm as its Main shows it.</summary>
	public class PocketConverterTests : IDisposable
	{
		readonly MainForm form = new MainForm();

		public PocketConverterTests()
		{
			// a new install: no custom categories, every unit shown
			new Loader().deleteCategoryFile();
			new Loader().deleteConfigFile();
			// as in a new process: the first category fills the panel on load
			MainForm.IsComboBoxChecked = true;
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
			// what the closed forms left in the queue must not end the next test's modal loop
			Application.DoEvents();
		}

		internal static Microsoft.Win32.RegistryKey TrialKey(bool writable)
		{
			return Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\ZENNODOR\\Convert", writable);
		}

		ComboBox Combo
		{
			get { return Ui.Field<ComboBox>(form, "comboBox1"); }
		}

		CustomLabelTextBox[] Units
		{
			get { return Ui.Field<Panel>(form, "PanelMeasures").Controls.Cast<CustomLabelTextBox>().ToArray(); }
		}

		CustomKBD Keypad
		{
			get { return Ui.Field<CustomKBD>(form, "myKBD"); }
		}

		static void Choose(ComboBox combo, string category)
		{
			Ui.Focus(combo);
			combo.SelectedIndex = Enumerable.Range(0, combo.Items.Count).First(i => ((DataRowView)combo.Items[i])["Name"].ToString() == category);
		}

		void Choose(string category)
		{
			Choose(Combo, category);
		}

		void Type(string code, string digits)
		{
			Ui.Focus(Ui.Field<TextBox>(Units.Single(unit => unit.Code == code), "TextBox"));
			foreach (char digit in digits)
				Ui.Click(Ui.Field<CustomButton>(Keypad, "tb" + digit));
		}

		string[] Values()
		{
			return Units.Select(unit => unit.Code + "=" + Ui.Field<TextBox>(unit, "TextBox").Text).ToArray();
		}

		T Open<T>(string menu) where T : Form
		{
			Ui.Field<MenuItem>(form, menu).PerformClick();
			return Ui.OpenForm<T>();
		}

		static void Select(ListControl list, string item)
		{
			list.SelectedIndex = Enumerable.Range(0, ((ListBox)list).Items.Count).First(i => ((ListBox)list).Items[i].ToString() == item);
		}

		void SetAccuracy(int decimals)
		{
			Ui.Field<MenuItem>(form, "menuAccuracy").PerformClick();
			Ui.Field<NumericUpDown>(form, "numericUpDown").Value = decimals;
			Ui.Click(Ui.Field<Button>(form, "btnAccuracyOK"));
		}

		[Fact]
		public void TheFirstStartRecordsTheTrialAndListsTheCategories()
		{
			Assert.Equal("TRIAL", TrialKey(false).GetValue("KEY"));
			Assert.Equal(DateTime.Now.Year, TrialKey(false).GetValue("Install Year"));
			Assert.Equal(9, Combo.Items.Count);
			Assert.Equal("Acceleration", ((DataRowView)Combo.SelectedItem)["Name"]);
			Assert.Equal(new[] { "m/s2", "ft/s2", "in/s2", "Gal", "g" }, Units.Select(unit => unit.Code));
		}

		[Fact]
		public void CalcConvertsABuiltInCategory()
		{
			Choose("Length");
			Type("mi", "1");
			Ui.Click(Keypad.tbCalc);

			Assert.Equal(new[] { "m=1609.34", "km=1.61", "cm=160934.40", "mm=1609344.00", "mi=1.00", "yd=1760.00", "ft=5280.00", "in=63360.00" }, Values());
		}

		[Fact]
		public void CalcConvertsTemperatures()
		{
			Choose("Temperature");
			Type("Celsius", "100");
			Ui.Click(Keypad.tbCalc);

			Assert.Equal(new[] { "Rankine=671.67", "Celsius=100", "Fahrenheit=212", "Kelvin=373.15", "Reaumur=80" }, Values());
		}

		[Fact]
		public void CalcConvertsBetweenNumberBases()
		{
			Choose("Binary Operations");
			Type("Dec", "255");
			Ui.Click(Keypad.tbCalc);
			Assert.Equal(new[] { "Bin=11111111", "Oct=377", "Dec=255", "Hex=FF" }, Values());

			Ui.Click(Keypad.tbClear);
			Type("Bin", "1111");
			Ui.Click(Keypad.tbCalc);
			Assert.Equal(new[] { "Bin=1111", "Oct=17", "Dec=15", "Hex=F" }, Values());
		}

		[Fact]
		public void ClearAccuracyAndACalcWithoutValue()
		{
			using (MessageBoxes boxes = new MessageBoxes())
			{
				Ui.Click(Keypad.tbCalc);
				Assert.Empty(boxes.Texts);
			}
			Assert.All(Values(), value => Assert.EndsWith("=", value));

			Choose("Length");
			SetAccuracy(4);
			try
			{
				Type("mi", "1");
				Ui.Click(Keypad.tbCalc);
				Assert.Equal("m=1609.3440", Values()[0]);
			}
			finally
			{
				SetAccuracy(2);
			}

			Ui.Click(Keypad.tbClear);
			Assert.All(Values(), value => Assert.EndsWith("=", value));
		}

		[Fact]
		public void RegisterRefusesAWrongKey()
		{
			Ui.Field<MenuItem>(form, "menuItem2").PerformClick();
			RegisterForm register = Ui.OpenForm<RegisterForm>();
			Ui.Field<TextBox>(register, "txtKey").Text = "123456789012";
			try
			{
				using (MessageBoxes boxes = new MessageBoxes(DialogResult.No))
				{
					Ui.Click(Ui.Field<Button>(register, "btnRegister"));
					Assert.Equal("Trial period has expired!\r\nDo you want to register?", boxes.All);
				}
				Assert.False(galsaLio.Registry.IsRegistered);
				Assert.False(galsaLio.Registry.REGISTERED);
				Assert.True(register.IsDisposed);
			}
			finally
			{
				// the refused key stays in the registry, as RegProgram keeps it: put back this run's trial for the other tests
				Microsoft.Win32.RegistryKey key = TrialKey(true);
				key.SetValue("KEY", "TRIAL");
				key.Flush();
			}
		}

		[Fact]
		public void ExitCloses()
		{
			Ui.Field<MenuItem>(form, "menuExit").PerformClick();

			Assert.True(form.IsDisposed);
		}
	
		[Fact]
		public void MeasuresViewChoosesTheUnitsACategoryShows()
		{
			Choose("Length");
			CategoryView view = Open<CategoryView>("menuCategoryView");
			Choose(Ui.Field<ComboBox>(view, "comboBox1"), "Length");
			Assert.Equal(8, Ui.Field<ListBox>(view, "listBox1").Items.Count);
			foreach (string code in new[] { "km", "mi" })
			{
				Select(Ui.Field<ListBox>(view, "listBox1"), code);
				Ui.Click(Ui.Field<Button>(view, "btnAdd"));
			}
			Ui.Click(Ui.Field<Button>(view, "btnOK"));

			Assert.Equal(new[] { "mi", "km" }, Units.Select(unit => unit.Code));
			Type("km", "1");
			Ui.Click(Keypad.tbCalc);
			Assert.Equal(new[] { "mi=0.62", "km=1.00" }, Values());

			view = Open<CategoryView>("menuCategoryView");
			using (MessageBoxes boxes = new MessageBoxes(DialogResult.Yes))
				Ui.Click(Ui.Field<Button>(view, "btnDefault"));
			Assert.Equal(5, Units.Length);
			Choose("Length");
			Assert.Equal(8, Units.Length);
		}
	}
}
