// Stand-in for OpenNETCF.Desktop.Communication's RAPI (the ActiveSync link to a Pocket PC), with the
// members the desktop's Connector calls. The device is this machine: a device path such as
// \Program Files\ZENNODOR\x is the local /Program Files/ZENNODOR/x, and a device program runs as
// "mono <exe> <args>" with MONO_IOMAP=all from the root folder (a CE program has no current folder).
using System;
using System.Diagnostics;
using System.IO;

namespace OpenNETCF.Desktop.Communication
{
	public class RAPI
	{
		bool connected;

		public bool DevicePresent
		{
			get { return true; }
		}

		public bool Connected
		{
			get { return connected; }
		}

		public void Connect()
		{
			connected = true;
		}

		public void Disconnect()
		{
			connected = false;
		}

		// every call but Connect needs the link
		string DevicePath(string path)
		{
			if (!connected)
				throw new InvalidOperationException("The device is not connected.");
			return Path.GetFullPath(path.Replace('\\', '/'));
		}

		// the copy is a new file: a device program still running keeps the one it was started from
		public void CopyFileToDevice(string localFileName, string remoteFileName, bool overwrite)
		{
			if (overwrite)
				File.Delete(DevicePath(remoteFileName));
			File.Copy(DevicePath(localFileName), DevicePath(remoteFileName), overwrite);
		}

		public void CopyFileFromDevice(string localFileName, string remoteFileName, bool overwrite)
		{
			File.Copy(DevicePath(remoteFileName), DevicePath(localFileName), overwrite);
		}

		public bool DeviceFileExists(string remoteFileName)
		{
			return File.Exists(DevicePath(remoteFileName));
		}

		public long GetDeviceFileSize(string remoteFileName)
		{
			return new FileInfo(DevicePath(remoteFileName)).Length;
		}

		public void DeleteDeviceFile(string remoteFileName)
		{
			File.Delete(DevicePath(remoteFileName));
		}

		public void CreateProcess(string applicationName, string commandLine)
		{
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + DevicePath(applicationName) + "\" " + commandLine);
			start.UseShellExecute = false;
			start.WorkingDirectory = "/";
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			Process.Start(start);
		}
	}
}
