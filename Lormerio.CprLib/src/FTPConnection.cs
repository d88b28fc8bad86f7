using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace Lormerio.CprLib
{
	/// <summary>
	/// A small FTP client (RFC 959, passive mode) for reading and writing a device's
	/// configuration file. A failed command throws an Exception whose Message is the server's
	/// reply, e.g. "550 No such file".
	/// </summary>
	public class FTPConnection
	{
		private const int FTP_PORT = 21;

		private Device m_device;
		private TcpClient m_control;
		private StreamReader m_reader;
		private NetworkStream m_stream;
		private int m_waitTime = 25;
		private int m_readTimeout = 5000;
		private int m_writeTimeout = 5000;
		private bool m_force200;
		private bool m_skipSendRead;

		public FTPConnection(Device device)
		{
			m_device = device;
		}

		/// <summary>
		/// Seconds to wait for the server to accept a connection.
		/// </summary>
		public int WaitTime
		{
			set { m_waitTime = value; }
		}

		/// <summary>
		/// Milliseconds to wait for a reply or for data.
		/// </summary>
		public int ReadTimeout
		{
			set { m_readTimeout = value; }
		}

		public int WriteTimeout
		{
			set { m_writeTimeout = value; }
		}

		/// <summary>
		/// Accept a plain 200 reply where a transfer's completion (226 or 250) is expected.
		/// </summary>
		public bool Force200
		{
			set { m_force200 = value; }
		}

		/// <summary>
		/// Do not wait for the completion reply after an upload.
		/// </summary>
		public bool SkipSendRead
		{
			set { m_skipSendRead = value; }
		}

		public bool IsOpen
		{
			get { return m_control != null && m_control.Connected; }
		}

		public void Open(string host, string user, string password)
		{
			CloseNoWait();
			m_control = Connect(host, FTP_PORT);
			m_stream = m_control.GetStream();
			m_reader = new StreamReader(m_stream, Encoding.ASCII);
			try
			{
				Expect(ReadReply(), "220");
				string reply = Command("USER " + user);
				if (reply.StartsWith("331"))
					reply = Command("PASS " + password);
				Expect(reply, "230");
			}
			catch
			{
				CloseNoWait();
				throw;
			}
		}

		/// <summary>
		/// Downloads remoteFile into stream.
		/// </summary>
		public void GetStream(string remoteFile, MemoryStream stream, FTPFileTransferType type)
		{
			using (TcpClient data = OpenData(type))
			{
				Expect(Command("RETR " + remoteFile), "150", "125");
				data.GetStream().CopyTo(stream);
			}
			ExpectComplete(ReadReply());
		}

		/// <summary>
		/// Uploads the stream, from its current position, as remoteFile.
		/// </summary>
		public void SendStream(MemoryStream stream, string remoteFile, FTPFileTransferType type)
		{
			using (TcpClient data = OpenData(type))
			{
				Expect(Command("STOR " + remoteFile), "150", "125");
				stream.CopyTo(data.GetStream());
			}
			if (!m_skipSendRead)
				ExpectComplete(ReadReply());
		}

		/// <summary>
		/// Says goodbye without waiting for the answer and drops the connection.
		/// </summary>
		public void CloseNoWait()
		{
			if (m_control == null)
				return;
			try
			{
				byte[] quit = Encoding.ASCII.GetBytes("QUIT\r\n");
				m_stream.Write(quit, 0, quit.Length);
			}
			catch
			{
			}
			m_control.Close();
			m_control = null;
		}

		private TcpClient Connect(string host, int port)
		{
			TcpClient client = new TcpClient();
			if (!client.ConnectAsync(host, port).Wait(m_waitTime * 1000))
			{
				client.Close();
				throw new Exception(string.Format("Timeout connecting to {0}:{1}", host, port));
			}
			client.ReceiveTimeout = m_readTimeout;
			client.SendTimeout = m_writeTimeout;
			return client;
		}

		/// <summary>
		/// Sets the transfer type and opens the passive data connection.
		/// </summary>
		private TcpClient OpenData(FTPFileTransferType type)
		{
			if (!IsOpen)
				throw new Exception("Not connected to " + m_device.IPAddrString);
			Expect(Command(type == FTPFileTransferType.ASCII ? "TYPE A" : "TYPE I"), "200");
			string reply = Command("PASV");
			Expect(reply, "227");
			Match m = Regex.Match(reply, @"(\d+),(\d+),(\d+),(\d+),(\d+),(\d+)");
			if (!m.Success)
				throw new Exception(reply);
			string host = string.Format("{0}.{1}.{2}.{3}", m.Groups[1], m.Groups[2], m.Groups[3], m.Groups[4]);
			int port = int.Parse(m.Groups[5].Value) * 256 + int.Parse(m.Groups[6].Value);
			return Connect(host, port);
		}

		private string Command(string command)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(command + "\r\n");
			m_stream.Write(bytes, 0, bytes.Length);
			return ReadReply();
		}

		/// <summary>
		/// Reads one reply; a multi-line reply ("123-" ... "123 text") is returned by its last line.
		/// </summary>
		private string ReadReply()
		{
			string line = m_reader.ReadLine();
			if (line == null)
				throw new Exception("Connection closed by " + m_device.IPAddrString);
			if (line.Length > 3 && line[3] == '-')
			{
				string end = line.Substring(0, 3) + " ";
				while (line != null && !line.StartsWith(end))
					line = m_reader.ReadLine();
			}
			return line ?? "";
		}

		private void ExpectComplete(string reply)
		{
			if (m_force200)
				Expect(reply, "226", "250", "200");
			else
				Expect(reply, "226", "250");
		}

		private static void Expect(string reply, params string[] codes)
		{
			foreach (string code in codes)
			{
				if (reply.StartsWith(code))
					return;
			}
			throw new Exception(reply);
		}
	}
}
