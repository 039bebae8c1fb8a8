/*
 * Loads measure topics and their detail rows from the measures_topics and measures_details tables
 * into buttons, controls and list controls, and stores settings in measures_sys. It also converts
 * a value between units, either by a stored factor or by a formula that the database itself
 * evaluates through a SELECT on calc_table. One connection and one command are shared by every
 * method, and each call sets the command's connection and text, opens the connection, runs, and
 * closes it in a finally block. Calls therefore must not overlap on one instance. Most methods
 * record an OleDbException in the public error fields instead of rethrowing it.
 */
using System;
using System.Data.OleDb;
using VelteZa;
using System.Windows.Forms;
using System.Data;


namespace Calc
{
	public class DBCal
	{
		/// <summary>
		/// Created once by Init and reused by every query, so each method must close it before
		/// returning or the next Open would fail.
		/// </summary>
		private OleDbConnection			oledbconn				= null;
		private OleDbCommand			oledbcommand			= null;
		/// <summary>
		/// Reassigned by each query and never closed on its own except inside ConvertValue; closing
		/// the connection in the finally blocks is what ends it.
		/// </summary>
		private OleDbDataReader			oledbdatareader			= null;
		private string					m_sConnString			=string.Empty;	



		/// <summary>
		/// Only ever reset to 0 here and in InitExceptionParams.
		/// </summary>
		public int						nExceptionNr			= 0;	
		public string					sExceptionText			= string.Empty;	
		/// <summary>
		/// Set together with sExceptionText by the methods that record an OleDbException; a later
		/// successful call does not clear it.
		/// </summary>
		public bool						bError					= false;	




		/// <summary>
		/// Leaves the connection and command null, so only the string constructor prepares the
		/// object for queries.
		/// </summary>
		public DBCal()
		{}


		public DBCal(string sConnString)
		{
			m_sConnString = sConnString;
			Init();
		}


		private void Init()
		{
			oledbconn = new OleDbConnection(m_sConnString);
			oledbcommand = new OleDbCommand();
		}

		/// <summary>
		/// Lets the database compute sExpression by selecting it from calc_table and returns the
		/// first column of the first row as text. An empty result means no row, a DB null, or an
		/// OleDbException, which also sets bError.
		/// </summary>
		public string Calculate(string sExpression)
		{

			oledbcommand.CommandText = "SELECT " + sExpression + " FROM calc_table";
			oledbcommand.Connection = oledbconn;
			try
			{
				oledbconn.Open();
				oledbdatareader = oledbcommand.ExecuteReader();
				if(oledbdatareader.Read())
				{
					if(!Convert.IsDBNull(oledbdatareader.GetValue(0)))
						return oledbdatareader.GetValue(0).ToString().Replace(",", ".");
					else
						return string.Empty;
				}
				else
					return string.Empty;

			}
			catch(OleDbException e)
			{
				InitExceptionParams();
				bError = true;
				sExceptionText = e.Message;
				return string.Empty;
			}
			finally
			{
				if(oledbconn.State == System.Data.ConnectionState.Open)
					oledbconn.Close();
			}
		}

		private void InitExceptionParams()
		{
			bError			= false;
			sExceptionText	= string.Empty;
			nExceptionNr	= 0;
		}



		/// <summary>
		/// Returns the first column read as an Int32, 0 when no row is read, and 0 after a failure,
		/// which also sets bError and shows a message.
		/// </summary>
		public int GetCountFromTable(string table, string where)
		{

			//  Setup a Connection object  
			oledbcommand.Connection = oledbconn;

			//  Build SQL command
			if(where.Length != 0)
				oledbcommand.CommandText = "SELECT COUNT(*) FROM " + table + " WHERE " +  where;
			else
				oledbcommand.CommandText = "SELECT COUNT(*) FROM " + table;

			//  Execute command 
			try
			{
				oledbconn.Open();
				oledbdatareader = oledbcommand.ExecuteReader();
				if(oledbdatareader.Read())
					return oledbdatareader.GetInt32(0);
				else
					return 0;
			}
			catch(OleDbException e)
			{
				InitExceptionParams();
				bError = true;
				sExceptionText = e.Message;
				MessageBox.Show("DBCAL,GetCountFromTable");
				return 0;
			}
			finally
			{
				if(oledbconn.State == System.Data.ConnectionState.Open)
					oledbconn.Close();
			}
		}


		

