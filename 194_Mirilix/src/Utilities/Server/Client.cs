using System;
using System.Net.Sockets;
using System.IO;

namespace Mirilix.Utilities.Server
{
	/// <summary>
	/// Client Class for Brewery
	/// </summary>
	public class Client
	{
		public const string SERVER_PROTOCOL_VERSION = "Server1.5";

		//variables:
		protected TcpClient tcpClient;
		/// <summary>
		/// Receive buffer, reused by every read; the 4100 here must match the counts passed to
		/// BeginRead and Read, and OnRead hands out this same array, so handlers must copy what
		/// they need before the next read overwrites it.
		/// </summary>
		byte[] buffer = new byte[4100];
		/// <summary>
		/// Shared by Write(string), so two threads writing strings at once would overwrite each
		/// other's bytes.
		/// </summary>
		byte[] sendBuffer = new byte[4100];

		NetworkReadDelegate readHandler;
		NetworkDelegate disconnectHandler, startHandler, stopHandler;

		/// <summary>
		/// Client constructor
		/// </summary>
		/// <param name="hostname">Hostname or IP of the network server to connect to</param>
		/// <param name="port">Port of the network server</param>
		public Client(string hostname, int port)
		{
			tcpClient = new TcpClient(hostname, port);

			// TcpClient's constructor either connects or throws, so this branch is never taken;
			// connection failures reach the caller as exceptions.
			if (tcpClient == null)
			{
				throw new ArgumentNullException("tc", "Client to be attached cannot be null.");
			}
		}

		/// <summary>
		/// Client constructor
		/// </summary>
		/// <param name="tc">Connected network client to attach to</param>
		public Client(TcpClient tc)
		{
			if (tc == null)
			{
				throw new ArgumentNullException("tc", "Client to be attached cannot be null.");
			}

			this.tcpClient = tc;
		}

		/// <summary>
		/// Event enabled when new data is read from the network client
		/// </summary>
		public event NetworkReadDelegate Read
		{
			add
			{
				// Lock-free subscribe: build the combined delegate from a snapshot and publish it
				// only if the field still holds that snapshot, otherwise retry with the value
				// CompareExchange returned.
				NetworkReadDelegate handler = readHandler,
					oldHandler, newHandler;

				do
				{
					oldHandler = handler;
					newHandler = oldHandler;
					newHandler += value;

					handler = System.Threading.Interlocked.CompareExchange(ref readHandler, newHandler, oldHandler);
				} while ((object)handler != (object)oldHandler);
			}
			remove
			{
				NetworkReadDelegate handler = readHandler,
					oldHandler, newHandler;

				do
				{
					oldHandler = handler;
					newHandler = oldHandler;
					newHandler -= value;

					handler = System.Threading.Interlocked.CompareExchange(ref readHandler, newHandler, oldHandler);
				} while ((object)handler != (object)oldHandler);
			}
		}

		/// <summary>
		/// Event enabled when the network client disconnects
		/// </summary>
		public event NetworkDelegate Disconnect
		{
			add
			{
				NetworkDelegate handler = disconnectHandler,
					oldHandler, newHandler;

				do
				{
					oldHandler = handler;
					newHandler = oldHandler;
					newHandler += value;

					handler = System.Threading.Interlocked.CompareExchange(ref disconnectHandler, newHandler, oldHandler);
				} while ((object)handler != (object)oldHandler);
			}
			remove
			{
				NetworkDelegate handler = disconnectHandler,
					oldHandler, newHandler;

				do
				{
					oldHandler = handler;
					newHandler = oldHandler;
					newHandler -= value;

					handler = System.Threading.Interlocked.CompareExchange(ref disconnectHandler, newHandler, oldHandler);
				} while ((object)handler != (object)oldHandler);
			}
		}

