/*
 * Drives the Bundle's converter through its Modify menu and the Languages dialog as a user would,
 * then checks the boxes shown, the topic list, the database and the translated texts. Modify
 * selects a topic and clicks a menu item, while a Dialogs watcher runs the work on the
 * AddNewCategory dialog and closes it. Meanwhile a MessageBoxes collects the text of every box it
 * answers. AddData builds a custom Data category with Byte and Kilobyte, which later tests edit
 * and delete as topic 10.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ZENNODOR.Tests
{
	/// <summary>Modify > Add, Edit and Delete Category (AddNewCategory) and File > Languages, from the Bundle.</summary>
	public class CategoryTests : BundleTests
	{
		ComboBox Topics
		{
			get { return Ui.Field<ComboBox>(Converter, "cbTopics"); }
		}

		string[] TopicNames()
		{
			// The topic list is bound to data rows; each item's ctopic_name column is its shown
			// name.
			return Topics.Items.Cast<DataRowView>().Select(row => (string)row["ctopic_name"]).ToArray();
		}

		/// <summary>Opens a Modify dialog on a topic and works in it, answering its message boxes with OK (or the answer given).</summary>
		string[] Modify(string menu, int topic, Action<Form> work, DialogResult answer = DialogResult.OK)
		{
			Topics.SelectedValue = topic;
			// The box watcher starts first and is disposed last, so boxes raised while the dialog
			// works or closes are caught.
			using (MessageBoxes boxes = new MessageBoxes(answer))
			{
				// PerformClick blocks in the modal dialog; the watcher's timer runs the work
				// inside that loop and closes the dialog, which lets the click return.
				using (new Dialogs("AddNewCategory", dialog => { work(dialog); dialog.Close(); }))
					Ui.Field<MenuItem>(Converter, menu).PerformClick();
				return boxes.Texts.ToArray();
			}
		}

		/// <summary>Toolbar: new measure, then fill it in and save it.</summary>
		static void NewMeasure(Form dialog, string name, string abbreviation, string coefficient)
		{
			Toolbar(dialog, 0);
			Ui.Field<TextBox>(dialog, "tbExistingParam").Text = name;
			Ui.Field<TextBox>(dialog, "tbAbbreviation").Text = abbreviation;
			// A null coefficient leaves tbCoef as it is.
			if (coefficient != null)
				Ui.Field<TextBox>(dialog, "tbCoef").Text = coefficient;
			Toolbar(dialog, 4);
		}

		static void SelectRow(Form dialog, string abbreviation)
		{
			DataGrid grid = Ui.Field<DataGrid>(dialog, "dataGrid1");
			DataTable rows = (DataTable)grid.DataSource;
			// Select returns no row for an unknown abbreviation, and indexing it throws, which
			// fails the test.
			grid.CurrentRowIndex = rows.Rows.IndexOf(rows.Select("cmeasure_code = '" + abbreviation + "'")[0]);
		}

		static object Scalar(string sql)
		{
			return Scalar(Mdb, sql);
		}

		void AddData()
		{
			Modify("miAddCategory", 1, dialog =>
			{
				Ui.Field<TextBox>(dialog, "tbCategory").Text = "Data";
				Ui.Click(Ui.Field<Button>(dialog, "butAdd"));
				NewMeasure(dialog, "Byte", "B", null);
				NewMeasure(dialog, "Kilobyte", "kB", "1024");
			});
		}

		[Fact]
		public void AddCategoryWithItsMeasuresAndConvertInIt()
		{
			// Each wrong step leaves one box: an empty name, the duplicate Length, a 25-character
			// name, the coefficient "one" and the reused abbreviation B.
			string[] messages = Modify("miAddCategory", 1, dialog =>
			{
				TextBox name = Ui.Field<TextBox>(dialog, "tbCategory");
				Ui.Click(Ui.Field<Button>(dialog, "butAdd"));
				name.Text = "Length";
				Ui.Click(Ui.Field<Button>(dialog, "butAdd"));
				name.Text = "A name longer than twenty";
				Ui.Click(Ui.Field<Button>(dialog, "butAdd"));
				name.Text = "Data";
				Ui.Click(Ui.Field<Button>(dialog, "butAdd"));
				NewMeasure(dialog, "Byte", "B", null);
				NewMeasure(dialog, "Kilobyte", "kB", "one");
				// The rejected "one" left Kilobyte unsaved, so adding it again raises no duplicate
				// message.
				NewMeasure(dialog, "Kilobyte", "kB", "1024");
				NewMeasure(dialog, "Megabyte", "B", "1048576");
			});

			Assert.Equal(new[] { "Input a name for a new category.", "The name for the new category must be unique.",
				"The maximal lenght for new category's name can not exceed 20 symbols", "Insert the base value for category Data",
				"Insert a valid deciaml value for a coefficient.", "The input abbreviation for the new measure is already existing." }, messages);
			Assert.Contains("Data", TopicNames());
			// Converts inside the new category: 2 kB in the second row gives 2 × 1024 = 2048 B in
			// the first, shown as 2'048.000.
			Topics.SelectedValue = 10;
			Control[] details = Ui.Field<Control[]>(Converter, "arrDetails");
			Ui.Focus(Ui.Field<TextBox>(details[1], "txtBox"));
			Ui.Field<TextBox>(details[1], "txtBox").Text = "2";
			Ui.Click(Ui.Field<Control>(Converter, "imageButton1"));
			Assert.Equal("2'048.000", Ui.Field<TextBox>(details[0], "txtBox").Text);
		}

		[Fact]
		public void EditCategoryChangesAddsAndDeletesMeasuresButNotBuiltInOnes()
		{
			AddData();
			// a delete cancelled: the new measure after it starts as usual
			bool inserting = false;
			string[] messages = Modify("miEditCategory", 10, dialog =>
			{
				SelectRow(dialog, "kB");
				Toolbar(dialog, 2);
				Toolbar(dialog, 0);
				// labInsert is read while the dialog is still open and checked only after it
				// closes.
				inserting = Ui.Field<Label>(dialog, "labInsert").Visible;
			}, DialogResult.Cancel);
			Assert.Equal(new[] { "Are you sure you want to delete 'Kilobyte - kB' measure?" }, messages);
			Assert.True(inserting);

			// kB's coefficient 1000 reaches ffactor without an explicit save, the base B cannot be
			// deleted, and the newly added MB can.
			messages = Modify("miEditCategory", 10, dialog =>
			{
				NewMeasure(dialog, "Megabyte", "MB", "1048576");
				SelectRow(dialog, "kB");
				Ui.Field<TextBox>(dialog, "tbCoef").Text = "1000";
				SelectRow(dialog, "B");
				Toolbar(dialog, 2);
				SelectRow(dialog, "MB");
				Toolbar(dialog, 2);
			});
			Assert.Equal(new[] { "You can not delete the base value.", "Are you sure you want to delete 'Megabyte - MB' measure?" }, messages);
			Assert.Equal(1000.0, Scalar("SELECT ffactor FROM measures_details WHERE cmeasure_code = 'kB'"));
			// COUNT(*) comes back as a long, hence 0L.
			Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM measures_details WHERE cmeasure_code = 'MB'"));

			messages = Modify("miEditCategory", 1, dialog =>
			{
				// Temperature can't be chosen: the box goes back to Length
				ComboBox category = Ui.Field<ComboBox>(dialog, "cbCategory");
				category.SelectedValue = 9;
				Assert.Equal(1, category.SelectedValue);
				SelectRow(dialog, "km");
				// km is a built-in Length measure, so its delete is refused.
				Toolbar(dialog, 2);
			});
			Assert.Equal(new[] { "You cannot edit Category 'Temperature'.", "You can not delete built-in values." }, messages);

			using (MessageBoxes boxes = new MessageBoxes())
			{
				// No dialog watcher runs here, so the menu must refuse Temperature with a box
				// alone.
				Topics.SelectedValue = 9;
				Ui.Field<MenuItem>(Converter, "miEditCategory").PerformClick();
				Assert.Equal("You cannot edit Category 'Temperature'.", boxes.All);
			}
		}

		[Fact]
		public void DeleteCategoryRemovesACustomOneButNotABasicOne()
		{
			AddData();
			string[] messages = Modify("miDeleteCategory", 1, dialog =>
			{
				Ui.Click(Ui.Field<Button>(dialog, "butDelCat"));
				Ui.Field<ComboBox>(dialog, "cbCategory").SelectedValue = 10;
				Ui.Click(Ui.Field<Button>(dialog, "butDelCat"));
			});

			Assert.Equal(new[] { "You can not delete basic categories.", "Are you sure you want to delete category: 'Data?" }, messages);
			Assert.DoesNotContain("Data", TopicNames());
			// Deleting the category also removes its measures under topic id 10.
			Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM measures_details WHERE itopic = 10"));
		}
	
		void ChooseLanguage(string language)
		{
			using (new Dialogs("LanguageForm", languages =>
			{
				ListBox list = languages.Controls.OfType<ListBox>().Single();
				// The dialog's only list box must show both language dlls, and its only button is
				// OK.
				Assert.Equal(new object[] { "lngEnglish", "lngGerman" }, list.Items.Cast<object>());
				list.SelectedItem = language;
				languages.Controls.OfType<Button>().Single().PerformClick();
			}))
				Ui.Field<MenuItem>(Converter, "miLanguages").PerformClick();
		}

		[Fact]
		public void LanguagesChangeTheTextsOfTheConverterAndTheFormsItOpens()
		{
			ChooseLanguage("lngGerman");

			Assert.Equal("Datei", Ui.Field<MenuItem>(Converter, "miFile").Text);
			Assert.Equal("Genauigkeit", Ui.Field<Label>(Converter, "label1").Text);
			string settingsTitle = null;
			// The Settings dialog closes itself, so the menu click returns with its title
			// captured.
			using (new Dialogs("Settings", settings => { settingsTitle = settings.Text; settings.Close(); }))
				Ui.Field<MenuItem>(Converter, "miSettings").PerformClick();
			Assert.Equal("Einstellungen", settingsTitle);
			string title = null;
			Modify("miAddCategory", 1, dialog => title = dialog.Text);
			Assert.Equal("Neue Kategorie", title);
		}

		/// <summary>The menu bar the Bundle shows: its MDI child's menu, merged into it.</summary>
		string[] BundleMenu()
		{
			return Converter.MergedMenu.MenuItems.Cast<MenuItem>().Select(item => item.Text).ToArray();
		}

		[Fact]
		public void LanguagesChangeTheBundlesMenuAtOnce()
		{
			ChooseLanguage("lngGerman");
			Assert.Equal(new[] { "Datei", "Bearbeiten", "Ändern", "Hilfe" }, BundleMenu());
			// Switching back to English shows that the menu follows every change, not only the
			// first.
			ChooseLanguage("lngEnglish");
			Assert.Equal(new[] { "File", "Edit", "Modify", "Help" }, BundleMenu());
		}
	}
}
