using System;
using System.Windows.Forms;
using OpenNETCF.Desktop.Communication;

namespace LorvaVex
{
	/// <summary>
	/// The link to the Pocket PC over RAPI: copies files to and from the device, runs programs on it
	/// and reports what it does in a status label
	/// </summary>
	public class Connector
	{
		/// <summary>
		/// Connected reflects this RAPI object, so each Connector has its own link state.
		/// </summary>
		private RAPI m_rapi = new RAPI();
		private Label m_status;

		public Connector()
		{
		}

		public Connector(Label status)
		{
			m_status = status;
		}

		/// <summary>
		/// Without a label (parameterless constructor) the text is dropped. Refresh repaints the
		/// label while the UI thread is busy copying.
		/// </summary>
		private void Status(string text)
		{
			if (m_status != null)
			{
				m_status.Text = text;
				m_status.Refresh();
			}
		}

		public bool Connected
		{
			get { return m_rapi.Connected; }
		}

		public void Connect()
		{
			Status("Connecting to the Pocket PC...");
			m_rapi.Connect();
			Status("Connected.");
		}

		public void CopyFileToDevice(string localFile, string remoteFile)
		{
			Status("Copying " + localFile + " to the Pocket PC...");
			m_rapi.CopyFileToDevice(localFile, remoteFile, true);
		}

		/// <summary>
		/// False means the copy failed with an IOException. SyncForm retries in a loop until it
		/// returns true.
		/// </summary>
		public bool CopyFileFromDevice(string localFile, string remoteFile)
		{
			Status("Copying " + remoteFile + " from the Pocket PC...");
			try
			{
				m_rapi.CopyFileFromDevice(localFile, remoteFile, true);
				return true;
			}
			catch (System.IO.IOException) // the device still writes it
			{
				return false;
			}
		}

		/// <summary>
		/// Deletes only if the file exists, so a missing file is not an error.
		/// </summary>
		public void DeleteFILE(string remoteFile)
		{
			if (m_rapi.DeviceFileExists(remoteFile))
				m_rapi.DeleteDeviceFile(remoteFile);
		}

		/// <summary>
		/// Shows a message and returns false on any failure. It does not wait for the program to
		/// finish.
		/// </summary>
		public bool ProcessStart(string application, string arguments)
		{
			Status("Running " + application + " " + arguments + " on the Pocket PC...");
			try
			{
				m_rapi.CreateProcess(application, arguments);
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "ProcessStart");
				return false;
			}
		}

		// the XML is there once the device has written it: it exists and its length stays the same a moment
		public bool ExistsXML(string remoteFile)
		{
			if (!m_rapi.DeviceFileExists(remoteFile))
				return false;
			// Two size readings 250 ms apart must match. A file still growing between them reports
			// false, and the caller asks again.
			long length = m_rapi.GetDeviceFileSize(remoteFile);
			System.Threading.Thread.Sleep(250);
			return m_rapi.DeviceFileExists(remoteFile) && m_rapi.GetDeviceFileSize(remoteFile) == length;
		}
	}
}
