// Stand-in for the OpenNETCF Smart Device Framework's OpenNETCF.Diagnostics.Process and the
// OpenNETCF.Threading namespace: the process hands on to System.Diagnostics.Process.
using System;
using System.Diagnostics;
using System.IO;

namespace OpenNETCF.Diagnostics
{
	public class Process
	{
		public ProcessStartInfo StartInfo = new ProcessStartInfo();

		// the device's shell opens a document (a help page) in its viewer; on Unix the desktop's opener does
		public bool Start()
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				return System.Diagnostics.Process.Start("xdg-open", "\"" + Path.GetFullPath(StartInfo.FileName.Replace('\\', '/')) + "\"") != null;
			return System.Diagnostics.Process.Start(StartInfo) != null;
		}
	}
}

namespace OpenNETCF.Threading
{
}
