/*
 * Pulls a record export from a connected device and merges its new records into an existing XML
 * dataset. BeginCompare clears the old export on the device, copies and runs PocketUpdater there,
 * and waits for the export to appear. It then copies the export back and loads two XML files from
 * Location into dsNewRec and dsExhRec. CompareDB, Ignore and OverWrite share currRow and currRowNR
 * as a cursor over both sets. Records live in table 0, keyed by column 4, and their child rows in
 * table 1, linked by column 0.
 */
namespace LorvaVex
{
	using System;
	using System.Windows.Forms;

	public class AddNewRecToPocketDB
	{
		DataBaseDescription	dbDesc;
		Connector			m_connector;
		int currRow = 0;
		int currRowNR = 0;
		System.Data.DataSet dsExhRec = new System.Data.DataSet();
		System.Data.DataSet dsNewRec = new System.Data.DataSet();
		int currRecordID = 0;
		string Location = string.Empty;

		public AddNewRecToPocketDB(string whichDB, string Location)
		{
			this.Location = Location;
			dbDesc = new DataBaseDescription(whichDB);
			m_connector = new Connector();
		}

		public void BeginCompare()
		{
			try
			{
				if(!m_connector.Connected)
					m_connector.Connect();
				dsExhRec = new System.Data.DataSet();
				dsNewRec = new System.Data.DataSet();
				currRow = 0;
				// The export is deleted first so that the wait loop below only ends once
				// PocketUpdater has written a fresh file.
				m_connector.DeleteFILE(dbDesc.PocketDest+"\\" + 
					                       dbDesc.XMLFilePocketDB);
				m_connector.CopyFileToDevice(Location+"\\PocketUpdater.exe",
					                             dbDesc.PocketDest+"\\PocketUpdater.exe");
					
				if(!m_connector.ProcessStart(dbDesc.PocketDest +"\\PocketUpdater.exe","measures write"))
					return;
				// Spins, with no delay between checks, until the export exists on the device.
				do
				{
				}while(!m_connector.ExistsXML(dbDesc.PocketDest + "\\" + dbDesc.XMLFilePocketDB));

				m_connector.CopyFileFromDevice(Location+"\\" + dbDesc.XMLFilePocketDB,
					                               dbDesc.PocketDest + "\\" + dbDesc.XMLFilePocketDB);
				dsExhRec = new System.Data.DataSet();
				dsNewRec.ReadXml(Location+"\\XMLFile1.xml");
				dsExhRec.ReadXml(Location+"\\XMLFile.xml");
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"butUpdate_Click");
			}

		}