		/// <summary>
		/// Event enabled when the network handler thread has started and is waiting to receive data
		/// </summary>
		public event NetworkDelegate Started
		{
			add
			{
				NetworkDelegate handler = startHandler,
					oldHandler, newHandler;

				do
				{
					oldHandler = handler;
					newHandler = oldHandler;
					newHandler += value;

					handler = System.Threading.Interlocked.CompareExchange(ref startHandler, newHandler, oldHandler);
				} while ((object)handler != (object)oldHandler);
			}
			remove
			{
				NetworkDelegate handler = startHandler,
					oldHandler, newHandler;

				do
				{
					oldHandler = handler;
					newHandler = oldHandler;
					newHandler -= value;

					handler = System.Threading.Interlocked.CompareExchange(ref startHandler, newHandler, oldHandler);
				} while ((object)handler != (object)oldHandler);
			}
		}

		/// <summary>
		/// Event enabled when the network handler thread has terminated
		/// </summary>
		public event NetworkDelegate Stopped
		{
			add
			{
				NetworkDelegate handler = stopHandler,
					oldHandler, newHandler;

				do
				{
					oldHandler = handler;
					newHandler = oldHandler;
					newHandler += value;

					handler = System.Threading.Interlocked.CompareExchange(ref stopHandler, newHandler, oldHandler);
				} while ((object)handler != (object)oldHandler);
			}
			remove
			{
				NetworkDelegate handler = stopHandler,
					oldHandler, newHandler;

				do
				{
					oldHandler = handler;
					newHandler = oldHandler;
					newHandler -= value;

					handler = System.Threading.Interlocked.CompareExchange(ref stopHandler, newHandler, oldHandler);
				} while ((object)handler != (object)oldHandler);
			}
		}

		/// <summary>
		/// Starts network handler.
		/// </summary>
		public void Start()
		{
			try
			{
				// Started fires before the first BeginRead, so handlers run before any Read event
				// can arrive.
				OnStart();

				//Start network reader
				if (tcpClient != null)
				{
					// Only the first 4100 bytes of any incoming burst land in the buffer per
					// callback; ReadCallback keeps the read chain going.
					tcpClient.GetStream().BeginRead(buffer, 0, 4100, new AsyncCallback(ReadCallback), tcpClient);
				}
			}
			catch (Exception)
			{
				// A failed start closes the connection and is recorded only as IsStopped() becoming
				// true; no Disconnect or Stopped event fires.
				if (tcpClient != null)
				{
					tcpClient.Close();
				}
				tcpClient = null;
			}
		}

		/// <summary>
		/// Stops the network handler and disconnects the client connection if it still exists.
		/// </summary>
		public void Stop()
		{
			// Stopped fires even when the connection was already gone; Disconnect fires only if
			// there was a live client to close.
			OnStop();

			if (tcpClient != null)
			{
				tcpClient.Close();
				tcpClient = null;
				OnDisconnect();
			}
		}

		/// <summary>
		/// Determines if client has been stopped
		/// </summary>
		public bool IsStopped()
		{
			return tcpClient == null;
		}

		/// <summary>
		/// Sends file to client in length-prefixed chunks, terminated by a zero length
		/// </summary>
		/// <param name="filename">File to send</param>
		public void SendFile(string filename)
		{
			// Wire format: 4-byte little-endian length, then that many bytes, repeated; a zero
			// length ends the file. A 5000-byte file goes out as 2048, 2048, 904, then 0.
			int read = 0;
			byte[] buffer = new byte[2048];

			using (FileStream fin = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				do
				{
					read = fin.Read(buffer, 0, 2048);
					if (read > 0)
					{
						// The prefix goes through Write(string), which casts each char to a byte,
						// so the 4 chars from intToString arrive as the 4 raw length bytes.
						Write(intToString(read));
						Write(buffer, 0, read);
					}
				} while (read > 0);
			}
			// The terminator is sent after the file is closed; if Read throws mid-file, no
			// terminator is written.
			Write(intToString(0));
		}

		/// <summary>
		/// Translates an integer into a 4 byte string
		/// </summary>
		protected static string intToString(int integer)
		{
			string toReturn = "";
			for (int i = 0; i < 4; i++)
			{
				// Little-endian, low byte first: 300 gives chars 44, 1, 0, 0. Meant for
				// non-negative values; a negative remainder would not survive the cast.
				toReturn += (char)(integer % 256);
				integer /= 256;
			}
			return toReturn;
		}

