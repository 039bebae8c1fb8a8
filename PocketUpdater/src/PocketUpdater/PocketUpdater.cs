using System;
using System.IO;
using System.Data;
using System.Data.SqlServerCe;
using System.Windows.Forms;

namespace PocketUpdater
{
	/// <summary>
	/// Pocket Updater offers users with mobile computers the ability
	/// to update their compact database file data with Host computer data
	/// </summary>
	class PocketUpdater
	{
		/// <summary>
		/// args[0] is the database key and args[1] is the mode, "write" or "overwrite". Any other
		/// mode does nothing. Fewer than two arguments makes args[1] throw, and the catch below
		/// shows the message.
		/// </summary>
		public static void Main(string[] args)
		{
			try
			{
				if(args[1] == "write")
				{
					// this method will export an XML file that will be placed in the root directory of the pocket
					// computer. The XML file will contain the data from the database file destined to be overwritten.
					if(!writeXML(args[0]))
					{
						MessageBox.Show("There has been a problem exporting database file to Host PC.");
						// Leaves an empty file at the XML path, so the file exists even when the
						// export failed.
						File.Create(Globals.XMLFile).Close();
					}
				}
			
				if(args[1] == "overwrite")
					// this method will restore the database file from the exported XML file (containing data from host computer)
					overwriteDB(args[0]);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		// method returning all database tables to XML format
		private static bool writeXML(string dbName)
		{
			try
			{
				//create new dataset object
				DataSet ds = new DataSet();
				//create new dataAdapter object
				SqlCeDataAdapter adapter = new SqlCeDataAdapter();
				//create new connection object
				SqlCeConnection Conn = new SqlCeConnection(Globals.strConn(dbName));
				//create new string for the select command
				string[] selStr = Globals.dbTableNames(dbName);
				string strCommand =  "Select * from ";
				//fill each tables into dataset
				for (int i =0; i < selStr.Length; i++)
				{
					adapter.SelectCommand = new SqlCeCommand(strCommand + selStr[i], Conn);
					// The table is added under its database name before Fill, so rows land in a
					// DataSet table of the same name and are written out under it.
					ds.Tables.Add(selStr[i]);
					adapter.Fill(ds, selStr[i]);

				}

				//write to xml from dataset
				ds.WriteXml(Globals.XMLFile);

				return true;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "writeXML");
				return false;
			}
		}

		#region Old
		// method updating the database file
		private static bool UpdateDB(string dbName)
		{
			try
			{
				//create a DataSet
				DataSet ds = new DataSet();
				//read from XML file and write dataset
				ds.ReadXml(Globals.XMLFile);
				//create a new Adapter
				SqlCeDataAdapter adapter = new SqlCeDataAdapter();
				//create a new Connection
				SqlCeConnection Conn = new SqlCeConnection(Globals.strConn(dbName));

				string[] selStr = Globals.dbTableNames(dbName);

				// Delete tables from database before writing xml fields:
				for(int k = 0; k < ds.Tables.Count; k++)
				{
					if(!DeleteAllFromTbl(ds.Tables[k].TableName, dbName))
					{
						MessageBox.Show("Error Deleting Table " + ds.Tables[k].TableName);
						return false;
					}

				}


				for (int i = 0; i < ds.Tables.Count; i++)
				{
					// writing xml fields into database tables
					for(int j = 0; j < ds.Tables[i].Rows.Count; j++)
					{
						//Writing XML document schema
						ds.WriteXmlSchema(@"\Program Files\ZENNODOR\XMLSchema.xsd");
						
						// writing Insert Commands for all columns of each table

						// INSERT INTO [table_name] ([field names]) values (@[parameters matching field names])

						// Build INSERT statement string
						string strInsert = @"INSERT INTO " + ds.Tables[i].TableName + " (";
					
						// Build fields part of statement string
						for(int s = 0; s < ds.Tables[i].Columns.Count; s++)
							strInsert = strInsert + ds.Tables[i].Columns[s].ColumnName + ",";

						strInsert = strInsert.Remove(strInsert.Length - 1, 1);

						strInsert = strInsert + ") VALUES(";

						for(int t = 0; t < ds.Tables[i].Columns.Count; t++)
							strInsert = strInsert + "?,";

						strInsert = strInsert.Remove(strInsert.Length - 1, 1);

						strInsert = strInsert + ") ";
											
						// SQL CE Insert Command object
						SqlCeCommand insComm = new SqlCeCommand(strInsert, Conn);

						// Adding parameters to Insert Command
						for(int n = 0; n < ds.Tables[i].Columns.Count; n++)
							insComm.Parameters.Add(new SqlCeParameter("@" + ds.Tables[i].Columns[n].ColumnName, ds.Tables[i].Columns[n].ColumnName));

						adapter.InsertCommand = insComm;

						adapter.Update(ds, ds.Tables[i].TableName);
					}
				}

				return true;
			}
			catch(SqlCeException ex)
			{
				MessageBox.Show(ex.Message);
				return false;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				return false;
			}
		}
		#endregion

		/// <summary>
		/// The table name is bracket-quoted with ']' doubled, so "a]b" becomes [a]]b]. Uses its own
		/// connection, which is closed in finally. Only SqlCeException becomes false, and other
		/// exceptions propagate.
		/// </summary>
		private static bool DeleteAllFromTbl(string tbl, string dbName)
		{
			string strCmd = "DELETE FROM [" + tbl.Replace("]", "]]") + "]";

			SqlCeConnection Conn = new SqlCeConnection(Globals.strConn(dbName));
			SqlCeCommand cmd = new SqlCeCommand(strCmd, Conn);

			try
			{
				Conn.Open();
				SqlCeDataReader myReader = cmd.ExecuteReader();
				myReader.Close();

				return true;
			}
			catch(SqlCeException e)
			{
				MessageBox.Show(e.Message, "DeleteAllFromTbl");
				return false;
			}
			finally
			{
				if (Conn.State == ConnectionState.Open)
					Conn.Close();
			}
		}

		/// <summary>
		/// Order matters: back up the file first, then empty every table named in the XML, then
		/// insert all XML rows. If the backup fails, nothing is touched. Any later failure copies
		/// the backup back and deletes it.
		/// </summary>
		private static bool overwriteDB(string dbName)
		{
			SqlCeConnection Conn = null;
			try
			{
				// backing up database file in error the database file is corrupt
				try
				{
					File.Copy(Globals.DbFileName(dbName), Globals.strDbFileBACKUP(dbName), true);
				}
				catch(Exception)
				{
					MessageBox.Show("Please close all applications that might use the database file and run Sync process again.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); 
					
					return false;
				}

				Cursor.Current = Cursors.WaitCursor;
				
				//create a DataSet
				DataSet ds = new DataSet();
				//read from XML file and write dataset
				ds.ReadXml(Globals.XMLFile);
				//create a new Adapter
				SqlCeDataAdapter adapter = new SqlCeDataAdapter();
				//create a new Connection
				Conn = new SqlCeConnection(Globals.strConn(dbName));

				string[] selStr = Globals.dbTableNames(dbName);

				// Delete tables from database before writing xml fields:
				for(int k = 0; k < ds.Tables.Count; k++)
				{
					// Earlier tables may already be empty at this point, so a failed delete
					// restores the whole file from the backup.
					if(!DeleteAllFromTbl(ds.Tables[k].TableName, dbName))
					{
						MessageBox.Show("Error Deleting Table " + ds.Tables[k].TableName);
						MessageBox.Show("Database not successfully synchronized. Please close all applications that might use the database file and run Sync process again.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); 
						File.Copy(Globals.strDbFileBACKUP(dbName), Globals.DbFileName(dbName), true);
						File.Delete(Globals.strDbFileBACKUP(dbName));
						return false;
					}
				}

				
				// Inserting into XML fields into database tables
				Conn.Open();

				for (int i = 0; i < ds.Tables.Count; i++)
				{
					for(int j = 0; j < ds.Tables[i].Rows.Count; j++)
					{
						//writing Insert Commands for all columns of each table

						// INSERT INTO [table_name] ([field names]) values (@[parameters matching field names])

						// SQL CE Insert Command object
						SqlCeCommand insComm = new SqlCeCommand();

						// Build INSERT statement string
						string strInsert = @"INSERT INTO [" + ds.Tables[i].TableName.Replace("]", "]]") + "] (";
					
						// Build fields part of statement string
						for(int s = 0; s < ds.Tables[i].Columns.Count; s++)
							strInsert = strInsert + "[" + ds.Tables[i].Columns[s].ColumnName.Replace("]", "]]") + "],";

						strInsert = strInsert.Remove(strInsert.Length - 1, 1);

						strInsert = strInsert + ") VALUES (";


						// Build statement values for insert
						for(int u = 0; u < ds.Tables[i].Columns.Count; u++)
						{
							strInsert = strInsert + "@p" + u.ToString() + ",";

							// String columns are passed as text. Other columns keep the DataSet's
							// value type.
							if(ds.Tables[i].Columns[u].DataType.ToString() == "System.String")
								insComm.Parameters.Add(new SqlCeParameter("@p" + u.ToString(), ds.Tables[i].DefaultView[j][ds.Tables[i].Columns[u].ColumnName].ToString()));
							else
								insComm.Parameters.Add(new SqlCeParameter("@p" + u.ToString(), ds.Tables[i].DefaultView[j][ds.Tables[i].Columns[u].ColumnName]));
						}

						strInsert = strInsert.Remove(strInsert.Length - 1, 1);

						strInsert = strInsert + ")";

						insComm.CommandText = strInsert;
						insComm.Connection = Conn;
						insComm.ExecuteNonQuery();

					}
				}

				Conn.Close();

				Cursor.Current = Cursors.Default;

				// Only FileNotFoundException is handled here. Other delete errors reach the outer
				// catch.
				try
				{
					File.Delete(Globals.strDbFileBACKUP(dbName));
					File.Delete(Globals.XMLFile);
				}
				catch(FileNotFoundException)
				{
					MessageBox.Show("Backup database file not found.", "Info");
				}
				
				MessageBox.Show("Database successfully synchronized.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); 

				return true;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "overwriteDB");
				MessageBox.Show("Database not successfully synchronized. Please close all applications that might use the database file and run Sync process again.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); 
				// Closed before the backup is copied back over the database file it has open.
				if (Conn != null)
					Conn.Close();
				File.Copy(Globals.strDbFileBACKUP(dbName), Globals.DbFileName(dbName), true);
				File.Delete(Globals.strDbFileBACKUP(dbName));
				Cursor.Current = Cursors.Default;
				return false;
			}
		}
	}
}
