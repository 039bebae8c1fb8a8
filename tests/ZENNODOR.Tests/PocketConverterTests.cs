/*
 * Drives the device converter's MainForm in-process, as its Main shows it. Every test starts from
 * a new install and reaches the private controls through Ui.Field. The constructor deletes the
 * category and config files and resets MainForm's static fields, because statics outlive a single
 * form in the same test process. Helpers choose categories, type on the keypad, add custom
 * categories and read the saved category file back, and each test then checks one menu job against
 * the panel's text boxes or that file. As in the desktop tests, any event handler exception is
 * collected and fails the test in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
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
		readonly List<Exception> errors = new List<Exception>();

		public PocketConverterTests()
		{
			Application.ThreadException += OnError;
			// a new install: no custom categories, every unit shown
			new Loader().deleteCategoryFile();
			new Loader().deleteConfigFile();
			// as in a new process: the first category fills the panel on load
			MainForm.IsComboBoxChecked = true;
			MainForm.checkBox = MainForm.CheckBoxChecked = MainForm.checkCustomCategory = false;
			MainForm.selectedItem = "";
			MainForm.comboSelectedItem = null;
			form.Show();
		}

		// an event handler's exception, which the message loop would only report
		void OnError(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			errors.Add(e.Exception);
		}

		public void Dispose()
		{
			Application.ThreadException -= OnError;
			form.Dispose();
			// what the closed forms left in the queue must not end the next test's modal loop
			Application.DoEvents();
			Assert.Empty(errors);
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
			// The panel's controls are read in panel order, and Cast throws if anything other than
			// a unit row is there.
			get { return Ui.Field<Panel>(form, "PanelMeasures").Controls.Cast<CustomLabelTextBox>().ToArray(); }
		}

		CustomKBD Keypad
		{
			get { return Ui.Field<CustomKBD>(form, "myKBD"); }
		}

		static void Choose(ComboBox combo, string category)
		{
			// The combo box gets the focus before the index changes, as a user's tap would give
			// it.
			Ui.Focus(combo);
			// The category is matched on the Name column of each DataRowView item, and First
			// throws if no category has that name.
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
				Ui.Click(Ui.Field<CustomButton>(Keypad, digit == '.' ? "tbDot" : "tb" + digit));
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
			// The list is cast to ListBox and its items are matched by their ToString text.
			list.SelectedIndex = Enumerable.Range(0, ((ListBox)list).Items.Count).First(i => ((ListBox)list).Items[i].ToString() == item);
		}

		/// <summary>Options > Add: a custom category with its units and factors, one Add a unit.</summary>
		AddCategory AddUnits(string name, params string[] unitsAndFactors)
		{
			AddCategory add = Open<AddCategory>("menuAdd");
			Ui.Field<TextBox>(add, "txtName").Text = name;
			// The arguments come in unit and factor pairs, and button1 adds one pair. The form is
			// returned open so a test can add more or press OK itself.
			for (int i = 0; i < unitsAndFactors.Length; i += 2)
			{
				Ui.Field<TextBox>(add, "txtDetail").Text = unitsAndFactors[i];
				Ui.Field<TextBox>(add, "txtFactor").Text = unitsAndFactors[i + 1];
				Ui.Click(Ui.Field<Button>(add, "button1"));
			}
			return add;
		}

		void AddCustom(string name, params string[] unitsAndFactors)
		{
			Ui.Click(Ui.Field<Button>(AddUnits(name, unitsAndFactors), "btnOK"));
		}

		static string[] CustomFile()
		{
			ArrayList custom = new ArrayList();
			// Each saved unit comes out as "category:unit=factor", in the order the file holds
			// them.
			new Loader().readCustomFile(custom);
			return custom.Cast<CustomCategory>().Select(unit => unit.Name + ":" + unit.Detail + "=" + unit.Factor).ToArray();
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
			// The install lists nine built-in categories, and the first, Acceleration, fills the
			// panel with its five units.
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

			// One mile at two decimals gives 1609.34 m, and every value, the typed one too, is
			// padded to two decimals.
			Assert.Equal(new[] { "m=1609.34", "km=1.61", "cm=160934.40", "mm=1609344.00", "mi=1.00", "yd=1760.00", "ft=5280.00", "in=63360.00" }, Values());
		}

		[Fact]
		public void CalcConvertsTemperatures()
		{
			Choose("Temperature");
			Type("Celsius", "100");
			Ui.Click(Keypad.tbCalc);

			// Temperatures are not padded the way factor categories are: 100 C shows as plain 212
			// F and 373.15 K.
			Assert.Equal(new[] { "Rankine=671.67", "Celsius=100", "Fahrenheit=212", "Kelvin=373.15", "Reaumur=80" }, Values());
		}

		[Fact]
		public void CalcConvertsRankineToReaumur()
		{
			Choose("Temperature");
			Type("Rankine", "491.67");
			Ui.Click(Keypad.tbCalc);

			// 491.67 R is water's freezing point, so Reaumur comes out as 0.
			Assert.Equal("Reaumur=0", Values()[4]);
		}

		/// <summary>Measures View: only these units of the main form's category are shown.</summary>
		void Show(string category, params string[] codes)
		{
			Choose(category);
			CategoryView view = Open<CategoryView>("menuCategoryView");
			foreach (string code in codes)
			{
				Select(Ui.Field<ListBox>(view, "listBox1"), code);
				Ui.Click(Ui.Field<Button>(view, "btnAdd"));
			}
			// OK shows only the added units, last added first, so Celsius then Fahrenheit shows as
			// Fahrenheit, Celsius.
			Ui.Click(Ui.Field<Button>(view, "btnOK"));
		}

		[Fact]
		public void CalcFillsTheShownUnitsOfTemperatureAndBinaryOperations()
		{
			Show("Temperature", "Celsius", "Fahrenheit");
			Type("Celsius", "100");
			Ui.Click(Keypad.tbCalc);
			Assert.Equal(new[] { "Fahrenheit=212", "Celsius=100" }, Values());

			Show("Binary Operations", "Bin", "Dec");
			Type("Dec", "255");
			Ui.Click(Keypad.tbCalc);
			// Binary Operations keeps the same reverse order: Dec after Bin shows as Dec, Bin.
			Assert.Equal(new[] { "Dec=255", "Bin=11111111" }, Values());
		}

		[Fact]
		public void CalcConvertsBetweenNumberBases()
		{
			Choose("Binary Operations");
			Type("Dec", "255");
			Ui.Click(Keypad.tbCalc);
			// 255 converts to 11111111, 377 and FF, and back from binary 1111 it gives 17, 15 and
			// F. Zero stays 0 in every base.
			Assert.Equal(new[] { "Bin=11111111", "Oct=377", "Dec=255", "Hex=FF" }, Values());

			Ui.Click(Keypad.tbClear);
			Type("Bin", "1111");
			Ui.Click(Keypad.tbCalc);
			Assert.Equal(new[] { "Bin=1111", "Oct=17", "Dec=15", "Hex=F" }, Values());

			Ui.Click(Keypad.tbClear);
			Type("Dec", "0");
			Ui.Click(Keypad.tbCalc);
			Assert.Equal(new[] { "Bin=0", "Oct=0", "Dec=0", "Hex=0" }, Values());
		}

		[Fact]
		public void ClearAccuracyAndACalcWithoutValue()
		{
			// as in a new process: no unit's box has had the focus yet
			CustomLabelTextBox.SelectedBox = null;
			Ui.Click(Keypad.tbClear);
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
				// At four decimals the mile gives 1609.3440.
				Assert.Equal("m=1609.3440", Values()[0]);
			}
			finally
			{
				// Two decimals come back even if the assertion fails.
				SetAccuracy(2);
			}

			Ui.Click(Keypad.tbClear);
			Assert.All(Values(), value => Assert.EndsWith("=", value));
		}

		[Fact]
		public void RegisterRefusesAWrongKeyAndTheTrialGoesOn()
		{
			Ui.Field<MenuItem>(form, "menuItem2").PerformClick();
			RegisterForm register = Ui.OpenForm<RegisterForm>();
			using (MessageBoxes boxes = new MessageBoxes())
			{
				foreach (string key in new[] { "123456789012", "ABCDEFGHIJKL" })
				{
					Ui.Field<TextBox>(register, "txtKey").Text = key;
					Ui.Click(Ui.Field<Button>(register, "btnRegister"));
				}
				// Both a twelve-digit key and a twelve-letter key are refused, the trial key
				// stays, and conversion still works.
				Assert.Equal(new[] { "The registration key is not valid.", "The registration key is not valid." }, boxes.Texts);
			}
			register.Close();

			Assert.Equal("TRIAL", TrialKey(false).GetValue("KEY"));
			Choose("Length");
			Type("km", "1");
			Ui.Click(Keypad.tbCalc);
			Assert.Equal("m=1000.00", Values()[0]);
		}

		[Fact]
		public void MeasuresViewChoosesTheUnitsACategoryShows()
		{
			// a fresh start, no category picked: the view opens on Acceleration, which the main form shows
			CategoryView view = Open<CategoryView>("menuCategoryView");
			Assert.Equal("Acceleration", Ui.Field<ComboBox>(view, "comboBox1").Text);
			Assert.Equal(5, Ui.Field<ListBox>(view, "listBox1").Items.Count);
			Ui.Click(Ui.Field<Button>(view, "btnCancel"));

			Choose("Length");
			view = Open<CategoryView>("menuCategoryView");
			// the view opens on the main form's category
			Assert.Equal(8, Ui.Field<ListBox>(view, "listBox1").Items.Count);
			foreach (string code in new[] { "km", "mi" })
			{
				Select(Ui.Field<ListBox>(view, "listBox1"), code);
				Ui.Click(Ui.Field<Button>(view, "btnAdd"));
			}
			Ui.Click(Ui.Field<Button>(view, "btnOK"));

			// The added km and mi show in reverse order, and converting 1 km fills only these two.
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
	
		[Fact]
		public void AddSavesACustomCategoryAndRefusesWrongInput()
		{
			AddCategory add = Open<AddCategory>("menuAdd");
			using (MessageBoxes boxes = new MessageBoxes())
			{
				// The messages come in this order: empty fields, the name of a built-in category,
				// a coefficient that is no number, and a category with one unit. Nothing is saved
				// at any step.
				Ui.Click(Ui.Field<Button>(add, "button1"));
				AddUnits("Length", "a", "1").Dispose();
				AddUnits("Money", "EUR", "one").Dispose();
				// The last refused form stays open in add, so the test can add USD to it and save.
				Ui.Click(Ui.Field<Button>(add = AddUnits("Money", "EUR", "1"), "btnOK"));
				Assert.Equal(new[] { "Please fill in the measure unit and its coefficient.", "A category with this name already exists.",
					"The coefficient must be a number.", "A category needs at least two measure units." }, boxes.Texts);
			}
			Assert.Empty(CustomFile());

			Ui.Field<TextBox>(add, "txtDetail").Text = "USD";
			Ui.Field<TextBox>(add, "txtFactor").Text = "0.9";
			Ui.Click(Ui.Field<Button>(add, "button1"));
			Ui.Click(Ui.Field<Button>(add, "btnOK"));

			// the units are saved and shown in the order they were added
			Assert.Equal(new[] { "Money:EUR=1", "Money:USD=0.9" }, CustomFile());
			// The main form now shows the new category.
			Assert.Equal(new[] { "EUR", "USD" }, Units.Select(unit => unit.Code));
		}

		[Fact]
		public void AddEditsTheUnitTappedInItsGridBeforeSaving()
		{
			AddCustom("Money", "EUR", "1", "USD", "0.9");
			AddCategory add = AddUnits("Beer", "Pint", "1", "USD", "0.5");
			DataGrid grid = Ui.Field<DataGrid>(add, "dataGrid");
			// rename USD, change Pint, then the renamed unit again: each edit keeps to its own row and category
			foreach (string[] edit in new[] { new[] { "1", "Litre", "0.568" }, new[] { "0", "Pint", "1.1" }, new[] { "1", "Litre", "0.57" } })
			{
				// Each edit picks its row by CurrentRowIndex and taps the grid, which loads that
				// row. button1 then changes that row instead of adding a new one.
				grid.CurrentRowIndex = int.Parse(edit[0]);
				Ui.Click(grid);
				Ui.Field<TextBox>(add, "txtDetail").Text = edit[1];
				Ui.Field<TextBox>(add, "txtFactor").Text = edit[2];
				Ui.Click(Ui.Field<Button>(add, "button1"));
			}
			Assert.Equal(new[] { "Pint=1.1", "Litre=0.57" }, ((DataView)grid.DataSource).Cast<DataRowView>().Select(row => row[0] + "=" + row[1]));
			Ui.Click(Ui.Field<Button>(add, "btnOK"));

			// Money, saved first, is untouched by the edits made to Beer's USD row.
			Assert.Equal(new[] { "Money:EUR=1", "Money:USD=0.9", "Beer:Pint=1.1", "Beer:Litre=0.57" }, CustomFile());
		}

		[Fact]
		public void TheCustomCategoriesCheckBoxListsThemAndCalcConvertsInOne()
		{
			CheckBox custom = Ui.Field<CheckBox>(form, "checkBox1");
			// an empty category file lists none and is let go, so the next save can write it
			File.WriteAllBytes(Config.projectDirectory + "\\category.bin", new byte[0]);
			using (MessageBoxes boxes = new MessageBoxes())
			{
				custom.Checked = true;
				Assert.Equal("There are no custom categories.", boxes.All);
			}
			AddCustom("Money", "EUR", "1", "USD", "0.9");
			AddCustom("Beer", "Pint", "1", "Litre", "0.568");
			custom.Checked = true;

			// The combo box lists the custom categories by name, Beer before Money, and not in the
			// order they were added.
			Assert.Equal(new[] { "Beer", "Money" }, Combo.Items.Cast<DataRowView>().Select(row => (string)row["Name"]));
			Choose("Money");
			Type("EUR", "10");
			Ui.Click(Keypad.tbCalc);
			// 10 EUR at factors 1 and 0.9 gives 9.00 USD.
			Assert.Equal(new[] { "EUR=10.00", "USD=9.00" }, Values());
		}

		[Fact]
		public void EditChangesACustomCategory()
		{
			AddCustom("Money", "EUR", "1", "USD", "0.9");
			EditCategory edit = Open<EditCategory>("menuEdit");
			TreeView tree = Ui.Field<TreeView>(edit, "treeView");
			// Money's second unit, USD, is the selected node.
			tree.SelectedNode = tree.Nodes[0].Nodes[1];
			TextBox factor = Ui.Field<TextBox>(edit, "txtFactor");
			// a coefficient that is no number is refused: the tree keeps the old one and nothing is marked saved
			using (MessageBoxes boxes = new MessageBoxes())
			{
				Ui.Focus(factor);
				factor.Text = "x";
				// The factor is checked when its box loses focus. "x" is refused and nothing is
				// marked saved, so OK then asks for a save.
				Ui.Raise(factor, "OnLostFocus");
				Ui.Click(Ui.Field<Button>(edit, "btnSave"));
				Ui.Click(Ui.Field<Button>(edit, "btnOK"));
				Assert.Equal(new[] { "The coefficient must be a number.", "Please save the changes first." }, boxes.Texts);
			}
			Assert.Equal("0.9", tree.SelectedNode.Nodes[0].Text);
			Ui.Focus(factor);
			factor.Text = "0.8";
			Ui.Raise(factor, "OnLostFocus");
			// the factor was changed: a unit renamed to another one's name is still refused
			using (MessageBoxes boxes = new MessageBoxes())
			{
				Ui.Field<TextBox>(edit, "txtDetail").Text = "EUR";
				Ui.Click(Ui.Field<Button>(edit, "btnSave"));
				// Renaming to a unit that already exists is refused, even after a valid factor
				// change.
				Assert.Equal("This measure unit already exists.", boxes.All);
			}
			Ui.Field<TextBox>(edit, "txtDetail").Text = "USD";
			Ui.Click(Ui.Field<Button>(edit, "btnSave"));
			// a unit added to the chosen category joins it, though the category's name box was changed and not saved
			tree.SelectedNode = tree.Nodes[0];
			Ui.Field<TextBox>(edit, "txtCategory").Text = "Cash";
			Ui.Field<TextBox>(edit, "txtDetail").Text = "GBP";
			factor.Text = "1.2";
			Ui.Click(Ui.Field<Button>(edit, "btnAddDetail"));
			Ui.Click(Ui.Field<Button>(edit, "btnOK"));

			// GBP joins Money, not "Cash", ahead of the existing units, and USD keeps the 0.8
			// saved earlier.
			Assert.Equal(new[] { "Money:GBP=1.2", "Money:EUR=1", "Money:USD=0.8" }, CustomFile());
		}

		[Fact]
		public void DeleteRemovesACustomCategoryAndBothSayWhenThereIsNone()
		{
			using (MessageBoxes boxes = new MessageBoxes())
			{
				Ui.Field<MenuItem>(form, "menuEdit").PerformClick();
				Ui.Field<MenuItem>(form, "menuDelete").PerformClick();
				// With no custom categories, Edit and Delete each give the same message.
				Assert.Equal(new[] { "There are no custom categories.", "There are no custom categories." }, boxes.Texts);
			}
			AddCustom("Money", "EUR", "1", "USD", "0.9");
			AddCustom("Beer", "Pint", "1", "Litre", "0.568");

			DeleteCategory delete = Open<DeleteCategory>("menuDelete");
			TreeView tree = Ui.Field<TreeView>(delete, "treeView");
			// Undo leaves no category chosen: deleting one does nothing
			tree.SelectedNode = tree.Nodes[1];
			// After Undo no category is selected, so Delete removes nothing and both nodes stay.
			Ui.Click(Ui.Field<Button>(delete, "btnUndo"));
			Ui.Click(Ui.Field<Button>(delete, "btnDelCategory"));
			Assert.Equal(2, tree.Nodes.Count);
			tree.SelectedNode = tree.Nodes[0];
			Ui.Click(Ui.Field<Button>(delete, "btnDelCategory"));
			Ui.Click(Ui.Field<Button>(delete, "btnOK"));

			// Node 0 is Money, the first one added, so only Beer is saved.
			Assert.Equal(new[] { "Beer:Pint=1", "Beer:Litre=0.568" }, CustomFile());
		}

		[Fact]
		public void LanguagesSwitchTheTextsOfTheFormsThatReadThem()
		{
			Ui.Field<MenuItem>(form, "lngGerman").PerformClick();
			try
			{
				Assert.Equal("Datei", Ui.Field<MenuItem>(form, "menuFile").Text);
				Assert.Equal("Maßeinheiten", Ui.Field<Label>(form, "lblMeasures").Text);
				using (AddCategory add = Open<AddCategory>("menuAdd"))
					Assert.Equal("Kategoriename", Ui.Field<Label>(add, "lblCategoryName").Text);
			}
			finally
			{
				// English comes back even if an assertion fails.
				Ui.Field<MenuItem>(form, "lngEnglish").PerformClick();
			}
			Assert.Equal("File", Ui.Field<MenuItem>(form, "menuFile").Text);
		}

		[Fact]
		public void HelpAndAboutExtractTheirPagesAndExitRemovesThemAndCloses()
		{
			string help = Path.Combine(Config.localPath, "Languages", "HelpEnglish");
			Ui.Field<MenuItem>(form, "menuHelp").PerformClick();
			Ui.Field<MenuItem>(form, "menuAbout").PerformClick();

			// The help and about pages are written out under the English help folder.
			Assert.Contains("zennoDor Convert", File.ReadAllText(Path.Combine(help, "introduction.htm")));
			Assert.True(File.Exists(Path.Combine(help, "convert_help.htm")));
			Ui.Field<MenuItem>(form, "menuExit").PerformClick();
			// Exit deletes that folder again and disposes the main form.
			Assert.False(Directory.Exists(help));
			Assert.True(form.IsDisposed);
		}
	}
}
