/*
 * Loads flag bitmaps embedded in Resources.dll beside the program, and pads numbers with filler
 * characters after the decimal separator of Config.devNFI. The structs below are plain records
 * with no behaviour.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace galsaLio {
	public class Tools {
		/// <summary>
		/// Loads the assembly again on every call and reads the resource named
		/// Resources.Images.&lt;id&gt;.&lt;ext&gt;. Any failure, including a missing resource,
		/// shows an error box with the id and the exception text and returns null, so callers must
		/// handle null.
		/// </summary>
		public static Bitmap GetFlag (string id, string ext) {
			try {
         		Assembly SampleAssembly = Assembly.LoadFrom (Config.localPath + "\\Resources.dll");
         		Stream s = SampleAssembly.GetManifestResourceStream ("Resources.Images." + id + "." + ext);                
				Bitmap output = new Bitmap (s);
				return output;
			}
			catch (Exception ex) {  
				MessageBox.Show("Error: #002" + id + " " + ex.Message);
				return null;
			}
		}

		public static Bitmap GetImage(string ResourceName) {
			return null;
		}
		/// <summary>
		/// Appends filler characters until the text has at least the requested number of decimals:
		/// 3.5 with 3 decimals and "0" becomes 3.500, and 3 becomes 3.000 after a separator is
		/// added first. Longer fractions are never cut. A double input is parsed back with devNFI
		/// and returned as a double; any other type comes back as the padded string.
		/// </summary>
		public static object FillNumber (object value, int decimals, string character) 
		{
			string cadena = value.ToString ();
			int j = cadena.IndexOf (Config.devNFI.NumberDecimalSeparator);

			int spaceDecimal = 0;
			string decimalSpaces = "";
			if (j != -1)
				spaceDecimal = cadena.Length - j - 1;
			else
				decimalSpaces = decimalSpaces + Config.devNFI.NumberDecimalSeparator;
  
			for (int i = spaceDecimal; i < decimals; i++)
				decimalSpaces = decimalSpaces + character;
	
			cadena = cadena + decimalSpaces;

			if (Type.GetTypeCode (value.GetType ()) == TypeCode.Double) 
			{
				double num = double.Parse (cadena,Config.devNFI);
				return num;
			}
			else
				return cadena;
		}
		/// <summary>
		/// Pads in the same way as FillNumber but always returns a double. Non-double inputs are
		/// parsed with the current culture rather than with devNFI.
		/// </summary>
		public static double FillTemperatureNumber (object value, int decimals, string character) 
		{
			string cadena = value.ToString ();
			int j = cadena.IndexOf (Config.devNFI.NumberDecimalSeparator);

			int spaceDecimal = 0;
			string decimalSpaces = "";
			if (j != -1)
				spaceDecimal = cadena.Length - j - 1;
			else
				decimalSpaces = decimalSpaces + Config.devNFI.NumberDecimalSeparator;
  
			for (int i = spaceDecimal; i < decimals; i++)
				decimalSpaces = decimalSpaces + character;
	
			cadena = cadena + decimalSpaces;

			if (Type.GetTypeCode (value.GetType ()) == TypeCode.Double) 
			{
				double num = double.Parse (cadena,Config.devNFI);
				return num;
			}
			else
				return double.Parse(cadena);
		}
	}

	public struct TableCategoriesRecord {
		public int ID ;
		public string Name ;
	};

	public struct TableDetailsRecord {
		public int ID ;
		public string Code ;
		public string Name ;
		public double Factor ;
		public bool Basic ;
	};

    public struct CustomCategory
	{
        public int Code;
        public string Name;
		public int CountDetails ;
		public string Detail;
		public double Factor;
	}
	public struct CustomCategoryDetails
	{
		public int Code;
		public string Name;
		public double Factor;
	}
	public struct CustomDetails
	{
		public int ID;
		public string Code;
	}
}
