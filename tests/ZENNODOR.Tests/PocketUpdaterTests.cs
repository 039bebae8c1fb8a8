/*
 * Runs PocketUpdater's entry point against a SQLite database rebuilt from measures.sql before each
 * test. It then checks the rows and files the program leaves and the message boxes it shows. The
 * write job exports measures_details and measures_topics to one DataSet XML file. The overwrite
 * job loads that file back, and afterwards neither the XML nor the backup file is left. A missing
 * or malformed XML leaves the original rows in place.
 */
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

namespace ZENNODOR.Tests
{
	/// <summary>PocketUpdater run as the desktop sync runs it on the device: "PocketUpdater measures write|overwrite".</summary>
	public class PocketUpdaterTests
	{
		const string Dir = "/Program Files/ZENNODOR/GalsaLio";
		const string Db = Dir + "/measures.sdf";
		const string Backup = Dir + "/measuresBACKUP.sdf";
		const string Xml = "/Program Files/ZENNODOR/XMLFilePocketDB.xml";
		const string NotSynchronized = "Database not successfully synchronized. Please close all applications that might use the database file and run Sync process again.";

		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts from a fresh database
		/// with no leftover XML or backup.
		/// </summary>
		public PocketUpdaterTests()
		{
			// a CE program has no current folder: its paths start at the root
			Environment.CurrentDirectory = "/";
			Directory.CreateDirectory(Dir);
			File.Delete(Db);
			File.Delete(Backup);
			File.Delete(Xml);
			// measures.sql is read from the test assembly's folder and run as one batch.
			Sql(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(PocketUpdaterTests).Assembly.Location), "measures.sql")));
		}

		static object Sql(string sql)
		{
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + Db))
			{
				conn.Open();
				// ExecuteScalar returns the first column of the first row, and each call opens and
				// closes its own connection.
				return new SqliteCommand(sql, conn).ExecuteScalar();
			}
		}

		static MessageBoxes Run(string job)
		{
			using (MessageBoxes boxes = new MessageBoxes())
			{
				// Main takes a single string array, so the array is wrapped in an object array;
				// the first argument names the database and the second names the job.
				typeof(PocketUpdater.Globals).Assembly.EntryPoint.Invoke(null, new object[] { new string[] { "measures", job } });
				return boxes;
			}
		}

		[Fact]
		public void WriteExportsBothTablesAsDataSetXml()
		{
			MessageBoxes boxes = Run("write");

			Assert.Empty(boxes.Texts);
			Assert.EndsWith("</NewDataSet>", File.ReadAllText(Xml).TrimEnd());
			DataSet ds = new DataSet();
			ds.ReadXml(Xml);
			Assert.Equal(Convert.ToInt32(Sql("SELECT COUNT(*) FROM measures_details")), ds.Tables["measures_details"].Rows.Count);
			Assert.Equal(Convert.ToInt32(Sql("SELECT COUNT(*) FROM measures_topics")), ds.Tables["measures_topics"].Rows.Count);
		}

		[Fact]
		public void OverwriteReplacesTheRowsWithTheXmls()
		{
			Run("write");
			DataSet ds = new DataSet();
			ds.ReadXml(Xml);
			DataTable details = ds.Tables["measures_details"];
			// The factor is written as text, which is how the XML holds values; the checks below
			// show that overwrite stores it as a real again.
			details.Select("cmeasure_code = 'mi'")[0]["ffactor"] = "1609.35";
			details.Rows.Remove(details.Select("cmeasure_code = 'in'")[0]);
			ds.WriteXml(Xml);

			MessageBoxes boxes = Run("overwrite");

			Assert.Equal("Database successfully synchronized.", boxes.All);
			Assert.Equal(1609.35, Sql("SELECT ffactor FROM measures_details WHERE cmeasure_code = 'mi'"));
			Assert.Equal(0L, Sql("SELECT COUNT(*) FROM measures_details WHERE cmeasure_code = 'in'"));
			// SQLite's typeof gives each value's storage class, so this counts any row whose
			// factor or number was stored as something other than a real or an integer.
			Assert.Equal(0L, Sql("SELECT COUNT(*) FROM measures_details WHERE typeof(ffactor) <> 'real' OR typeof(inr) <> 'integer'"));
			Assert.Equal("(#X) + 273.15", Sql("SELECT tempFormula FROM measures_details WHERE cmeasure_code = 'C'"));
			Assert.False(File.Exists(Xml));
			Assert.False(File.Exists(Backup));
		}

		[Fact]
		public void OverwriteRestoresTheBackupWhenTheXmlIsMissingOrWrong()
		{
			MessageBoxes boxes = Run("overwrite");
			Assert.Contains(NotSynchronized, boxes.Texts);
			// The count the rebuilt database starts with is unchanged after the failed overwrite.
			Assert.Equal(47L, Sql("SELECT COUNT(*) FROM measures_details"));

			Run("write");
			DataSet ds = new DataSet();
			ds.ReadXml(Xml);
			ds.Tables["measures_details"].Columns["inr"].ColumnName = "cwrong";
			ds.WriteXml(Xml);
			boxes = Run("overwrite");
			Assert.Contains(NotSynchronized, boxes.Texts);
			Assert.Equal(47L, Sql("SELECT COUNT(*) FROM measures_details"));
			Assert.Equal(9L, Sql("SELECT COUNT(*) FROM measures_topics"));
			Assert.False(File.Exists(Backup));
		}

		[Fact]
		public void AMissingDatabaseIsReported()
		{
			File.Delete(Db);

			MessageBoxes boxes = Run("write");
			Assert.Contains("There has been a problem exporting database file to Host PC.", boxes.Texts);
			// FileInfo.Length throws on a missing file, so this also shows that a failed write
			// still leaves an empty XML behind.
			Assert.Equal(0, new FileInfo(Xml).Length);

			boxes = Run("overwrite");
			Assert.Equal("Please close all applications that might use the database file and run Sync process again.", boxes.All);
			Assert.False(File.Exists(Db));

			// a call without its job is reported too
			using (boxes = new MessageBoxes())
				typeof(PocketUpdater.Globals).Assembly.EntryPoint.Invoke(null, new object[] { new string[] { "measures" } });
			Assert.Single(boxes.Texts);
		}
	}
}
