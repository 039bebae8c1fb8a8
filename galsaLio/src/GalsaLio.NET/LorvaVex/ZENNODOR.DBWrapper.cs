/*
 * Wraps a Jet .mdb database through OLE DB to exchange measure and topic tables with XML files and
 * to merge rows between paired tables. Work happens only when the type is 0, and the constructor
 * builds the connection, adapter and command only then. Methods open and close the shared
 * m_OleConn themselves, while ExecuteSQL and TopicExisting open separate connections with the same
 * string, so they can run while a reader holds the shared one. overwriteDB chains the others: it
 * clears tables, runs FillHostTables from the pocket XML, then runs INSERT...SELECT. Failures show
 * a message box and come back as false or an empty DataSet.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
namespace LorvaVex
{
		public class DBWrapper{
		/// <summary>
		/// 0 selects Jet; for any other value the constructor leaves the connection, adapter and
		/// command null, so members that use them without checking the type fail.
		/// </summary>
		private int m_iDBType=0;
		private OleDbConnection m_OleConn;
		private OleDbDataAdapter m_OleDAdapter;

		private OleDbCommand m_OleCmd;

		private OleDbDataReader m_OleDataReader;
		private string m_sDBName=string.Empty;
		private string m_sLocation=string.Empty;		
		DataBaseDescription dbDescr;
		public DBWrapper(int DBType,string DBLocation,string DBName)
		{
			m_sDBName=DBName;
			dbDescr=new DataBaseDescription(DBName);
			m_sLocation=DBLocation;
			if(DBType==0){
				m_iDBType=0;
				m_OleConn=new OleDbConnection();
				// Builds the quoted path DBLocation\DBName.mdb; for location "D:\db" and name
				// "conv" the source is D:\db\conv.mdb.
				m_OleConn.ConnectionString="Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=1;"+
		   "Data Source=\"" + DBLocation + @"\" + DBName + ".mdb\";Jet OLEDB:Engine Type=5;Provider=\"Microsoft.Jet.OLEDB.4.0\";"+
					"Jet OLEDB:System database=;Jet OLEDB:SFP=False;persist security info=False;"+
					"Extended Properties=;Mode=Share Deny None;Jet OLEDB:Encrypt Database=False;"+
					"Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;"+
					"Jet OLEDB:Compact Without Replica Repair=False;User ID=Admin;Jet OLEDB:Global Bulk Transactions=1";
				m_OleDAdapter=new OleDbDataAdapter();
				m_OleCmd=new OleDbCommand();
			}

		}
		#region Properties		
		public int DBType{
			get{return m_iDBType;}
			set{m_iDBType=value;}
		}		
		public OleDbConnection OleConn{
			get{return m_OleConn;}
			set{m_OleConn=value;}
		}
		public OleDbDataAdapter  OleDAdapter{
			get{return m_OleDAdapter;}
			set{m_OleDAdapter=value;}
		}
		/// <summary>
		/// Throws when m_OleCmd is null; methods that run SQL assign a new m_OleCmd, so text set
		/// here is lost after them.
		/// </summary>
		public string OleCmdString{
			get{return m_OleCmd.CommandText;}
			set{m_OleCmd.CommandText=value;}
		}		
		#endregion
		public void createXMLPocketDB(string Target)
		{
			DataSet dsDB=new DataSet();
			try{
				if(m_iDBType==0){
					string[] dbTableNames=new string[0];
					// Target "Host" queries the tables of dbTableNames and "Pocket" those of
					// dbEmptyTableNames; any other value writes an XML file with no tables.
					if(Target=="Host")dbTableNames=dbDescr.dbTableNames();
					if(Target=="Pocket")dbTableNames=dbDescr.dbEmptyTableNames();
					string sSelect="Select * from ";
					string[] alist=dbDescr.dbTableNames();
					for(int i=0;i<dbTableNames.Length;i++){		
						m_OleDAdapter.SelectCommand = new OleDbCommand(sSelect+dbTableNames[i],m_OleConn);
						// Rows of the i-th queried table are stored under the i-th dbTableNames
						// name, so the lists must line up; a queried list longer than dbTableNames
						// makes indexing throw into the error box.
						dsDB.Tables.Add(alist[i]);
						m_OleDAdapter.Fill(dsDB,alist[i]);
					}					
					dsDB.WriteXml(m_sLocation +"\\"+dbDescr.XMLFilePocketDB);									
				}
			}
			catch(Exception ex){
				MessageBox.Show(ex.Message,"createXML");	
			}			
		}
		/// <summary>
		/// Writes every table of dbTableNames under its own name; returns true even when the type
		/// is not 0 and nothing is written.
		/// </summary>
		public bool createXMLHostDB()
		{
			DataSet dsDB=new DataSet();
			try{
				if(m_iDBType==0){
					string[] dbTableNames=dbDescr.dbTableNames();
					string sSelect="Select * from ";
					for(int i=0;i<dbTableNames.Length;i++){		
						m_OleDAdapter.SelectCommand = new OleDbCommand(sSelect+dbTableNames[i],m_OleConn);
						dsDB.Tables.Add(dbTableNames[i]);
						m_OleDAdapter.Fill(dsDB,dbTableNames[i]);
					}					
					dsDB.WriteXml(m_sLocation +"\\"+dbDescr.XMLFileHostDB );										
				}
				return true;
			}
			catch(Exception ex){
				MessageBox.Show(ex.Message,"createXML");	
				return false;
			}			
		}
		public bool overwriteDB(){				
			if(m_iDBType==0){
				// The backup is made before the try, so a failed copy throws to the caller instead
				// of showing a message.
				File.Copy(m_sLocation+"\\"+m_sDBName+".mdb",m_sLocation+"\\"+m_sDBName+"BACKUP.mdb",true);
				try{
                    Cursor.Current = Cursors.WaitCursor;
					DataSet dsVals=new DataSet();
					dsVals.ReadXml(m_sLocation +"\\"+dbDescr.XMLFilePocketDB);					
					string[] dbTableNames=dbDescr.dbTableNames();

					// The XML tables carry dbTableNames names when written by createXMLPocketDB,
					// so this empties those tables; on the first failure the backup is copied back
					// and removed.
					for(int i=0;i<dsVals.Tables.Count;i++){
						if(!DeleteAllFromTbl(dsVals.Tables[i].TableName,m_sDBName)){
							MessageBox.Show("Error Deleting Table "+dsVals.Tables[i].TableName,"overwriteDB");							
							MessageBox.Show("Sync Operation can not be executed."  ,"Info",MessageBoxButtons.OK,MessageBoxIcon.Error);
                            File.Copy(m_sLocation + "\\" + m_sDBName + "BACKUP.mdb", m_sLocation + "\\" + m_sDBName +
							    ".mdb",true);
							File.Delete(m_sLocation+"\\"+m_sDBName+"BACKUP.mdb");
							return false;
						}
					}
					// FillHostTables rereads the same XML into the dbEmptyTableNames tables, then
					// the two statements append all rows of Pocket_measures_details and
					// Pocket_measures_topics to measures_details and measures_topics.
					if(!FillHostTables())throw new Exception("Error Filling Host Tables");
					string SQL="INSERT INTO measures_details SELECT * FROM Pocket_measures_details";
					if(!ExecuteSQL(SQL))throw new Exception("Error Filling Host Tables");
					SQL="INSERT INTO measures_topics SELECT * FROM Pocket_measures_topics";
					if(!ExecuteSQL(SQL))throw new Exception("Error Filling Host Tables");
					
					File.Delete(m_sLocation+"\\"+m_sDBName+"BACKUP.mdb");
                    Cursor.Current = Cursors.Default;
					return true;
				}
				catch(Exception ex){
					MessageBox.Show(ex.Message,"overwriteDB -> ACCESS");	
					MessageBox.Show("Sync Operation can not be executed." ,"Info", MessageBoxButtons.OK, MessageBoxIcon.Error);	
					// Any exception restores the .mdb from the backup, undoing the deletes and
					// inserts made so far, then removes the backup.
					File.Copy(m_sLocation+"\\"+m_sDBName+"BACKUP.mdb",m_sLocation+"\\"+m_sDBName+".mdb",true);
					File.Delete(m_sLocation+"\\"+m_sDBName+"BACKUP.mdb");	
                    Cursor.Current = Cursors.Default;
					return false;
				}
				finally{
					if(m_OleConn.State == ConnectionState.Open)m_OleConn.Close();
				}
			}			
			// Type 1 and every other type return true without touching any file.
			if(m_iDBType==1){/*IF THE DATABASE TYPE IS SQL SEVER*/
				return true;
			}
			return true;
		}//end function overwriteDB()
		
		/// <summary>
		/// The shared connection must be closed on entry, since Open throws on an open connection;
		/// finally closes it again.
		/// </summary>
		public bool DeleteAllFromTbl(string tbl,string dbName)
		{			
			string sSQL="DELETE FROM "+tbl;

			try{		
				m_OleCmd=new OleDbCommand(sSQL,m_OleConn);			
				m_OleConn.Open();
				m_OleCmd.ExecuteReader();
				return true;				
			}//End try
			catch(Exception ex){
				MessageBox.Show(ex.Message,"DeleteAllFromTbl");
				return false;
			}
			finally{
				if(m_OleConn.State == ConnectionState.Open)m_OleConn.Close();
			}
		}
		/// <summary>
		/// For each table in the pocket XML, the table at the same index in dbEmptyTableNames is
		/// emptied and its schema is loaded by a SELECT that now returns no rows. One new row is
		/// added per XML row, with values copied by column position, and Update pushes the added
		/// rows through getInsertCommand. XML and database columns must be in the same order, and
		/// the database table may not have more columns than the XML one, or indexing throws.
		/// </summary>
		public bool FillHostTables(){
			if(m_iDBType==0){
				try{
                    Cursor.Current = Cursors.WaitCursor;
                    DataSet dsVals = new DataSet();
					dsVals.ReadXml(m_sLocation +"\\"+dbDescr.XMLFilePocketDB);
					string[] dbTableNames=dbDescr.dbEmptyTableNames();
					for(int i=0;i<dsVals.Tables.Count;i++){
						if(!DeleteAllFromTbl(dbTableNames[i],m_sDBName)){			
							MessageBox.Show("Error Deleting Table "+dbTableNames[i],"overwriteDB");	
							return false;
						}
					}
					DataSet ds=new DataSet();
					for(int p=0;p<dsVals.Tables.Count;p++){
						// Fill without a table name adds a table named Table; clearing first keeps
						// Tables[0] the current table on each pass.
						ds.Tables.Clear();
						OleDAdapter.SelectCommand=new OleDbCommand("SELECT * FROM " + dbTableNames[p], OleConn);
						OleDAdapter.Fill(ds);
						for(int i=0;i<dsVals.Tables[p].Rows.Count;i++){							
							// The table was just emptied, so the row added here sits at index i
							// and the loop below fills it.
							ds.Tables[0].Rows.Add(ds.Tables[0].NewRow());
							for(int ciclu=0;ciclu<ds.Tables[0].Columns.Count;ciclu++){
								ds.Tables[0].Rows[i][ciclu]=dsVals.Tables[p].Rows[i][ciclu];	
							}
						}
						OleDAdapter.InsertCommand=getInsertCommand(dbTableNames[p]);
						OleDAdapter.Update(ds);
					}														
					return true;
				}
				catch(Exception ex){
					MessageBox.Show(ex.Message,"FillHostTables");	
					return false;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns one row per cmeasure_code present in both detail tables whose name, factor or
		/// topic differ, with both topic names joined in; a code with factor 1 in measures_details
		/// and 2 in the pocket table yields one row. Errors give an empty DataSet.
		/// </summary>
		public DataSet DSPopulate()
		{
			DataSet ds=new DataSet();
			try{
				string SQL = "SELECT A.cmeasure_code, A.cmeasure_name, A.ffactor, C.ctopic_name, B.cmeasure_code, B.cmeasure_name, B.ffactor, D.ctopic_name "+  
				"FROM measures_details AS A, Pocket_measures_details AS B, measures_topics AS C, Pocket_measures_topics AS D "+
				"WHERE A.cmeasure_code=B.cmeasure_code And (B.cmeasure_name<>A.cmeasure_name OR B.ffactor<>A.ffactor OR B.itopic<>A.itopic) "+  
				"And C.itopic_id=A.itopic And D.itopic_id=B.itopic";

				m_OleCmd=new OleDbCommand(SQL,m_OleConn);
				m_OleConn.Open();
				m_OleDAdapter.SelectCommand = m_OleCmd;
				m_OleDAdapter.Fill(ds);
				return ds;
				
			}//End try
			catch(Exception ex){
				MessageBox.Show(ex.Message,"DSPopulate");
				return ds;
			}
			finally{
				if(m_OleConn.State == ConnectionState.Open)m_OleConn.Close();
			}			
		}

		/// <summary>
		/// Reads FROM rows whose cmeasure_code is absent from TO and, for each row, makes sure its
		/// topic exists in the TO topics table before copying the row. The reader keeps the shared
		/// connection open, so inserts go through ExecuteSQL's own connection. The first failure
		/// returns false and leaves rows already copied in place.
		/// </summary>
		public bool InsertIntoTablesDifferences(string tableDetailsNameTO,string tableDetailsNameFROM,string tableTopicsNameTO,string tableTopicsNameFROM)
		{
			if(m_iDBType==0){
				try{
					/*Select the difference*/
					string SQL="SELECT * FROM "+tableDetailsNameFROM+" AS B WHERE B.cmeasure_code NOT IN " +
					" (SELECT A.cmeasure_code  FROM "+tableDetailsNameTO+" AS A)";					
					m_OleCmd=new OleDbCommand(SQL,m_OleConn);
					m_OleConn.Open();
					m_OleDataReader=m_OleCmd.ExecuteReader();
					/*Copy the new difference to the table*/
					while(m_OleDataReader.Read()){
						if(!TopicExisting(m_OleDataReader["itopic"].ToString(),tableTopicsNameTO,tableTopicsNameFROM))return false;
						SQL="INSERT INTO "+tableDetailsNameTO+" SELECT * "+
							" FROM "+tableDetailsNameFROM+" AS B " +
							" WHERE B.cmeasure_code = ?";
						if(!ExecuteSQL(SQL,new OleDbParameter("cmeasure_code",m_OleDataReader["cmeasure_code"].ToString())))return false;
					}
					return true;
				}
				catch(Exception ex){
					MessageBox.Show(ex.Message,"InsertIntoTablesDifferences");	
					return false;
				}	
				finally{
					if(m_OleConn.State == ConnectionState.Open)m_OleConn.Close();		
				}
			}//End if()
			return false;
		}//end function InsertIntoTablesDifferences
		
		/// <summary>
		/// Counts TO topics with this id and, at zero, reuses the same command with new text:
		/// topicParam stays bound to its ?, so the insert copies that id's row from FROM. True
		/// means the topic existed or was copied.
		/// </summary>
		private bool TopicExisting(string topicNR,string tableTopicsNameTO,string tableTopicsNameFROM)
		{
			if(m_iDBType==0){
				OleDbConnection OleConnISTE=new OleDbConnection();
				try{
					OleConnISTE=new OleDbConnection(m_OleConn.ConnectionString);
					string SQL="SELECT COUNT(itopic_id) FROM "+tableTopicsNameTO+" WHERE"+
						"\titopic_id = ?";
					OleDbCommand cmd=new OleDbCommand(SQL,OleConnISTE);
					OleDbParameter topicParam=new OleDbParameter("itopic_id",OleDbType.Integer);
					topicParam.Value=topicNR;
					cmd.Parameters.Add(topicParam);
					OleConnISTE.Open();
					int nrTopics=(int)cmd.ExecuteScalar();
					if(nrTopics==0){
						SQL="INSERT INTO "+tableTopicsNameTO+" SELECT * FROM "+tableTopicsNameFROM+" AS B WHERE B.itopic_id = ?";
						cmd.CommandText=SQL;
						cmd.ExecuteNonQuery();
					}
					return true;
				}
				catch(Exception ex){
					MessageBox.Show(ex.Message,"isTopicExhisting");	
					return false;
				}
				finally{
					if(OleConnISTE.State == ConnectionState.Open)OleConnISTE.Close();		
				}
			}
			return false;
		}
		/// <summary>
		/// Runs one statement on a new connection built from the same string; OLE DB binds
		/// parameters to the ? marks by position, not by name. Called with no parameters, the array
		/// is empty, not null.
		/// </summary>
		private bool ExecuteSQL(string SQL,params OleDbParameter[] parameters){
			if(m_iDBType==0){
				OleDbConnection OleConn2=new OleDbConnection();				
				try{
					OleConn2=new OleDbConnection(m_OleConn.ConnectionString);
					OleDbCommand cmd=new OleDbCommand(SQL,OleConn2);
					if(parameters!=null)cmd.Parameters.AddRange(parameters);
					OleConn2.Open();
					cmd.ExecuteNonQuery();
					return true;
				}
				catch(Exception ex){
					MessageBox.Show(ex.Message,"ExecuteSQL");	
					return false;
				}
				finally{
					if(OleConn2.State == ConnectionState.Open)OleConn2.Close();		
				}
			}
			return false;
		}
		/// <summary>
		/// A null key becomes an empty string. The delete matches PrimaryKeyColName, but the insert
		/// matches FROM rows on cmeasure_code, so the key value must be a cmeasure_code. Each
		/// statement commits on its own, so a failed insert returns false with the old row already
		/// deleted.
		/// </summary>
		public bool OverwriteToDB(string TableTO,string TableFROM,string PrimaryKeyColName,string PrimaryKeyValue)
		{
			string keyValue=PrimaryKeyValue ?? string.Empty;
			/*Delete Existing Row*/
			string SQL="DELETE FROM "+TableTO+" WHERE "+PrimaryKeyColName+" = ?";
			if(!ExecuteSQL(SQL,new OleDbParameter("keyValue",keyValue)))return false;
			else{/*Insert New Row*/
				SQL="INSERT INTO "+TableTO+" SELECT * FROM "+TableFROM+" AS B WHERE B.cmeasure_code = ?";
				if(!ExecuteSQL(SQL,new OleDbParameter("keyValue",keyValue)))return false;
				else return true;
			}			
		}

		/// <summary>
		/// Builds positional INSERT commands whose parameters take each row's value from the
		/// like-named source column during Update; the ? order follows the Add order. A table name
		/// outside the four listed returns a command with no text.
		/// </summary>
		OleDbCommand getInsertCommand(string table)
		{
			OleDbCommand cmd=new OleDbCommand();
			if (table=="Pocket_measures_details" || table=="measures_details")
			{
				string SQL="INSERT INTO "+table+"(cmeasure_code, cmeasure_name, cmeasure_to, ffactor, inr, isBaseVal, isSysRecord,"+
                     " itopic, iview, tempFormula, tempFormulaConv) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
				cmd=new OleDbCommand(SQL,OleConn);
				cmd.Parameters.Add(new OleDbParameter("cmeasure_code", OleDbType.WChar, 15, "cmeasure_code"));
				cmd.Parameters.Add(new OleDbParameter("cmeasure_name", OleDbType.WChar, 20, "cmeasure_name"));
				cmd.Parameters.Add(new OleDbParameter("cmeasure_to", OleDbType.WChar, 10, "cmeasure_to"));
				cmd.Parameters.Add(new OleDbParameter("ffactor", OleDbType.Double, 0, "ffactor"));
				cmd.Parameters.Add(new OleDbParameter("inr", OleDbType.Integer, 0, "inr"));
				cmd.Parameters.Add(new OleDbParameter("isBaseVal", OleDbType.Integer, 0, "isBaseVal"));
				cmd.Parameters.Add(new OleDbParameter("isSysRecord", OleDbType.Integer, 0, "isSysRecord"));
				cmd.Parameters.Add(new OleDbParameter("itopic", OleDbType.Integer, 0, "itopic"));
				cmd.Parameters.Add(new OleDbParameter("iview", OleDbType.Integer, 0, "iview"));
				cmd.Parameters.Add(new OleDbParameter("tempFormula", OleDbType.WChar, 50, "tempFormula"));                    
				cmd.Parameters.Add(new OleDbParameter("tempFormulaConv", OleDbType.WChar, 50, "tempFormulaConv"));  

			}
			if (table=="Pocket_measures_topics" || table=="measures_topics")
			{			
				string SQL="INSERT INTO "+table+"(cimg_up, ctopic_name, isSysTopic, itopic_id) "+
					"VALUES (?, ?, ?, ?)";
				cmd=new OleDbCommand(SQL,OleConn);
				cmd.Parameters.Add(new OleDbParameter("cimg_up", OleDbType.WChar, 10, "cimg_up"));
				cmd.Parameters.Add(new OleDbParameter("ctopic_name", OleDbType.WChar, 20, "ctopic_name"));
				cmd.Parameters.Add(new OleDbParameter("isSysTopic", OleDbType.Integer, 0, "isSysTopic"));
				cmd.Parameters.Add(new OleDbParameter("itopic_id", OleDbType.Integer, 0, "itopic_id"));                                        
			}
			return cmd;
		}
	}

	
}
