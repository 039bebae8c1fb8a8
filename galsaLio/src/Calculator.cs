/*
 * Converts a value between units. CalcRow and Calc use a table of rows with Code and Factor
 * columns: the value is multiplied by the source unit's factor and then divided by each target
 * factor. CalcCustomRow does the same with a run of CustomCategory entries.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using OpenNETCF.Windows.Forms;

namespace galsaLio
{
	public class Calculator
	{
		public ArrayList CalcCustomRow(string value, double baseFactor,ArrayList arrCustomFactorList)
		{
			ArrayList dtRes = new ArrayList();

			double Res = 0;

			for (int i = 0; i < arrCustomFactorList.Count; i++)
			{
				// Finds the first entry named MainForm.ComboItem and treats it and the next
				// CountDetails-1 entries as that category's units. For example, factors 1, 10 and
				// 100 with value "2" and baseFactor 10 give 0.2, 2 and 20. If no entry matches,
				// the list is empty.
				if(((CustomCategory)arrCustomFactorList[i]).Name == MainForm.ComboItem)
				{
					for(int j = 0; j<((CustomCategory)arrCustomFactorList[i]).CountDetails; j++)
					{
						Res = ((CustomCategory)arrCustomFactorList[i+j]).Factor *double.Parse(value) / baseFactor;
						Res = System.Math.Round(Res, Config.RoundDigits);
						dtRes.Add(Res);
					}
					break;
				}
			}
			return dtRes;
		}
		public DataTable CalcRow(string value, string Code, DataTable table)
		{
			DataTable dt = new DataTable("Result");
			
			for(int i = 0; i<table.Rows.Count; i++)
			{
				// Result: one row with a column per Code. If Code is not found, baseValue stays 0
				// and every cell is 0. Example: value "3" with source factor 1000 gives 3000 in a
				// column whose factor is 1.
				DataColumn column = new DataColumn(table.Rows[i]["Code"].ToString(), System.Type.GetType("System.Double"));
				dt.Columns.Add(column);
			}

			double baseValue = 0;
			for(int i = 0; i<table.Rows.Count; i++)
			{
				if((string)table.Rows[i]["Code"] == Code)
				{
					baseValue = double.Parse(value)*((double)table.Rows[i]["Factor"]);
					break;
				}
			}

			DataRow myRow = dt.NewRow();
			dt.Rows.Add(myRow);
			
			for(int i = 0; i < table.Rows.Count; i++)
			{
				
				double res = baseValue/(double)table.Rows[i]["Factor"];
				res = System.Math.Round(res, Config.RoundDigits);
				myRow[table.Rows[i]["Code"].ToString()] = res;
				
			}

			return dt;

		}

		public DataTable Calc(string value, string Code, DataTable table)
		{
			DataTable dt = new DataTable("Result");
			
			
			DataColumn column2 = new DataColumn("Result",System.Type.GetType("System.Double"));
			DataColumn column3 = new DataColumn("Code",System.Type.GetType("System.String"));
			dt.Columns.Add(column3);
			dt.Columns.Add(column2);

			double baseValue = 0;
			for(int i =0; i<table.Rows.Count; i++)
			{
				if((string)table.Rows[i]["Code"] == Code)
				{
					baseValue = double.Parse(value) * ((double)table.Rows[i]["Factor"]);
					break;
				}
			}
			
			// Same formula as CalcRow, but one (Code, Result) row per unit, without rounding.
			for(int i = 0; i < table.Rows.Count; i++)
			{
				//Calculates the hole table
				
				DataRow myRow = dt.NewRow();
				myRow["Code"] = table.Rows[i]["Code"];
				myRow["Result"] = baseValue/(double)table.Rows[i]["Factor"];
				dt.Rows.Add(myRow);
				
			}

			return dt;
		}
	}
}
