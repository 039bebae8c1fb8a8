// Stand-in for the Microsoft Jet OLE DB provider (Access .mdb files, Windows only): the System.Data.OleDb
// classes the desktop converter calls, compiled into it (these source types win over System.Data's, CS0436).
// They hand on to SQLite through Mono.Data.Sqlite: measures.mdb is a SQLite file. As Jet does, they take
// positional ? parameters, answer Int32 for integer columns and COUNT, name a duplicated result column by its
// select-list expression, and report every error as OleDbException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Runtime.InteropServices;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public enum OleDbType
	{
		Integer = 3,
		Double = 5,
		WChar = 130,
		VarWChar = 202
	}

	public class OleDbException : ExternalException
	{
		public OleDbException(string message, Exception inner) : base(message, inner)
		{
		}

		internal static OleDbException From(SqliteException e)
		{
			return new OleDbException(e.Message, e);
		}
	}

	public class OleDbConnection : DbConnection
	{
		string connectionString = string.Empty;
		internal SqliteConnection Inner = new SqliteConnection();

		public OleDbConnection()
		{
		}

		public OleDbConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		// the Jet string's Data Source, as a real path: SQLite does not see Mono's IOMAP; Jet opens only an existing file
		public override string ConnectionString
		{
			get { return connectionString; }
			set
			{
				connectionString = value ?? string.Empty;
				foreach (string part in connectionString.Split(';'))
				{
					string[] pair = part.Split(new char[] { '=' }, 2);
					if (pair.Length == 2 && pair[0].Trim().ToLower() == "data source")
						Inner.ConnectionString = "Data Source=" + Path.GetFullPath(pair[1].Trim().Trim('"').Replace('\\', Path.DirectorySeparatorChar)) + ";FailIfMissing=True";
				}
			}
		}

		public override void Open()
		{
			try
			{
				Inner.Open();
			}
			catch (SqliteException e)
			{
				throw OleDbException.From(e);
			}
		}

		public override void Close()
		{
			Inner.Close();
		}

		public override ConnectionState State
		{
			get { return Inner.State; }
		}

		public override string Database
		{
			get { return Inner.Database; }
		}

		public override string DataSource
		{
			get { return Inner.DataSource; }
		}

		public override string ServerVersion
		{
			get { return Inner.ServerVersion; }
		}

		public override void ChangeDatabase(string databaseName)
		{
			Inner.ChangeDatabase(databaseName);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return Inner.BeginTransaction(isolationLevel);
		}

		protected override DbCommand CreateDbCommand()
		{
			return new OleDbCommand(null, this);
		}
	}

	public class OleDbParameter : DbParameter
	{
		public OleDbParameter()
		{
		}

		public OleDbParameter(string name, object value)
		{
			ParameterName = name;
			Value = value;
		}

		/// <summary>
		/// The data type is ignored in this stub, whereas the real OleDbParameter sets its
		/// OleDbType and DbType from it.
		/// </summary>
		public OleDbParameter(string name, OleDbType dataType)
		{
			ParameterName = name;
		}

		/// <summary>
		/// Here too the data type is dropped, unlike the real class, so DbType keeps its default.
		/// </summary>
		public OleDbParameter(string name, OleDbType dataType, int size, string sourceColumn)
		{
			ParameterName = name;
			Size = size;
			SourceColumn = sourceColumn;
		}

		public OleDbParameter(string name, OleDbType dataType, int size, ParameterDirection direction, bool isNullable,
			byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, object value)
			: this(name, dataType, size, sourceColumn)
		{
			Direction = direction;
			IsNullable = isNullable;
			SourceVersion = sourceVersion;
			Value = value;
		}

		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
		public override object Value { get; set; }

		/// <summary>
		/// Empty here, whereas the real ResetDbType returns the type to its default.
		/// </summary>
		public override void ResetDbType()
		{
		}
	}

	public class OleDbParameterCollection : DbParameterCollection
	{
		readonly List<OleDbParameter> items = new List<OleDbParameter>();

		public OleDbParameter Add(OleDbParameter value)
		{
			items.Add(value);
			return value;
		}

		public override int Add(object value)
		{
			items.Add((OleDbParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values)
		{
			foreach (object value in values)
				Add(value);
		}

		public override void Clear() { items.Clear(); }
		public override bool Contains(object value) { return items.Contains((OleDbParameter)value); }
		public override bool Contains(string value) { return IndexOf(value) != -1; }
		public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
		public override int Count { get { return items.Count; } }
		public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		protected override DbParameter GetParameter(int index) { return items[index]; }
		protected override DbParameter GetParameter(string name) { return items[IndexOf(name)]; }
		public override int IndexOf(object value) { return items.IndexOf((OleDbParameter)value); }
		public override int IndexOf(string name) { return items.FindIndex(p => p.ParameterName == name); }
		public override void Insert(int index, object value) { items.Insert(index, (OleDbParameter)value); }
		public override void Remove(object value) { items.Remove((OleDbParameter)value); }
		public override void RemoveAt(int index) { items.RemoveAt(index); }
		public override void RemoveAt(string name) { items.RemoveAt(IndexOf(name)); }
		protected override void SetParameter(int index, DbParameter value) { items[index] = (OleDbParameter)value; }
		protected override void SetParameter(string name, DbParameter value) { items[IndexOf(name)] = (OleDbParameter)value; }
		public override object SyncRoot { get { return items; } }
	}

	public class OleDbCommand : DbCommand
	{
		readonly OleDbParameterCollection parameters = new OleDbParameterCollection();
		SqliteCommand running;

		public OleDbCommand()
		{
		}

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			CommandText = commandText;
			Connection = connection;
		}

		public override string CommandText { get; set; }
		/// <summary>
		/// Stored but never passed to SQLite, so no timeout applies, whereas the real OleDbCommand
		/// defaults it to 30 seconds and enforces it.
		/// </summary>
		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; } = CommandType.Text;
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		public new OleDbConnection Connection { get; set; }
		public new OleDbParameterCollection Parameters { get { return parameters; } }

		protected override DbConnection DbConnection
		{
			get { return Connection; }
			set { Connection = (OleDbConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return parameters; }
		}

		/// <summary>
		/// The transaction set here is not handed to the SqliteCommand, unlike the real command,
		/// which runs within it.
		/// </summary>
		protected override DbTransaction DbTransaction { get; set; }

		// Jet's ? parameters go by position: SQLite gets them unnamed, in order
		SqliteCommand ToSqlite()
		{
			running = new SqliteCommand(CommandText, Connection.Inner);
			foreach (OleDbParameter p in parameters)
				running.Parameters.Add(new SqliteParameter { Value = p.Value ?? DBNull.Value });
			return running;
		}

		public override void Cancel()
		{
			if (running != null)
				running.Cancel();
		}

		/// <summary>
		/// Does nothing here, whereas the real Prepare has the provider compile the command.
		/// </summary>
		public override void Prepare()
		{
		}

		protected override DbParameter CreateDbParameter()
		{
			return new OleDbParameter();
		}

		public override int ExecuteNonQuery()
		{
			try
			{
				return ToSqlite().ExecuteNonQuery();
			}
			catch (SqliteException e)
			{
				throw OleDbException.From(e);
			}
		}

		public override object ExecuteScalar()
		{
			try
			{
				return OleDbDataReader.AsJet(ToSqlite().ExecuteScalar());
			}
			catch (SqliteException e)
			{
				throw OleDbException.From(e);
			}
		}

		public new OleDbDataReader ExecuteReader()
		{
			return (OleDbDataReader)ExecuteDbDataReader(CommandBehavior.Default);
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			try
			{
				return new OleDbDataReader(ToSqlite().ExecuteReader(behavior), CommandText);
			}
			catch (SqliteException e)
			{
				throw OleDbException.From(e);
			}
		}
	}

	// Jet lets other connections write while a reader is open; SQLite does not while its statement is active,
	// so the reader takes its rows when the command runs and lets SQLite's statement go
	public class OleDbDataReader : DbDataReader
	{
		readonly string[] sqliteNames;
		readonly string[] names;
		readonly Type[] types;
		readonly string[] typeNames;
		readonly DataTable schema;
		readonly List<object[]> rows = new List<object[]>();
		readonly int recordsAffected;
		int row = -1;
		bool closed;

		internal OleDbDataReader(SqliteDataReader inner, string commandText)
		{
			using (inner)
			{
				sqliteNames = new string[inner.FieldCount];
				types = new Type[sqliteNames.Length];
				typeNames = new string[sqliteNames.Length];
				for (int i = 0; i < sqliteNames.Length; i++)
				{
					sqliteNames[i] = inner.GetName(i);
					types[i] = inner.GetFieldType(i) == typeof(long) ? typeof(int) : inner.GetFieldType(i);
					typeNames[i] = inner.GetDataTypeName(i);
				}
				names = JetNames(sqliteNames, commandText);
				schema = names.Length > 0 ? inner.GetSchemaTable() : null;
				while (inner.Read())
				{
					object[] values = new object[names.Length];
					for (int i = 0; i < values.Length; i++)
						values[i] = AsJet(inner.GetValue(i));
					rows.Add(values);
				}
				recordsAffected = inner.RecordsAffected;
			}
		}

		// Jet names a column that appears twice in a result by its select-list expression (A.cmeasure_code,
		// B.cmeasure_code), where SQLite gives the bare column name
		static string[] JetNames(string[] sqlite, string commandText)
		{
			string[] names = (string[])sqlite.Clone();
			string sql = commandText.Trim();
			int from = sql.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase);
			if (!sql.StartsWith("SELECT ", StringComparison.OrdinalIgnoreCase) || from < 0)
				return names;
			string[] selectList = sql.Substring(7, from - 7).Split(',');
			if (selectList.Length != names.Length)
				return names;
			for (int i = 0; i < names.Length; i++)
				if (Array.FindAll(sqlite, name => name == sqlite[i]).Length > 1)
					names[i] = selectList[i].Trim();
			return names;
		}

		// Jet has no 64-bit integers: integer columns and COUNT come out as Int32
		internal static object AsJet(object value)
		{
			return value is long ? (object)Convert.ToInt32(value) : value;
		}

		object Value(int ordinal) { return rows[row][ordinal]; }

		public override object GetValue(int ordinal) { return Value(ordinal); }
		public override Type GetFieldType(int ordinal) { return types[ordinal]; }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(Value(ordinal)); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(Value(ordinal)); }
		public override string GetString(int ordinal) { return Convert.ToString(Value(ordinal)); }
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(Value(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(Value(ordinal)); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(Value(ordinal)); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(Value(ordinal)); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(Value(ordinal)); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(Value(ordinal)); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(Value(ordinal)); }
		public override char GetChar(int ordinal) { return Convert.ToChar(Value(ordinal)); }
		public override Guid GetGuid(int ordinal) { return (Guid)Value(ordinal); }
		/// <summary>
		/// Both throw in this stub, whereas the real reader copies bytes or characters out of the
		/// column.
		/// </summary>
		public override long GetBytes(int ordinal, long offset, byte[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
		public override long GetChars(int ordinal, long offset, char[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
		public override string GetDataTypeName(int ordinal) { return typeNames[ordinal]; }
		public override string GetName(int ordinal) { return names[ordinal]; }
		/// <summary>
		/// Searches the SQLite column names, not the ones GetName gives. It returns -1 for an
		/// unknown name, whereas the real reader throws IndexOutOfRangeException.
		/// </summary>
		public override int GetOrdinal(string name) { return Array.FindIndex(sqliteNames, column => string.Equals(column, name, StringComparison.OrdinalIgnoreCase)); }
		public override bool IsDBNull(int ordinal) { return Value(ordinal) is DBNull; }
		public override DataTable GetSchemaTable() { return schema; }
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
		public override int Depth { get { return 0; } }
		public override int FieldCount { get { return names.Length; } }
		public override bool HasRows { get { return rows.Count > 0; } }
		public override bool IsClosed { get { return closed; } }
		public override int RecordsAffected { get { return recordsAffected; } }
		/// <summary>
		/// Only sets the flag, so Read and the getters still answer afterwards, whereas the real
		/// reader throws once closed.
		/// </summary>
		public override void Close() { closed = true; }
		/// <summary>
		/// Always false here, so the later results of a batch are never reached, unlike the real
		/// reader.
		/// </summary>
		public override bool NextResult() { return false; }
		public override bool Read() { return ++row < rows.Count; }

		public override int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++)
				values[i] = GetValue(i);
			return count;
		}
	}

	public class OleDbDataAdapter : DbDataAdapter
	{
		public OleDbDataAdapter()
		{
		}

		public OleDbDataAdapter(string selectCommandText, OleDbConnection connection)
		{
			SelectCommand = new OleDbCommand(selectCommandText, connection);
		}

		public new OleDbCommand SelectCommand
		{
			get { return (OleDbCommand)base.SelectCommand; }
			set { base.SelectCommand = value; }
		}

		public new OleDbCommand InsertCommand
		{
			get { return (OleDbCommand)base.InsertCommand; }
			set { base.InsertCommand = value; }
		}

		public new OleDbCommand UpdateCommand
		{
			get { return (OleDbCommand)base.UpdateCommand; }
			set { base.UpdateCommand = value; }
		}

		public new OleDbCommand DeleteCommand
		{
			get { return (OleDbCommand)base.DeleteCommand; }
			set { base.DeleteCommand = value; }
		}
	}
}
