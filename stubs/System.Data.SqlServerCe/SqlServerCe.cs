// Stand-in for System.Data.SqlServerCe (SQL Server CE runs on Windows CE only).
// Only the members the suite calls; each hands on to SQLite through Mono.Data.Sqlite.
// The .sdf file is a SQLite database; SQLite's errors come out as SqlCeException.
// As SQL Server CE does, an open connection holds its .sdf: nothing may write over the file then.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public class SqlCeException : Exception
	{
		public SqlCeException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	public class SqlCeConnection
	{
		internal SqliteConnection Inner;
		string file;
		FileStream held;

		public SqlCeConnection(string connectionString)
		{
			file = RealPath(connectionString);
			// SQL Server CE opens only an existing database file
			Inner = new SqliteConnection("Data Source=" + file + ";FailIfMissing=True");
		}

		// takes "Data Source=" out of the connection string; SQLite does not see Mono's IOMAP
		internal static string RealPath(string connectionString)
		{
			foreach (string part in connectionString.Split(';'))
			{
				string[] pair = part.Split(new char[] {'='}, 2);
				if (pair.Length == 2 && pair[0].Trim().ToLower() == "data source")
					return Path.GetFullPath(pair[1].Trim().Trim('"').Replace('\\', Path.DirectorySeparatorChar));
			}
			throw new ArgumentException("No Data Source in the connection string.");
		}

		public ConnectionState State
		{
			get { return Inner.State; }
		}

		public void Open()
		{
			try
			{
				Inner.Open();
				held = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (SqliteException e)
			{
				throw new SqlCeException(e.Message, e);
			}
		}

		public void Close()
		{
			Inner.Close();
			if (held != null)
				held.Close();
			held = null;
		}
	}

	public class SqlCeParameter
	{
		public string ParameterName;
		public object Value;

		public SqlCeParameter(string parameterName, object value)
		{
			ParameterName = parameterName;
			Value = value;
		}
	}

	/// <summary>
	/// Only Close is given: unlike SqlCeDataReader, this class cannot read rows.
	/// </summary>
	public class SqlCeDataReader
	{
		internal SqliteDataReader Inner;

		internal SqlCeDataReader(SqliteDataReader inner)
		{
			Inner = inner;
		}

		public void Close()
		{
			Inner.Close();
		}
	}

	public class SqlCeCommand
	{
		/// <summary>
		/// These are public fields, unlike the properties of SqlCeCommand, and Parameters is a
		/// plain List rather than SqlCeParameterCollection.
		/// </summary>
		public string CommandText;
		public SqlCeConnection Connection;
		public List<SqlCeParameter> Parameters = new List<SqlCeParameter>();

		public SqlCeCommand()
		{
		}

		public SqlCeCommand(string commandText, SqlCeConnection connection)
		{
			CommandText = commandText;
			Connection = connection;
		}

		internal SqliteCommand ToSqlite()
		{
			SqliteCommand cmd = new SqliteCommand(CommandText, Connection.Inner);
			foreach (SqlCeParameter p in Parameters)
				cmd.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value));
			return cmd;
		}

		public int ExecuteNonQuery()
		{
			try
			{
				return ToSqlite().ExecuteNonQuery();
			}
			catch (SqliteException e)
			{
				throw new SqlCeException(e.Message, e);
			}
		}

		public SqlCeDataReader ExecuteReader()
		{
			try
			{
				return new SqlCeDataReader(ToSqlite().ExecuteReader());
			}
			catch (SqliteException e)
			{
				throw new SqlCeException(e.Message, e);
			}
		}
	}

	public class SqlCeDataAdapter
	{
		public SqlCeCommand SelectCommand;
		public SqlCeCommand InsertCommand;

		SqliteDataAdapter ToSqlite()
		{
			SqliteDataAdapter adapter = new SqliteDataAdapter();
			if (SelectCommand != null)
				adapter.SelectCommand = SelectCommand.ToSqlite();
			if (InsertCommand != null)
				adapter.InsertCommand = InsertCommand.ToSqlite();
			return adapter;
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			try
			{
				return ToSqlite().Fill(dataSet, srcTable);
			}
			catch (SqliteException e)
			{
				throw new SqlCeException(e.Message, e);
			}
		}

		public int Update(DataSet dataSet, string srcTable)
		{
			try
			{
				return ToSqlite().Update(dataSet, srcTable);
			}
			catch (SqliteException e)
			{
				throw new SqlCeException(e.Message, e);
			}
		}
	}
}