		/// <summary>
		/// Fills arrTopics in row order, so the caller must size the array to at least the number
		/// of topic rows, since an index past its end is not caught here. Buttons are 30 pixels
		/// wide and laid out in one row at x = 10 + count*40, e.g. the third at x = 90, leaving a
		/// 10 pixel gap.
		/// </summary>
		public void InitTopicButtons(TopicButton[] arrTopics)
		{
			int count = 0;
			// setup a Connection
			oledbcommand.Connection = oledbconn;
			//  Build SQL command
			oledbcommand.CommandText = "SELECT itopic_id, ctopic_name, cimg_up FROM measures_topics";
			//  Execute command
			try
			{
				oledbconn.Open();
				oledbdatareader = oledbcommand.ExecuteReader();
				while(	oledbdatareader.Read())
				{
					arrTopics[count] = new TopicButton();
					arrTopics[count].ImagePath = oledbdatareader.GetString(2);
					arrTopics[count].Text = oledbdatareader.GetString(1);
					arrTopics[count].iNum = oledbdatareader.GetInt32(0);
					arrTopics[count].Size = new System.Drawing.Size(30, 30);
					arrTopics[count].Location = new System.Drawing.Point(10 + count*40,10);
					count++;
				}
			}
			catch(OleDbException e)
			{
				InitExceptionParams();
				bError = true;
				sExceptionText = e.Message;
				MessageBox.Show("DBCAL,InitTopicButtons");
			}
			finally
			{
				if(oledbconn.State == System.Data.ConnectionState.Open)
					oledbconn.Close();
			}
		}



		/// <summary>
		/// Only visible details (iview = 1) of the topic are read, ordered by inr, and the same
		/// filter and order are used by ConvertValue, so its indexes line up with this array. Each
		/// 24 pixel high control sits at y = 30 + count*26, e.g. the fourth at y = 108.
		/// </summary>
		public void InitDetails(Detail[] arrDetails, int itopic)
		{
			int count = 0;
			// setup a Connection
			oledbcommand.Connection = oledbconn;
			//  Build SQL command
			oledbcommand.CommandText = " SELECT 	inr, cmeasure_code, "  +
										" cmeasure_name, itopic " 		+
									   " FROM" 	 						+
									   " measures_details "					+
									   " WHERE itopic = " + itopic.ToString()	+
									   " AND iview = 1 ORDER BY inr";
			//  Execute command
			try
			{
				oledbconn.Open();
				oledbdatareader = oledbcommand.ExecuteReader();
				while(oledbdatareader.Read())
				{
					arrDetails[count] = new Detail(oledbdatareader.GetString(1));
					arrDetails[count].iNr = oledbdatareader.GetInt32(0);
					arrDetails[count].sName = oledbdatareader.GetString(2);
					arrDetails[count].topicNr = oledbdatareader.GetInt32(3);
					arrDetails[count].Size = new System.Drawing.Size(220, 24);
					arrDetails[count].Location = new System.Drawing.Point(4,30 + count*26);
					count++;
				}
			}
			catch(OleDbException e)
			{
				InitExceptionParams();
				bError = true;
				sExceptionText = e.Message;
			}
			finally
			{
				if(oledbconn.State == System.Data.ConnectionState.Open)
					oledbconn.Close();
			}
		}



