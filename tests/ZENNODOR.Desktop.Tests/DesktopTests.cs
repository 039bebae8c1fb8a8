/*
 * Runs the desktop suite as a user would. Each test installs fresh host and device databases,
 * starts the zennoDor Bundle (TelriLix.FrmContainer) and drives the converter form through its
 * private fields. BundleTests owns the install, the bundle's lifetime and the error list.
 * Application.ThreadException is subscribed before the bundle starts, so an exception thrown in
 * any event handler, which the message loop would only report, fails the test when Dispose runs.
 * DesktopTests adds helpers that read the converter's measure rows, type on its keypad and click
 * its menus and buttons, and each test then runs one job end to end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

namespace ZENNODOR.Tests
{
	/// <summary>
	/// A test that runs the suite as users do: a fresh install (host and device databases), then the
	/// zennoDor Bundle; an event handler's exception, which the message loop only reports, fails it.
	/// </summary>
	public abstract class BundleTests : IDisposable
	{
		/// <summary>
		/// The process id keeps the temporary install folder of concurrent test runs apart.
		/// </summary>
		internal static readonly string Base = Path.Combine(Path.GetTempPath(), "zennodor-tests-" + Process.GetCurrentProcess().Id);
		internal static readonly string Mdb = Path.Combine(Base, "iFDConvert", "measures.mdb");
		/// <summary>
		/// The device database lives at an absolute path on this same machine, so the host and the
		/// device share one file system.
		/// </summary>
		internal const string Sdf = "/Program Files/ZENNODOR/GalsaLio/measures.sdf";
		readonly List<Exception> errors = new List<Exception>();
		protected TelriLix.FrmContainer bundle;

		protected BundleTests()
		{
			// The install comes before Start so the bundle reads the new databases, and the
			// handler is attached before Start so errors raised while the forms load are caught
			// too.
			Install();
			Application.ThreadException += OnError;
			bundle = Start();
		}

		/// <summary>Fresh databases and language.xml, laid out and registered by the README's install step.</summary>
		internal static void Install()
		{
			// The loop walks up from the test assembly's folder until it reaches the folder that
			// holds run/install.sh.
			string root = Path.GetDirectoryName(typeof(BundleTests).Assembly.Location);
			while (!File.Exists(Path.Combine(root, "run", "install.sh")))
				root = Path.GetDirectoryName(root);
			// The old databases and language.xml are deleted so the script lays out new ones, and
			// a test's changes never carry over to the next.
			File.Delete(Mdb);
			File.Delete(Sdf);
			File.Delete(Path.Combine(Base, "Languages", "language.xml"));
			ProcessStartInfo install = new ProcessStartInfo("bash", "\"" + Path.Combine(root, "run", "install.sh") + "\" \"" + Base + "\"");
			install.UseShellExecute = false;
			Process process = Process.Start(install);
			process.WaitForExit();
			// A failing install script stops the test here, before any form is built on a
			// half-made install.
			Assert.Equal(0, process.ExitCode);
			// the program's shortcut starts it in its folder
			Environment.CurrentDirectory = Path.Combine(Base, "iFDConvert");
		}

		/// <summary>
		/// Each call opens and closes its own SQLite connection and returns the first column of the
		/// first row; for UPDATE, INSERT or DELETE the test ignores the result. Both measures.mdb
		/// and the device's measures.sdf are opened this way.
		/// </summary>
		internal static object Scalar(string db, string sql)
		{
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + db))
			{
				conn.Open();
				return new SqliteCommand(sql, conn).ExecuteScalar();
			}
		}

		protected static TelriLix.FrmContainer Start()
		{
			TelriLix.FrmContainer bundle = new TelriLix.FrmContainer();
			bundle.Show();
			return bundle;
		}

		void OnError(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			errors.Add(e.Exception);
		}

		public virtual void Dispose()
		{
			// The handler is detached before the forms are disposed, and DoEvents runs the events
			// still queued. Only then are the collected errors checked.
			Application.ThreadException -= OnError;
			bundle.Dispose();
			Application.DoEvents();
			Assert.Empty(errors);
		}

		protected Form Converter
		{
			// The bundle opens the converter as its first MDI child.
			get { return bundle.MdiChildren[0]; }
		}

		internal static void Toolbar(Form form, int index)
		{
			// The toolbar's protected OnButtonClick is called through reflection, which raises
			// ButtonClick for the button at that index just as a click would.
			ToolBar toolBar = Ui.Field<ToolBar>(form, "toolBar1");
			typeof(ToolBar).GetMethod("OnButtonClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(toolBar.Buttons[index]) });
		}
	}

	/// <summary>The desktop converter's jobs, run from the zennoDor Bundle.</summary>
	public class DesktopTests : BundleTests
	{
		Control[] Details
		{
			// The converter keeps one control per shown measure in arrDetails, and the order there
			// is the order that Values reports.
			get { return Ui.Field<Control[]>(Converter, "arrDetails"); }
		}

		TextBox Box(string code)
		{
			// Single requires exactly one detail with that code, so a measure that is hidden or
			// duplicated throws here.
			return Ui.Field<TextBox>(Details.Single(detail => Ui.Field<string>(detail, "m_sCode") == code), "txtBox");
		}

		string[] Values()
		{
			return Details.Select(detail => Ui.Field<string>(detail, "m_sCode") + "=" + Ui.Field<TextBox>(detail, "txtBox").Text).ToArray();
		}

		void ChooseTopic(int topic)
		{
			Ui.Field<ComboBox>(Converter, "cbTopics").SelectedValue = topic;
		}

		/// <summary>The user clicks a measure's field and types the value on the keypad.</summary>
		void Type(string code, string value)
		{
			Ui.Focus(Box(code));
			foreach (char key in value)
				Ui.Click(Ui.Field<Control>(Converter, "kbd").Controls.Cast<Button>().Single(button => button.Text == key.ToString()));
		}

		void Answer()
		{
			Ui.Click(Ui.Field<Control>(Converter, "imageButton1"));
		}

		void Menu(string item)
		{
			Ui.Field<MenuItem>(Converter, item).PerformClick();
		}

		void Toolbar(int index)
		{
			Toolbar(bundle, index);
		}

		[Fact]
		public void TheBundleOpensTheConverterAndItsToolbarOpensTheSuitesPrograms()
		{
			// At start the bundle holds only the converter. Toolbar button 2 opens a second child,
			// and button 0 points to a program that the install leaves out.
			Assert.Equal(new[] { "CalcMeasures" }, bundle.MdiChildren.Select(child => child.Name));
			Toolbar(2);
			Assert.Equal(2, bundle.MdiChildren.Length);
			using (MessageBoxes boxes = new MessageBoxes())
			{
				Toolbar(0);
				Assert.Equal("This program is not installed.", boxes.All);
			}
		}

		[Fact]
		public void TheAnswerButtonConvertsByFactor()
		{
			Type("km", "1");
			Answer();

			// One kilometre at the default three decimals with padding: every value keeps three
			// decimals and apostrophe grouping, for example 0.621 mi and 1'093.613 yd.
			Assert.Equal(new[] { "m=1'000.000", "km=1.000", "cm=100'000.000", "mm=1'000'000.000", "mi=0.621", "yd=1'093.613", "ft=3'280.840", "in=39'370.079" }, Values());

			// typed on the keyboard, a comma turns into the point and the typing goes on after it
			foreach (Control detail in Details)
				Ui.Field<TextBox>(detail, "txtBox").Text = "";
			// Every box is emptied first because Answer refuses to run when more than one measure
			// holds a value. The typed comma then becomes a point, so 1,5 km gives 1'500.000 m.
			foreach (string key in new[] { "1", ",", "5" })
				Box("km").SelectedText = key;
			Answer();
			Assert.Equal("m=1'500.000", Values()[0]);
		}

		[Fact]
		public void PressingAMeasuresNameFitsItToTheWholeName()
		{
			Control detail = Details[0];
			Label name = Ui.Field<Label>(Ui.Field<Control>(detail, "lab1"), "labRef");
			foreach (string press in new[] { "OnMouseDown", "OnMouseUp" })
			{
				typeof(Control).GetMethod(press, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(name, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
				// Pressing the name widens the detail to 112 pixels plus 7 per code character, so
				// the code "m" gives 119. Releasing it sets the width back to 154.
				Assert.Equal(press == "OnMouseDown" ? 112 + Ui.Field<string>(detail, "m_sCode").Length * 7 : 154, detail.Width);
			}
		}

		[Fact]
		public void ATopicGrownPastFifteenMeasuresAsksWhichToShowThenShowsThemOnce()
		{
			// a sync with the Pocket PC brought Length to 16 measures shown
			Scalar(Mdb, "INSERT INTO measures_details SELECT cmeasure_code || 'x', cmeasure_name, 'm', ffactor, inr + 8, 0, 0, 1, 1, '', '' FROM measures_details WHERE itopic = 1");
			using (new MessageBoxes())
			using (new Dialogs("Settings", settings =>
			{
				ListView measures = (ListView)settings.Controls.Cast<Control>().Single(control => control is ListView);
				// The test unchecks "mix", the copy of "mi", which leaves fifteen shown measures.
				measures.Items.Cast<ListViewItem>().Single(item => item.SubItems[1].Text == "mix").Checked = false;
				settings.Close();
			}))
			using (new Dialogs("SyncForm", sync => sync.Close()))
				Menu("miBackup");
			// After the sync, the fifteen chosen measures must each appear once, with no leftover
			// controls from the sixteen-measure layout.
			Assert.Equal(15, Details.Length);
			// the bundle loads the converter from its install folder, so its Detail may not be this build's type
			Assert.Equal(15, Converter.Controls.Cast<Control>().Count(control => control.GetType().FullName == "VelteZa.Detail"));
		}

		[Fact]
		public void TemperatureConvertsThroughItsFormulas()
		{
			ChooseTopic(9);
			Type("C", "100");
			Answer();

			Assert.Equal(new[] { "K=373.150", "C=100.000", "F=212.000", "R=671.670", "Re=80.000" }, Values());
		}

		[Fact]
		public void AccuracyAndCommaAlignChangeTheDigits()
		{
			// One click up moves the accuracy from three decimals to four, and unchecking
			// cbAddNulls drops the trailing zeros.
			Ui.Click(Ui.Field<Control>(Ui.Field<Control>(Converter, "spnbtn"), "btnUp"));
			Ui.Field<CheckBox>(Converter, "cbAddNulls").Checked = false;
			Type("mi", "1");
			Answer();

			// The filter keeps m, km and mi. 1.609344 km rounds to 1.6093 at four decimals,
			// 1'609.344 m already fits, and mi shows as plain 1 without padding.
			Assert.Equal(new[] { "m=1'609.344", "km=1.6093", "mi=1" }, Values().Where((value, i) => i < 2 || i == 4));
		}

		[Fact]
		public void OnlyOneFilledMeasureConverts()
		{
			Type("km", "1");
			Answer();
			using (MessageBoxes boxes = new MessageBoxes())
			{
				// The first Answer filled every box, so a second one finds many values and
				// refuses.
				Answer();
				Assert.Equal("Choose only one measure from which to convert.", boxes.All);
			}
		}

		[Fact]
		public void SettingsHideAMeasureAndSaveTheStateForTheNextStart()
		{
			using (new Dialogs("Settings", settings =>
			{
				ListView measures = (ListView)settings.Controls.Cast<Control>().Single(control => control is ListView);
				// Hiding "mi" and checking the dialog's single check box come before Close, so
				// that Close applies both.
				measures.Items.Cast<ListViewItem>().Single(item => item.SubItems[1].Text == "mi").Checked = false;
				settings.Controls.OfType<CheckBox>().Single().Checked = true;
				settings.Close();
			}))
				Menu("miSettings");
			Assert.DoesNotContain("mi", Values().Select(value => value.Split('=')[0]));

			ChooseTopic(9);
			// Topic 9 and one click down (from three decimals to two) are the state that must come
			// back after the restart.
			Ui.Click(Ui.Field<Control>(Ui.Field<Control>(Converter, "spnbtn"), "btnDown"));
			Menu("miExit");
			bundle.Dispose();

			bundle = Start();
			Assert.Equal(9, Ui.Field<ComboBox>(Converter, "cbTopics").SelectedValue);
			// The spin control's type is not referenced directly, so its GetValue is called
			// through reflection.
			Assert.Equal(2, Ui.Field<Control>(Converter, "spnbtn").GetType().GetMethod("GetValue").Invoke(Ui.Field<Control>(Converter, "spnbtn"), null));
		}

		[Fact]
		public void RegisterRefusesAWrongKeyAndTheTrialStartsOnTheFirstLoad()
		{
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio");
			// The first load writes KEY = TRIAL and today's day, which is why this holds right
			// after the install.
			Assert.Equal("TRIAL", key.GetValue("KEY"));
			Assert.Equal(DateTime.Now.Day, key.GetValue("Install Day"));

			using (MessageBoxes boxes = new MessageBoxes())
			using (new Dialogs("register", register =>
			{
				Ui.Field<RadioButton>(register, "rbSProg").Checked = true;
				Ui.Field<TextBox>(register, "txtKey").Text = "1234";
				Ui.Field<TextBox>(register, "txtKey1").Text = "5678";
				Ui.Field<TextBox>(register, "txtKey2").Text = "9012";
				Ui.Field<Button>(register, "butOK").PerformClick();
				// A wrong key leaves the dialog open with a message, and the registry still holds
				// TRIAL afterwards.
				Assert.True(register.Visible);
				register.Close();
			}))
			{
				Menu("miRegister");
				Assert.Equal("The key is not valid.", boxes.All);
			}
			Assert.Equal("TRIAL", key.GetValue("KEY"));
		}

		[Fact]
		public void AfterTheTrialTheConverterClosesWhenTheRegisterDialogClosesWithoutAKey()
		{
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\IFDAPPS\\GalsaLio", true);
			DateTime installed = DateTime.Now.AddDays(-7);
			// Putting the install date seven days back makes the next start find the trial over.
			key.SetValue("Install Day", installed.Day);
			key.SetValue("Install Month", installed.Month);
			key.SetValue("Install Year", installed.Year);
			try
			{
				bundle.Dispose();
				using (MessageBoxes boxes = new MessageBoxes())
				using (Dialogs register = new Dialogs("register", dialog => dialog.Close()))
				{
					// The new bundle shows the register dialog once, and closing it without a key
					// closes the converter without any message box.
					bundle = Start();
					Application.DoEvents();
					Assert.Equal(1, register.Shown);
					Assert.Empty(boxes.Texts);
				}
				Assert.Empty(bundle.MdiChildren);
			}
			finally
			{
				// Today's date goes back in even if an assertion failed, so a later start in this
				// process is not refused.
				key.SetValue("Install Day", DateTime.Now.Day);
				key.SetValue("Install Month", DateTime.Now.Month);
				key.SetValue("Install Year", DateTime.Now.Year);
			}
		}

		[Fact]
		public void ClosingWithNoTopicChosenClosesTheBundle()
		{
			// Escape in the topic box: Mono's combo box then has no item selected
			ComboBox topics = Ui.Field<ComboBox>(Converter, "cbTopics");
			// Escape goes to the combo box's inner text box through its protected OnKeyPress,
			// which leaves no topic selected.
			typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(Ui.Field<Control>(topics, "textbox_ctrl"), new object[] { new KeyPressEventArgs((char)Keys.Escape) });
			Assert.Null(topics.SelectedValue);
			using (MessageBoxes boxes = new MessageBoxes())
			{
				// With no topic chosen, closing must neither show a message nor stop the close.
				bundle.Close();
				Assert.Empty(boxes.Texts);
			}
			Assert.True(bundle.IsDisposed);
		}

		[Fact]
		public void EditCopiesAndPastesTheFocusedMeasure()
		{
			Type("km", "12");
			TextBox km = Box("km");
			km.Focus();
			km.SelectAll();
			// Cut and Paste act on the focused measure's text box, so the whole "12" leaves it and
			// then comes back.
			Menu("miCut");
			Assert.Equal("", km.Text);
			Menu("miPaste");
			Assert.Equal("12", km.Text);
		}

		[Fact]
		public void AboutOpensAndExitCloses()
		{
			using (Dialogs about = new Dialogs("About", dialog => dialog.Close()))
			{
				Menu("miAbout");
				Assert.Equal(1, about.Shown);
			}
			Form converter = Converter;
			// Exit disposes the converter form itself; the form is read before Exit because it
			// leaves bundle.MdiChildren.
			Menu("miExit");
			Assert.True(converter.IsDisposed);
		}
	}
}
