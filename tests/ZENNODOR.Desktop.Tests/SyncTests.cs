/*
 * Tests File > Synchronize DataBase, which copies data between the host's measures.mdb and the
 * device's measures.sdf. Each test changes one side with SQL, opens SyncForm from the converter's
 * miBackup menu, picks a direction, presses butSync and then reads both databases back. The device
 * side runs PocketUpdater as a separate process, so its results are polled for, and Dispose ends
 * the updater processes that the run started. The last tests call DBWrapper.overwriteDB and
 * SyncForm's XML check directly to cover their failure paths.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace ZENNODOR.Tests
{
	/// <summary>File > Synchronize DataBase between the host's measures.mdb and the Pocket PC's measures.sdf (the device is this machine).</summary>
	public class SyncTests : BundleTests
	{
		public override void Dispose()
		{
			// The base class first checks the recorded errors, and only then are the updater
			// processes cleaned up.
			base.Dispose();
			// the device's PocketUpdater waits on its own message box ("Database successfully synchronized."):
			// end those this run started, the test process's children
			string self = Process.GetCurrentProcess().Id.ToString();
			foreach (Process device in Process.GetProcesses())
			{
				try
				{
					string stat = File.ReadAllText("/proc/" + device.Id + "/stat");
					// In /proc/<pid>/stat the command name sits in parentheses and may contain
					// spaces or ')'. Cutting after the last ')' leaves the state first and the
					// parent pid second. Only children of this test process whose command line
					// names PocketUpdater.exe are killed.
					if (stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1] != self || !File.ReadAllText("/proc/" + device.Id + "/cmdline").Contains("PocketUpdater.exe"))
						continue;
					device.Kill();
					device.WaitForExit();
				}
				catch (IOException)
				{
				}
			}
		}

		static string Factor(string db, string code)
		{
			// The factor is formatted in the invariant culture, so 1609.35 reads "1609.35" under
			// any locale.
			return Convert.ToString(Scalar(db, "SELECT ffactor FROM measures_details WHERE cmeasure_code = '" + code + "'"), System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The device runs PocketUpdater on its own: wait until its database shows the value.</summary>
		static string DeviceFactor(string code, string expected)
		{
			// The check runs up to 100 times at 200 ms, about 20 seconds. The last read is
			// returned either way, so a timeout shows the value actually found.
			for (int i = 0; i < 100 && Factor(Sdf, code) != expected; i++)
				Thread.Sleep(200);
			return Factor(Sdf, code);
		}

		string[] Synchronize(string way, Action<Form> compared)
		{
			using (MessageBoxes boxes = new MessageBoxes())
			{
				using (new Dialogs("SyncForm", sync =>
				{
					Ui.Field<RadioButton>(sync, way).Checked = true;
					Ui.Field<Button>(sync, "butSync").PerformClick();
					// The callback runs while SyncForm is still open, after butSync, so it can
					// read the grid and press other buttons before the form closes.
					compared(sync);
					sync.Close();
				}))
					Ui.Field<MenuItem>(Converter, "miBackup").PerformClick();
				// Every message box text shown during the whole sync is returned in order.
				return boxes.Texts.ToArray();
			}
		}

		[Fact]
		public void HostToPocketOverwritesTheDeviceDatabase()
		{
			Scalar(Mdb, "UPDATE measures_details SET ffactor = 1609.35 WHERE cmeasure_code = 'mi'");

			string[] messages = Synchronize("rbDesk_Pocket", sync => { });

			// The host only starts the device side and reports that step; the new factor reaches
			// measures.sdf later, which DeviceFactor waits for.
			Assert.Equal(new[] { "Database on Pocket PC is now synchronizing. Follow the steps on your Pocket PC screen." }, messages);
			Assert.Equal("1609.35", DeviceFactor("mi", "1609.35"));
		}

		[Fact]
		public void PocketToHostOverwritesTheHostDatabase()
		{
			Scalar(Sdf, "UPDATE measures_details SET ffactor = 1609.0 WHERE cmeasure_code = 'mi'");
			// an earlier sync's XML is still on the device: the new one is waited for
			File.WriteAllText("/Program Files/ZENNODOR/XMLFilePocketDB.xml", "<NewDataSet>\n</NewDataSet>\n");

			string[] messages = Synchronize("rbPocket_desk", sync => { });

			Assert.Equal(new[] { "Host database is successfully synchronized." }, messages);
			Assert.Equal("1609", Factor(Mdb, "mi"));
			// The host takes the device's copy: mi becomes 1609, and the table keeps all 47
			// installed rows.
			Assert.Equal(47L, Scalar(Mdb, "SELECT COUNT(*) FROM measures_details"));
		}

		[Fact]
		public void CompareShowsTheDifferencesAndOverwriteMakesBothSidesAgree()
		{
			Scalar(Mdb, "UPDATE measures_details SET ffactor = 1609.35 WHERE cmeasure_code = 'mi'");
			// Only mi and yd differ in value on both sides. The deleted "in" and the new "zz"
			// exist on one side only and must not be listed as differences.
			Scalar(Sdf, "UPDATE measures_details SET ffactor = 1609.0 WHERE cmeasure_code IN ('mi', 'yd')");
			// a measure on one side only is copied to the other before the differences are listed
			Scalar(Sdf, "DELETE FROM measures_details WHERE cmeasure_code = 'in'");
			Scalar(Sdf, "INSERT INTO measures_details VALUES ('zz', 'Zed', 'm', 2.5, 9, 0, 0, 1, 1, '', '')");
			long hostOnlyCopied = 0;
			int differences = 0;
			Color[] colours = null;
			string[] targets = null;
			string[] headers = null;
			bool comboLeft = true;

			string[] messages = Synchronize("rbCompare", sync =>
			{
				DataGrid grid = Ui.Field<DataGrid>(sync, "dataGrid1");
				DataTable rows = (DataTable)grid.DataSource;
				differences = rows.Rows.Count;
				// The device lacks "in", so the host copies it to the device; this query counts it
				// in the host's Pocket_ copy of the device table while the form is open.
				hostOnlyCopied = (long)Scalar(Mdb, "SELECT COUNT(*) FROM Pocket_measures_details WHERE cmeasure_code = 'in'");
				// Row 0 is read at column 0 (first group of four) and column 4 (second group), and
				// the two groups get their own colours.
				colours = new[] { 0, 4 }.Select(column => (Color)sync.GetType().GetMethod("MyGetColorRowCol").Invoke(sync, new object[] { 0, column })).ToArray();
				// the user picks each row's TARGET in the grid's combo box
				ComboBox target = Ui.Field<ComboBox>(grid.TableStyles[0].GridColumnStyles["TARGET"], "ColumnComboBox");
				foreach (string[] choice in new[] { new[] { "mi", "To Host PC" }, new[] { "yd", "To Pocket PC" } })
				{
					// The current cell is moved to the row of each measure's TARGET column before
					// the combo box value is set. mi takes the device's 1609 to the host, and yd
					// takes the host's 0.9144 to the device.
					grid.CurrentCell = new DataGridCell(rows.Rows.IndexOf(rows.Select("[A.cmeasure_code] = '" + choice[0] + "'")[0]), rows.Columns.IndexOf("TARGET"));
					target.SelectedItem = choice[1];
				}
				targets = rows.Rows.Cast<DataRow>().Select(row => row["A.cmeasure_code"] + ":" + row["TARGET"]).ToArray();
				headers = grid.TableStyles[0].GridColumnStyles.Cast<DataGridColumnStyle>().Select(column => column.HeaderText + "/" + column.Width).ToArray();
				Ui.Field<Button>(sync, "butOverwrite").PerformClick();
				// the user clicks Overwrite while the combo box still stands over the last TARGET chosen
				comboLeft = target.Visible;
			});

			// Two rows are listed, because the one-side rows were copied before the comparison.
			Assert.Equal(2, differences);
			Assert.Equal(new[] { "Abbreviation/75", "Name/100", "Factor/70", "Category/75", "Abbreviation/75", "Name/100", "Factor/70", "Category/75", "TARGET/75" }, headers);
			Assert.False(comboLeft);
			Assert.Equal(new[] { "mi:To Host PC", "yd:To Pocket PC" }, targets.OrderBy(target => target));
			Assert.Equal(new[] { Color.LightYellow, Color.LightSkyBlue }, colours);
			Assert.Equal(new[] { "Database on Pocket PC is now synchronizing. Follow the steps on your Pocket PC screen.", "The databases are compared successfully. \r\nFollow the steps on your Pocket PC screen." }, messages.Distinct());
			Assert.Equal(1L, hostOnlyCopied);
			// After Overwrite, zz has reached the host, in and yd have reached the device, and mi
			// agrees at 1609 on both sides.
			Assert.Equal("2.5", Factor(Mdb, "zz"));
			Assert.Equal("0.0254", DeviceFactor("in", "0.0254"));
			Assert.Equal("1609", Factor(Mdb, "mi"));
			Assert.Equal("0.9144", Factor(Mdb, "yd"));
			Assert.Equal("0.9144", DeviceFactor("yd", "0.9144"));
			Assert.Equal("1609", Factor(Sdf, "mi"));
			// closing the form empties the Pocket_ tables
			Assert.Equal(0L, Scalar(Mdb, "SELECT COUNT(*) FROM Pocket_measures_details"));
		}
	
		[Fact]
		public void OverwriteDBRestoresItsBackupWhenATableCannotBeEmptiedOrFilled()
		{
			string location = Path.Combine(Base, "iFDConvert");
			DataSet xml = new DataSet();
			xml.Tables.Add("measures_details").Columns.Add("cmeasure_code");
			// No host table is called no_such_table, so emptying it fails. The first run checks
			// that this failure restores the backup and reports both messages.
			xml.Tables.Add("no_such_table").Columns.Add("cmeasure_code");
			xml.Tables[0].Rows.Add("mi");
			xml.Tables[1].Rows.Add("mi");
			xml.WriteXml(Path.Combine(location, "XMLFilePocketDB.xml"));

			using (MessageBoxes boxes = new MessageBoxes())
			{
				Assert.False(new LorvaVex.DBWrapper(0, location, "measures").overwriteDB());
				// Skip(1) passes over the first box, and the two errors follow. The host still has
				// all 47 rows and no backup file is left behind.
				Assert.Equal(new[] { "Error Deleting Table no_such_table", "Sync Operation can not be executed." }, boxes.Texts.Skip(1));
			}
			Assert.Equal(47L, Scalar(Mdb, "SELECT COUNT(*) FROM measures_details"));
			Assert.False(File.Exists(Path.Combine(location, "measuresBACKUP.mdb")));

			// both tables empty, but their rows lack the columns the host tables need
			xml.Tables[1].TableName = "measures_topics";
			xml.WriteXml(Path.Combine(location, "XMLFilePocketDB.xml"));
			using (MessageBoxes boxes = new MessageBoxes())
			{
				Assert.False(new LorvaVex.DBWrapper(0, location, "measures").overwriteDB());
				Assert.Equal(new[] { "Error Filling Host Tables", "Sync Operation can not be executed." }, boxes.Texts.Skip(1));
			}
			Assert.Equal(47L, Scalar(Mdb, "SELECT COUNT(*) FROM measures_details"));
			Assert.Equal(9L, Scalar(Mdb, "SELECT COUNT(*) FROM measures_topics"));
			Assert.False(File.Exists(Path.Combine(location, "measuresBACKUP.mdb")));
		}

		[Fact]
		public void AnXmlWithoutItsClosingTagIsCorrupt()
		{
			string xml = Path.Combine(Base, "iFDConvert", "XMLFilePocketDB.xml");
			// isXMLFileCorrupt is private and is called through reflection on a new SyncForm.
			System.Reflection.MethodInfo isCorrupt = typeof(LorvaVex.SyncForm).GetMethod("isXMLFileCorrupt", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			using (LorvaVex.SyncForm sync = new LorvaVex.SyncForm())
			{
				File.WriteAllText(xml, "<NewDataSet>\n  <measures_details>\n");
				// A file that stops before </NewDataSet> counts as corrupt, while an empty but
				// closed data set does not.
				Assert.Equal(true, isCorrupt.Invoke(sync, new object[] { xml }));
				File.WriteAllText(xml, "<NewDataSet>\n</NewDataSet>\n");
				Assert.Equal(false, isCorrupt.Invoke(sync, new object[] { xml }));
			}
		}
	}
}