		/// <summary>
		/// Runs in two phases on the shared connection. Phase one reads the source measure and
		/// turns dcBaseValue into the base amount, and sCode into the base unit code (cmeasure_to).
		/// Phase two reads every visible measure converting to that base code and writes each
		/// converted value into arrDetails in inr order.
		/// </summary>
		public void ConvertValue(Detail[] arrDetails, 
			string sCode,
			int topicNr,
			double dcBaseValue, 
			int nDecimals,
			bool addNulls)
		{
			bool bFound = false;
			int count = 0;
			double result = 0;


			oledbcommand.Connection = oledbconn;
			oledbcommand.CommandText = "SELECT  " +
				" ffactor, cmeasure_code, cmeasure_to, isSysRecord, tempFormula FROM " +
				" measures_details WHERE " +
				" cmeasure_code = '" + sCode.Replace("'", "''") + "'" +
				" AND itopic = " + topicNr + " ";

			try
			{

				string tempFormula = string.Empty;
				oledbconn.Open();
				oledbdatareader = oledbcommand.ExecuteReader();
				if(oledbdatareader.Read())
				{
					// If no row matches, dcBaseValue, sCode and bFound stay unchanged, and phase
					// two looks for measures converting to the original code.
					if(oledbdatareader.GetInt32(3) != 2)
					{
						// Factor case: a value of 2 with ffactor 1000 gives a base amount of 2000.
						dcBaseValue = dcBaseValue * oledbdatareader.GetDouble(0);
						sCode = oledbdatareader.GetString(2);
					}
					else if(oledbdatareader.GetInt32(3) == 2)
					{
						tempFormula = oledbdatareader.GetString(4);
						// Formula case (isSysRecord 2): #X in the stored formula is replaced by
						// the input value, and the database evaluates the result in the next
						// query.
						tempFormula = tempFormula.Replace("#X", dcBaseValue.ToString(Globals.NFI));
						sCode = oledbdatareader.GetString(2);
						bFound = true;
					}
				}
				if(bFound)
				{
					// The open reader has to be closed before the same connection can run another
					// command.
					oledbcommand.Cancel();
					oledbdatareader.Close();
					oledbcommand.CommandText = "SELECT " + tempFormula + " FROM " + "calc_table ";
					oledbdatareader = oledbcommand.ExecuteReader();
					if(oledbdatareader.Read())  
						dcBaseValue = double.Parse(oledbdatareader.GetValue(0).ToString().Replace(",","."),Globals.NFI);
				}
				
			}//try
			catch(OleDbException e)
			{
				// Failures here only show messages and leave bError untouched, and phase two still
				// runs with whatever values were reached.
				MessageBox.Show(e.Message);
				MessageBox.Show("DBCal,ConvertValue1");
			}	
			finally
			{
				if(oledbconn.State == System.Data.ConnectionState.Open)
					oledbconn.Close();
			}


			//-------------------------------------------------
			//-------------------------------------------------
			try
			{
				oledbconn.Open();
				//--------------
				string sRow = string.Empty;
				//--------------
				oledbcommand.CommandText = "SELECT " +
					" inr, cmeasure_code, cmeasure_to, ffactor, tempFormulaConv " +
					" FROM" +
					" measures_details " +
					" WHERE cmeasure_to = '" + sCode.Replace("'", "''") + "'"  + 
					" AND itopic = " + topicNr + 
					" AND iview = 1 "		+
					" ORDER BY inr";

				oledbdatareader = oledbcommand.ExecuteReader();
				// Holds one conversion formula per visible target measure, indexed like
				// arrDetails.
				string[] tempFormulaConv = new String[arrDetails.Length];
				while(oledbdatareader.Read())
				{
					if(!bFound)
					{

						double ffactor = oledbdatareader.GetDouble(3);

						// Continuing the example, a target with ffactor 100 gets 2000/100 = 20,
						// rounded to nDecimals places.
						result = Math.Round(dcBaseValue/ffactor, nDecimals);
						sRow = AddDigitalGroupingAndNulls(result.ToString(Globals.NFI), nDecimals, addNulls);
						arrDetails[count].sTxtValue = sRow.Replace(",",".");
						count++;
					}
					else
					{
						// #R is replaced by the base amount computed in phase one.
						tempFormulaConv[count] = oledbdatareader.GetString(4);
						tempFormulaConv[count] = tempFormulaConv[count].Replace("#R", dcBaseValue.ToString(Globals.NFI));
						count++;
					}

				}

				if(bFound)
				{
					// Evaluates one formula per arrDetails entry through calc_table, so arrDetails
					// must hold exactly as many entries as the rows read above.
					for(int i=0; i<arrDetails.Length;i++)
					{
						oledbcommand.Cancel();
						oledbdatareader.Close();
						oledbcommand.CommandText = "SELECT " + tempFormulaConv[i] + " FROM " + "calc_table";
						double res = Math.Round(double.Parse((oledbcommand.ExecuteScalar().ToString()).Replace(",","."),Globals.NFI), nDecimals);
						arrDetails[i].sTxtValue = AddDigitalGroupingAndNulls(res.ToString(Globals.NFI), nDecimals, addNulls);
					}
				}
				
			}//try
			catch(OleDbException e)
			{
				InitExceptionParams();
				bError = true;
				sExceptionText = e.Message;
				MessageBox.Show(sExceptionText);
				
			}	
			finally
			{
				if(oledbconn.State == System.Data.ConnectionState.Open)
					oledbconn.Close();
			}
		}