		void DeleteFromChildTable(object id)
		{
			try
			{
				// Walks backwards because a deleted row drops out of DefaultView and shifts the
				// rows after it.
				for(int i=dsNewRec.Tables[1].DefaultView.Count-1;i>=0;i--)
					if(id.ToString()==dsNewRec.Tables[1].DefaultView[i]["id"].ToString())				
						dsNewRec.Tables[1].DefaultView[i].Delete();
			}
			
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"DeleteFromChildTable");
			}
		}

		void AddToChildTable(object id, object newID)
		{
			try
			{
				for(int i=0;i<dsNewRec.Tables[1].Rows.Count;i++)
				{
					if(dsNewRec.Tables[1].DefaultView[i][0].ToString()==id.ToString())
					{						
						// Appends an empty row and fills it column by column, using dsExhRec's
						// column count, then relinks it to newID.
						dsExhRec.Tables[1].Rows.Add(dsExhRec.Tables[1].NewRow());
						for(int k=0;k<dsExhRec.Tables[1].Columns.Count;k++)
						{
							dsExhRec.Tables[1].DefaultView[dsExhRec.Tables[1].DefaultView.Count-1][k] = dsNewRec.Tables[1].DefaultView[i][k];
						}
						dsExhRec.Tables[1].DefaultView[dsExhRec.Tables[1].DefaultView.Count-1][0] = newID;
					}
				}
			}
			
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"AddToChildTable");
			}
		}

		void InsertIntoXmlNewRecords()
		{

			try
			{
				for(int i=0;i<dsNewRec.Tables[0].Rows.Count;i++)
				{

					// Ids continue from the current currRecordID: if it is 40, a new record with
					// id 12 becomes 41.
					currRecordID++;
					AddToChildTable(dsNewRec.Tables[0].DefaultView[i][4],currRecordID);
					dsExhRec.Tables[0].Rows.Add(dsExhRec.Tables[0].NewRow());
					for(int j=0;j<dsExhRec.Tables[0].Columns.Count;j++)
					{
						dsExhRec.Tables[0].DefaultView[dsExhRec.Tables[0].DefaultView.Count-1][j] = dsNewRec.Tables[0].DefaultView[i][j];
					}
					dsExhRec.Tables[0].DefaultView[dsExhRec.Tables[0].DefaultView.Count-1][4] = currRecordID;
					// Relinks the remaining child rows in dsNewRec from the old id to the new one,
					// for example 12 to 41.
					for(int j=0;j<dsNewRec.Tables[1].Rows.Count;j++)
					{
						if(int.Parse(dsNewRec.Tables[1].DefaultView[j][0].ToString())==int.Parse(dsNewRec.Tables[0].DefaultView[i][4].ToString()))
							dsNewRec.Tables[1].DefaultView[j][0]= currRecordID;
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"InsertIntoXmlNewRecords");
			}
		}

		int FindBiggestRecID()
		{
			int currRecordID=0;
			try
			{
				int PrevID =0;
				currRecordID = 0;
				// The local currRecordID is only a row index here. For ids 3, 7 and 5 the result
				// is 7. An empty table gives 0, and so does any parse error, after a message box.
				for(;currRecordID<dsExhRec.Tables[0].Rows.Count;currRecordID++)
				{
					if(PrevID < int.Parse(dsExhRec.Tables[0].Rows[currRecordID].ItemArray[4].ToString() ))
						PrevID = int.Parse(dsExhRec.Tables[0].Rows[currRecordID].ItemArray[4].ToString());
				}
				return PrevID;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"FindBiggestRecID");		
				return 0;
			}
		}

		void Ignore()
		{
			try
			{
				currRow++;
				DeleteFromChildTable(dsNewRec.Tables[0].DefaultView[currRowNR][4]);
				dsNewRec.Tables[0].Rows[currRowNR].Delete();
				CompareDB();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"butIgnore_Click");
			}
		}

		void OverWrite()
		{
			try
			{
				for(int i=0; i<dsExhRec.Tables[0].Rows[currRow].ItemArray.Length; i++)
				{
				}

				// Replaces the record's children in dsExhRec with copies that keep their original
				// id.
				DeleteFromChildTable(dsNewRec.Tables[0].DefaultView[currRowNR][4]);
				AddToChildTable(dsNewRec.Tables[0].DefaultView[currRowNR][4],dsNewRec.Tables[0].DefaultView[currRowNR][4]);
				dsNewRec.Tables[0].Rows[currRowNR].Delete();
				currRow++;
				CompareDB();

			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"butOverwrite_Click");
			}
		}

		void CompareDB()
		{
			try
			{
				// While dsNewRec's first table holds any row, this sets currRowNR to 0 and
				// returns, leaving the choice to Ignore or OverWrite. Only once that table is
				// empty does it append the records and write both files.
				for(int i=currRow;i<dsExhRec.Tables[0].Rows.Count;i++)
				{
					for(currRowNR=0;currRowNR<dsNewRec.Tables[0].Rows.Count;currRowNR++)
					{
						return;
					} 
					currRow ++;
				}
				InsertIntoXmlNewRecords();
				dsExhRec.WriteXml(Location  + "\\XMLFile.xml");
				dsNewRec.WriteXml (Location + "\\XMLFileNew.xml");
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"CompareDB");			}
		}
	}
}