		/// <summary>
		/// Translates 4 bytes into an unsigned int
		/// </summary>
		protected static uint bytesToInt(byte[] buffer, int position)
		{
			uint int4 = (uint)buffer[position + 3];
			uint int3 = (uint)buffer[position + 2];
			uint int2 = (uint)buffer[position + 1];
			uint int1 = (uint)buffer[position];
			// Little-endian counterpart of intToString; reads
			// buffer[position]..buffer[position+3], so position + 3 must lie inside the buffer.
			uint toReturn = (int4 << 24) + (int3 << 16) + (int2 << 8) + int1;
			return toReturn;
		}

		/// <summary>
		/// Translates 8 bytes into a signed long
		/// </summary>
		/// <param name="buffer">Buffer to read from</param>
		/// <param name="position">Position in the buffer to start at</param>
		/// <returns>A signed long</returns>
		protected static long bytesToInt64(byte[] buffer, int position)
		{
			// unchecked lets a top byte of 128 or more wrap into a negative long instead of
			// throwing.
			unchecked
			{
				ulong int8 = (ulong)buffer[position + 7];
				ulong int7 = (ulong)buffer[position + 6];
				ulong int6 = (ulong)buffer[position + 5];
				ulong int5 = (ulong)buffer[position + 4];
				ulong int4 = (ulong)buffer[position + 3];
				ulong int3 = (ulong)buffer[position + 2];
				ulong int2 = (ulong)buffer[position + 1];
				ulong int1 = (ulong)buffer[position];
				ulong toReturn = (int8 << 56) + (int7 << 48) + (int6 << 40) + (int5 << 32) + (int4 << 24) + (int3 << 16) + (int2 << 8) + (int1);
				return (long)toReturn;
			}
		}

		/// <summary>
		/// Write data to the network client as a string
		/// </summary>
		/// <param name="data">Data to write</param>
		public virtual void Write(string data)
		{
			if (tcpClient != null)
			{
				// Sends in chunks of at most 4100 chars; e.g. 9000 chars go out as 4100, 4100 and
				// 800.
				for (int i = 0, same = 0; i < data.Length; i += same)
				{
					same = Math.Min(data.Length - i, 4100);

					//write up to 4100 bytes
					for (int j = 0; j < same; j++)
					{
						// Keeps only the low 8 bits of each char, so text beyond Latin-1 is
						// altered; this is a byte channel, not a text encoding.
						sendBuffer[j] = (byte)(data[j + i]);
					}

					tcpClient.GetStream().Write(sendBuffer, 0, same);
				}
			}
		}

		/// <summary>
		/// Write data to the network client as an integer
		/// </summary>
		/// <param name="data">Data to write</param>
		public virtual void Write(int data)
		{
			if (tcpClient != null)
			{
				byte[] sendBuffer = new byte[4];

				// Little-endian like intToString; for negative input % gives negative remainders,
				// so the bytes are not two's complement.
				sendBuffer[0] = (byte)(data % 256);
				data /= 256;
				sendBuffer[1] = (byte)(data % 256);
				data /= 256;
				sendBuffer[2] = (byte)(data % 256);
				data /= 256;
				sendBuffer[3] = (byte)(data % 256);

				tcpClient.GetStream().Write(sendBuffer, 0, 4);
			}
		}

		/// <summary>
		/// Write data to the network client as a long
		/// </summary>
		/// <param name="data">Data to write</param>
		public virtual void Write(long data)
		{
			if (tcpClient != null)
			{
				byte[] sendBuffer = new byte[8];

				sendBuffer[0] = (byte)(data % 256L);
				data /= 256L;
				sendBuffer[1] = (byte)(data % 256L);
				data /= 256L;
				sendBuffer[2] = (byte)(data % 256L);
				data /= 256L;
				sendBuffer[3] = (byte)(data % 256L);
				data /= 256L;
				sendBuffer[4] = (byte)(data % 256L);
				data /= 256L;
				sendBuffer[5] = (byte)(data % 256L);
				data /= 256L;
				sendBuffer[6] = (byte)(data % 256L);
				data /= 256L;
				sendBuffer[7] = (byte)(data % 256L);
				// This last division has no effect on what is sent.
				data /= 256L;

				tcpClient.GetStream().Write(sendBuffer, 0, 8);
			}
		}