		/// <summary>
		/// Inserts an apostrophe between each group of three integer digits and, when addNulls is
		/// set, pads the decimals with zeros up to nDecimal places. Longer decimals are kept as
		/// they are. Traced: "-1234567.5" with nDecimal 2 gives "-1'234'567.50". Exponent forms are
		/// returned unchanged, and any exception returns the input unchanged.
		/// </summary>
		private string AddDigitalGroupingAndNulls(string val1, int nDecimal, bool addNulls)
		{	
			try
			{
				string val = val1;
				int index = 0;
				string decimals = "";
				int j = 0;
				int group = 1;
				string sign = "";		
				if(val.IndexOf("E") != -1)
					return val;
				if(val[0].ToString() == "-")
				{
					sign = "-";
					val = val.Substring(1);
				}
				index = val.IndexOf(".");
				j = val.Length-1;
				if(index != -1)
				{
					decimals = val.Substring(index);
					val = val.Substring(0, index);
					j = index-1;
				}			
				// Walks from right to left, so inserting at j leaves the earlier positions valid.
				// It stops at j = 1, so no apostrophe is ever put in front of the first digit.
				for (; j > 0; j--)
					if (group != 3)
						group ++;
					else
					{
						val = val.Substring(0, j) + "'" + val.Substring(j);
						group = 1;
					}
				if(addNulls)
				{
					int i=1;
					// Without a decimal point, "." plus nDecimal zeros is appended, e.g. "12" with
					// 2 gives "12.00".
					if(index == -1)
					{
						decimals = ".";
						for(; i<= nDecimal; i++)
							decimals += "0";
					}
					else
					{
						while(i <= nDecimal)
						{
							if(i<decimals.Length)
							{
								if(Char.IsNumber(decimals, i))
								{i++;}
								else
								{
									decimals = decimals + "0";
									i++;
								}
							}
							else
							{
								decimals = decimals + "0";
								i++;
							}
						}
					}
				}
				return sign + val + decimals;
			}
			catch
			{
				return val1;
			}
		}


