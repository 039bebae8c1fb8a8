// Stand-in for the OpenNETCF Smart Device Framework's OpenNETCF.Diagnostics.Process and the
// OpenNETCF.Threading namespace: the process hands on to System.Diagnostics.Process.
using System.Diagnostics;

namespace OpenNETCF.Diagnostics
{
	public class Process
	{
		public ProcessStartInfo StartInfo = new ProcessStartInfo();

		public bool Start()
		{
			return System.Diagnostics.Process.Start(StartInfo) != null;
		}
	}
}

namespace OpenNETCF.Threading
{
}