		/// <summary>
		/// Write data to the network client as a byte array
		/// </summary>
		/// <param name="data">Data to write</param>
		/// <param name="offset">Where in the buffer to start reading</param>
		/// <param name="length">Number of bytes to read</param>
		public virtual void Write(byte[] data, int offset, int length)
		{
			if (tcpClient != null)
			{
				tcpClient.GetStream().Write(data, offset, length);
			}
		}

		/// <summary>
		/// AsyncCallback fired when there is data to be read from the network stream
		/// </summary>
		/// <param name="a">Async result</param>
		private void ReadCallback(IAsyncResult a)
		{
			try
			{
				if (tcpClient != null)
				{
					int read = tcpClient.GetStream().EndRead(a);

					// Zero bytes means the peer closed the connection; Stop raises Stopped and
					// then Disconnect.
					if (read == 0)
					{
						Stop();
						return;
					}

					OnRead(buffer, read);

					//there might be more data...
					//sometimes, for some reason, the network event doesn't fire (when there IS a packet, but client hung up)
					while (tcpClient.GetStream().DataAvailable)
					{
						read = tcpClient.GetStream().Read(buffer, 0, 4100);
						OnRead(buffer, read);
					}

					// Re-arms the read chain; an exception ends the chain and stops the client if the
					// connection is still open.
					tcpClient.GetStream().BeginRead(buffer, 0, 4100, new AsyncCallback(ReadCallback), tcpClient);
				}
			}
			catch (Exception)
			{
				if (tcpClient != null)
				{
					try
					{
						Stop();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Event called when the network handler thread has started and is waiting to recieve data
		/// </summary>
		protected virtual void OnStart()
		{
			// Reads the field without a local copy, so a handler removed on another thread between
			// check and call could leave this calling null.
			if (startHandler != null)
			{
				startHandler(this, new EventArgs());
			}
		}

		/// <summary>
		/// Event called when new data has been read from the network client connection
		/// </summary>
		/// <param name="buffer">Buffer of the data just read</param>
		/// <param name="readData">Size of the data just read</param>
		protected virtual void OnRead(byte[] buffer, int readData)
		{
			if (readHandler != null)
			{
				readHandler(this, new NetworkReadEventArgs(buffer, readData));
			}
		}

		/// <summary>
		/// Event called when the network handling thread has terminated
		/// </summary>
		protected virtual void OnStop()
		{
			if (stopHandler != null)
			{
				stopHandler(this, new EventArgs());
			}
		}

		/// <summary>
		/// Event called when the client connection has been disconnected
		/// </summary>
		protected virtual void OnDisconnect()
		{
			if (disconnectHandler != null)
			{
				disconnectHandler(this, new EventArgs());
			}
		}
	}

	/// <summary>
	/// Network event for when data is read from the network socket
	/// </summary>
	public class NetworkReadEventArgs : EventArgs
	{
		private byte[] buffer;
		private int read;

		/// <summary>
		/// Data in buffer
		/// </summary>
		public byte[] Buffer
		{
			get { return buffer; }
			set { this.buffer = value; }
		}

		/// <summary>
		/// Number of bytes placed in buffer
		/// </summary>
		public int Read
		{
			get { return read; }
			set { this.read = value; }
		}

		/// <summary>
		/// Network read event constructor
		/// </summary>
		/// <param name="buffer">Buffer of the data just read</param>
		/// <param name="read">Size of the data just read</param>
		public NetworkReadEventArgs(byte[] buffer, int read)
		{
			this.buffer = buffer;
			this.read = read;
		}
	}
}