		/// <summary>
		/// The adapter opens and closes the connection itself. The combo box shows topic names
		/// sorted alphabetically and uses itopic_id as its value.
		/// </summary>
		public void FillTopicsComboBox(ComboBox cb)
		{
			try
			{
				DataSet myDataset = new DataSet();
				OleDbDataAdapter dbAdapter = new OleDbDataAdapter("SELECT itopic_id, ctopic_name FROM measures_topics ORDER BY ctopic_name" , oledbconn);
				dbAdapter.Fill(myDataset, "Topics");
				DataView myView= new DataView(myDataset.Tables["Topics"]);

				cb.DataSource = myView;
				cb.DisplayMember = "ctopic_name";
				cb.ValueMember = "itopic_id";
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}



		/// <summary>
		/// Writes iview 1 or 0 for each list item, matched by the code in its second subitem across
		/// all topics, and then stores bChecked as isave. Returns the number of checked items, or 0
		/// after a failure, although updates already executed stay applied.
		/// </summary>
		public int UpdateViewStatus(CustomListView.CustomListView custLV, bool bChecked)
		{
			oledbcommand.Connection = oledbconn;
			int count = 0;
			try
			{
				oledbconn.Open();
				foreach (ListViewItem item in custLV.Items)
				{
					if(item.Checked)
					{
						oledbcommand.CommandText = "UPDATE measures_details SET " +
							"iview = " +1 + " WHERE cmeasure_code = '" + item.SubItems[1].Text.Replace("'", "''") + "'";
						count++;
					}
					else
					{
						oledbcommand.CommandText = "UPDATE measures_details SET " +
							"iview = " + 0 + " WHERE cmeasure_code = '" + item.SubItems[1].Text.Replace("'", "''") + "'";
					}
					oledbcommand.ExecuteNonQuery();
				}
				if(bChecked)
					oledbcommand.CommandText = "UPDATE measures_sys SET isave = " + 1;
				else
					oledbcommand.CommandText = "UPDATE measures_sys SET isave = " + 0;
				oledbcommand.ExecuteNonQuery();
				return count;
			}
			catch(OleDbException e)
			{
				InitExceptionParams();
				bError = true;
				sExceptionText = e.Message;
				MessageBox.Show("DBC,UpdateViewStatus");
				return 0;
			}
			finally
			{
				if(oledbconn.State == System.Data.ConnectionState.Open)
					oledbconn.Close();
			}
		}



		/// <summary>
		/// Both outputs start at 0, so they stay 0 when measures_sys has no row; with several rows
		/// the last one read wins.
		/// </summary>
		public void GetAutoRunParameters(out int iComboBoxIndex, out int iScale)
		{
			oledbcommand.Connection = oledbconn;

			//  Build SQL command
			oledbcommand.CommandText = " SELECT 	itopic, iscale " 		+
									   " FROM" 	 						+
									   " measures_sys ";

			//  Execute command
			iComboBoxIndex = 0;
			iScale = 0;
			try
			{
				oledbconn.Open();
				oledbdatareader = oledbcommand.ExecuteReader();
				while(oledbdatareader.Read())
				{
					iComboBoxIndex = oledbdatareader.GetInt32(0);
					iScale = oledbdatareader.GetInt32(1);
				}
			}
			catch(OleDbException e)
			{
				InitExceptionParams();
				bError = true;
				sExceptionText = e.Message;
			}
			finally
			{
				if(oledbconn.State == System.Data.ConnectionState.Open)
					oledbconn.Close();
			}
		}


		/// <summary>
		/// Runs a statement that returns no rows; failures are only recorded in the error fields.
		/// </summary>
		public void ExecuteSQLQuery(string sQuery)
		{
			oledbcommand.Connection = oledbconn;
			try
			{
				oledbconn.Open();
				oledbcommand.CommandText = sQuery;
				oledbcommand.ExecuteNonQuery();
			}
			catch(OleDbException e)
			{
				InitExceptionParams();
				bError = true;
				sExceptionText = e.Message;
			}
			finally
			{
				if(oledbconn.State == System.Data.ConnectionState.Open)
					oledbconn.Close();
			}
		}


		public void SaveCalcMeasuresStateOnExit(int iTopicNr, int iSpnbtnScale)
		{
			// The UPDATE has no WHERE clause, so every row of measures_sys gets the scale and
			// topic.
			string sQuery = "UPDATE measures_sys SET " +
							" iscale = "		+ iSpnbtnScale.ToString() + ", " +
							" itopic = "		+ iTopicNr.ToString();
			ExecuteSQLQuery(sQuery);
		}
		// Fill the data grid - for managing of the standard measures

		public DataTable gridPopulate(DataGrid myDataGrid, int itopic_id)
		{
			// There is no try block here, so adapter errors reach the caller. The returned table
			// is the same object bound to the grid.
			DataSet myDataset = new DataSet();
			string query = "SELECT cmeasure_name, cmeasure_code, ffactor, itopic FROM measures_details " + " WHERE (itopic = " + itopic_id.ToString() + ")";
			OleDbDataAdapter dbAdapter = new OleDbDataAdapter(query, oledbconn);
			dbAdapter.Fill(myDataset, "Topics");
			myDataGrid.DataSource = myDataset.Tables["Topics"];
			return myDataset.Tables["Topics"];
		}

		/// <summary>
		/// True only when the topic has more than 15 visible details. Any exception shows its
		/// message and returns false.
		/// </summary>
		public bool isMoreThanN(int whichTopic)
		{
			try
			{

				// only if the number of items to show is larger than n
				String commandStr = "SELECT COUNT(iview) FROM measures_details WHERE iview = 1 and itopic = " + whichTopic + "";
				OleDbCommand cmd =  new  OleDbCommand(commandStr,oledbconn);
				oledbconn.Open();
				string res = cmd.ExecuteScalar().ToString();
				if (int.Parse(res) > 15)
					return true;
				else
					return false;

			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
				return false;

			}
			finally
			{
				if(oledbconn.State == System.Data.ConnectionState.Open)
					oledbconn.Close();
				
			}
		}
	}
}
