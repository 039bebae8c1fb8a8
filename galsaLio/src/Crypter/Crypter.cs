/*
 * Builds and checks 12-character keys for a trial period. GenerateKey joins a six-digit
 * date-and-period number, four random digits and a two-digit check value, then writes character i
 * of that string to the key position given by entry i of key_magic_array. The other methods read
 * the same positions back, so every method depends on that table staying the same. CheckKey
 * recomputes the check value from the first ten characters.
 */
using System;
using Crypter;
using System.Windows.Forms;


namespace Crypter
{
	public class Key
	{
		/// <summary>
		/// Entry i is the key position that receives character i of the joined digits; changing it
		/// makes keys made earlier unreadable.
		/// </summary>
		private byte [] key_magic_array  ={8,2,3,4,11,5,9,6,10,0,1,7};
		public int genInt(int min,int max)
		{
			// Each call creates a new generator seeded from the clock, so calls in quick
			// succession can return the same number.
			Random rnd = new Random();
		  	int x = 0;
			// The upper bound is exclusive, so the result lies between 1000 and 9998 and always
			// has four digits.
			x = rnd.Next(min,max);	
			return x;
		}
		
		public string GenerateKey(int period)
		{
			/*
			 * Layout: YMMDDP
			 * Y  - last digit of the year
			 * MM - Month
			 * DD - Day
			 * P  - KeyPeriod
			 * followed by 4 random digits and a 2 digit check value,
			 * scrambled into a 12 character key
			 */
			int year = System.DateTime.Now.Year;
			int month = System.DateTime.Now.Month;
			int day = System.DateTime.Now.Day;
			
			string yearp1 = year.ToString().Substring(3);
			
			string monthp1 = month.ToString();
			while (monthp1.Length < 2)   monthp1 = "0"+monthp1 ;
			string dayp1 = day.ToString();
			while (dayp1.Length < 2)   dayp1 = "0"+dayp1;

			// Year digit, two-digit month, two-digit day and period are joined and parsed. A
			// leading year digit 0 is lost by the parse and restored by the padding to six
			// characters below.
			int  intnum1 = int.Parse(yearp1+monthp1+dayp1+period.ToString());
			
			// most licitálunk egy randi számot 1000 - 9999 között
			int intnum2 = genInt(1000,9999);
			
			// most a két intt különbségének abszolut értékeinek maradékát 91 gyel
			int intnum3 = Math.Abs(intnum1-intnum2) % 91;

			// licitálás vége

			string concat1 = intnum1.ToString();
			while (concat1.Length < 6) concat1 = '0'+concat1;
			// Check value example: date part 123451 and random part 4000 give 119451 % 91 = 59,
			// written as "59".
			string concat2 = intnum2.ToString();
			string concat3 = intnum3.ToString();
			while (concat3.Length < 2) concat3 = '0'+concat3;

			char [] results = new char [12];

			results[this.key_magic_array[0]]=concat1[0];
			results[this.key_magic_array[1]]=concat1[1];
			results[this.key_magic_array[2]]=concat1[2];
			results[this.key_magic_array[3]]=concat1[3];
			results[this.key_magic_array[4]]=concat1[4];
			results[this.key_magic_array[5]]=concat1[5];
			results[this.key_magic_array[6]]=concat2[0];
			results[this.key_magic_array[7]]=concat2[1];
			results[this.key_magic_array[8]]=concat2[2];
			results[this.key_magic_array[9]]=concat2[3];
			results[this.key_magic_array[10]]=concat3[0];
			results[this.key_magic_array[11]]=concat3[1];
			

			return new string(results);
		}

		/// <summary>
		/// Reads the sixth character of the joined digits, which holds the period.
		/// </summary>
		public int GetKeyPeriod(string key)
		{
			return int.Parse(key[this.key_magic_array[5]].ToString());
		}
		
		/// <summary>
		/// Collects the six date-and-period characters; the year is taken as 200 followed by the
		/// stored digit.
		/// </summary>
		public System.DateTime GetInstallDate(string key)
		{
			System.Text.StringBuilder date = new System.Text.StringBuilder("");
			date.Append(key[this.key_magic_array[0]]).Append(key[this.key_magic_array[1]]).Append(key[this.key_magic_array[2]]).Append(key[this.key_magic_array[3]]).Append(key[this.key_magic_array[4]]).Append(key[this.key_magic_array[5]]);
			string sdt= date.ToString();			
			int year = int.Parse("200"+sdt[0]);
			int day = int.Parse(""+sdt[1]+sdt[2]);
			int month = int.Parse(""+sdt[3]+sdt[4]);
			System.DateTime converted = new System.DateTime(year,day,month);
			return converted;
		}

		public bool CheckKey(string key)
		{
			// Keys of any other length are rejected; a non-digit character makes int.Parse throw
			// instead of returning false. With the date part 123451, random part 4000 and check
			// "59" the key passes.
			if (key.Length != 12) return false;
			System.Text.StringBuilder data = new System.Text.StringBuilder("");
			System.Text.StringBuilder keepdata = new System.Text.StringBuilder("");
			System.Text.StringBuilder checkstring = new System.Text.StringBuilder("");
			data.Append(key[this.key_magic_array[0]]).Append(key[this.key_magic_array[1]]).Append(key[this.key_magic_array[2]]).Append(key[this.key_magic_array[3]]).Append(key[this.key_magic_array[4]]).Append(key[this.key_magic_array[5]]);
			keepdata.Append(key[this.key_magic_array[6]]).Append(key[this.key_magic_array[7]]).Append(key[this.key_magic_array[8]]).Append(key[this.key_magic_array[9]]);
			checkstring.Append(key[this.key_magic_array[10]]).Append(key[this.key_magic_array[11]]);
			return (Math.Abs(int.Parse(data.ToString())-int.Parse(keepdata.ToString()))  %91 ==  int.Parse(checkstring.ToString())) ;
		}
		
	}
}
