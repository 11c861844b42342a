/*
 * Wraps one TcpClient connection. Start raises Started and begins a chain of asynchronous reads,
 * each raising Read with the received chunk; Stop closes the connection, raising Stopped and, if
 * the connection was open, Disconnect. All reads land in one shared receive buffer, so a Read
 * handler must use or copy the bytes before returning. Writes go synchronously to the network
 * stream, with integers framed low byte first and strings sent one byte per character; SendFile
 * uses these to send a file as length-prefixed chunks ended by a zero length, which bytesToInt can
 * read back. A null tc means stopped, and every Write overload and DoRead checks it.
 */
using System;
using System.Net.Sockets;
using System.IO;

namespace Mirilix.Windows.Utilities.Server
{
    /// <summary>
    /// A delegate for network events.
    /// </summary>
    public delegate void NetworkDelegate(object sender, EventArgs e);
    /// <summary>
    /// A delegate for network read events.
    /// </summary>
    public delegate void NetworkReadDelegate(object sender, NetworkReadEventArgs e);

    /// <summary>
    /// A class to represent a TCP/IP client.
    /// </summary>
    public class Client
    {
        public const string SERVER_PROTOCOL_VERSION = "Server1.5";

        /// <summary>
        /// Size of both buffers, which makes it the most one read delivers and the largest chunk
        /// Write(string) sends at a time.
        /// </summary>
        const int MaxCapacity = 4100;

        #region protected fields
        protected TcpClient      tc;
        #endregion protected fields
        #region private fields
        /// <summary>
        /// Reused by every read and handed to Read handlers as the same array, so the next read
        /// overwrites what handlers received.
        /// </summary>
        private byte[] myBuffer      = new byte[MaxCapacity];
        /// <summary>
        /// Staging buffer reused by each Write(string) call.
        /// </summary>
        private byte[] myWriteBuffer = new byte[MaxCapacity];
        #endregion private fields

        #region public events
        /// <summary>
        /// Called whenever data is sent by the server.
        /// </summary>
        public event NetworkReadDelegate    Read;
        /// <summary>
        /// Called whenever the client is disconnect, either by itself or by the server.
        /// </summary>
        public event NetworkDelegate        Disconnect;
        /// <summary>
        /// Called whenever the client is started.
        /// </summary>
        public event NetworkDelegate        Started;
        /// <summary>
        /// Called whenever the client is stopped.
        /// </summary>
        public event NetworkDelegate        Stopped;
        #endregion

        /// <summary>
        /// Constructs a client with a given host name string and port number.
        /// </summary>
        public Client(string hostname, int port)
        {
            // The TcpClient constructor connects at once and throws if it cannot.
            this.tc = new TcpClient(hostname, port);
            if(this.tc == null)
            {
                throw new ArgumentNullException("tc", "Must give a valid TcpClient.");
            }
        }

        /// <summary>
        /// Constructs a client with an initialized TcpClient.
        /// </summary>
        public Client(TcpClient tc)
        {
            if(tc == null)
            {
                throw new ArgumentNullException("tc", "Must give a valid TcpClient.");
            }

            this.tc = tc;
        }

        /// <summary>
        /// Starts the client's IO.
        /// </summary>
        public void Start()
        {
            // Started is raised before reading begins. If BeginRead fails, the connection
            // is closed and its reference dropped so IsStopped reports true, without raising Disconnect.
            try
            {
                OnStart();
                // A Started handler that calls Stop leaves tc null, and then no read is posted.
                if (tc != null)
                    tc.GetStream().BeginRead(myBuffer, 0, MaxCapacity, DoRead, tc);
            }
            catch (Exception)
            {
                if (tc != null)
                    tc.Close();
                tc = null;
            }
        }

        /// <summary>
        /// Stops the client's IO.
        /// </summary>
        public void Stop()
        {
            // Stopped is raised on every call, even when the client is already stopped; Disconnect
            // is raised only when an open connection is closed here.
            OnStop();
            if (tc != null)
            {
                tc.Close();
                // Clearing tc is what IsStopped reports, and it makes later writes and pending
                // read callbacks do nothing.
                tc = null;
                
                OnDisconnect();
            }
        }

        public bool IsStopped()
        {
            return tc == null;
        }

        public void SendFile(string filename)
        {
            // Each chunk of up to 2048 bytes is preceded by its length as four bytes. A 5000-byte
            // file goes out as chunks of 2048, 2048 and 904 bytes, followed by a length of 0 as
            // the end marker. A missing file throws before anything is sent.
            byte[] buffer = new byte[2048];
            int nRead = 0;

            using (Stream stream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                do
                {
                    nRead = stream.Read(buffer, 0, 2048);

                    if (nRead > 0)
                    {
                        // The length header goes through Write(string), which sends each of its
                        // four chars as one byte.
                        this.Write(Client.intToString(nRead));
                        this.Write(buffer, 0, nRead);
                    }

                } while (nRead > 0);
            }

            this.Write(Client.intToString(0));
        }

        /// <summary>
        /// Packs the value low byte first into four chars, each below 256. For 904: 904 % 256 =
        /// 136, then 904 / 256 = 3, giving chars 136, 3, 0, 0.
        /// </summary>
        protected static string intToString(int integer)
        {
            string result = "";
            for(int i = 0; i < 4; i++)
            {
                result += ((char)(integer % 256)).ToString();
                integer /= 256;
            }

            return result;
        }

        /// <summary>
        /// Reads four bytes low byte first, the layout that intToString and Write(int) produce:
        /// 136, 3, 0, 0 gives (3 &lt;&lt; 8) + 136 = 904. Needs four bytes from position onward.
        /// </summary>
        protected static uint bytesToInt(byte[] buffer, int position)
        {
            byte i4 = buffer[position + 3];
            uint i3 = buffer[position + 2];
            uint i2 = buffer[position + 1];
            uint i1 = buffer[position + 0];

            return ((uint)i4 << 24) + (i3 << 16) + (i2 << 8) + (i1);
        }

        /// <summary>
        /// Eight-byte counterpart, matching the layout Write(long) produces.
        /// </summary>
        protected static long bytesToInt64(byte[] buffer, int position)
        {
            byte i8 = buffer[position + 7];
            long i7 = (long)buffer[position + 6];
            long i6 = (long)buffer[position + 5];
            long i5 = (long)buffer[position + 4];
            long i4 = (long)buffer[position + 3];
            long i3 = (long)buffer[position + 2];
            long i2 = (long)buffer[position + 1];
            long i1 = (long)buffer[position + 0];

            return ((long)i8 << 56) + (i7 << 48) + (i6 << 40) + (i5 << 32) + (i4 << 24) + (i3 << 16) + (i2 << 8) + (i1);
        }

        /// <summary>
        /// Each char is cast to a byte, so only its low eight bits are sent. A 10000-char string
        /// goes out in writes of 4100, 4100 and 1800 bytes.
        /// </summary>
        public virtual void Write(string data)
        {
            if(tc != null)
            {
                int i = 0;
                int size = 0;
                while(i < data.Length)
                {
                    size = Math.Min(data.Length - i, MaxCapacity);

                    for(int j = 0; j < size; j++)
                    {
                        this.myWriteBuffer[j] = (byte)data[j + i];
                    }

                    tc.GetStream().Write(myWriteBuffer, 0, size);
                    i += size;
                }
            }
        }

        /// <summary>
        /// Same low-byte-first layout as intToString, but sent directly as bytes.
        /// </summary>
        public virtual void Write(int data)
        {
            if(tc != null)
            {
                byte[] buffer = new byte[4];
                buffer[0] = (byte)(data %   256); data /=   256;
                buffer[1] = (byte)(data %   256); data /=   256;
                buffer[2] = (byte)(data %   256); data /=   256;
                buffer[3] = (byte)(data %   256);

                tc.GetStream().Write(buffer, 0, 4);
            }
        }

        public virtual void Write(long data)
        {
            if(tc != null)
            {
                byte[] buffer = new byte[8];
                buffer[0] = (byte)(data %   256); data /=   256;
                buffer[1] = (byte)(data %   256); data /=   256;
                buffer[2] = (byte)(data %   256); data /=   256;
                buffer[3] = (byte)(data %   256); data /=   256;
                buffer[4] = (byte)(data %   256); data /=   256;
                buffer[5] = (byte)(data %   256); data /=   256;
                buffer[6] = (byte)(data %   256); data /=   256;
                buffer[7] = (byte)(data %   256);

                tc.GetStream().Write(buffer, 0, 8);
            }
        }

        /// <summary>
        /// Sent as given, with no length prefix.
        /// </summary>
        public virtual void Write(byte[] data, int offset, int length)
        {
            if(tc != null)
            {
                tc.GetStream().Write(data, offset, length);
            }
        }

        /// <summary>
        /// Data already available is drained synchronously before the next read is started. A
        /// zero-byte read means the remote side closed, which triggers Stop. An exception ends
        /// the read loop and calls Stop if the connection is still open.
        /// </summary>
        private void DoRead(IAsyncResult result)
        {
            // Runs on the thread that completes the asynchronous read, so Read, Stopped and
            // Disconnect raised from here do not run on the thread that called Start.
            try
            {
                if(tc != null)
                {
                    int read = tc.GetStream().EndRead(result);

                    if(read == 0)
                    {
                        this.Stop();
                        return;
                    }
                    this.OnRead(myBuffer, read);
                    // Each drained chunk goes into the same myBuffer, so handlers see one chunk
                    // before the next read overwrites it.
                    while(tc.GetStream().DataAvailable)
                    {
                        read = tc.GetStream().Read(myBuffer, 0, MaxCapacity);
                        this.OnRead(myBuffer, read);
                    }
                    // Posting the next read here keeps the loop going. If a Read handler called
                    // Stop, tc is null, this access throws, and the catch below ends the loop.
                    tc.GetStream().BeginRead(myBuffer, 0, MaxCapacity, DoRead, tc);
                }
            }
            catch (Exception)
            {
                if (tc != null)
                {
                    // Failures in Stop, including those thrown by Stopped or Disconnect handlers,
                    // are swallowed here.
                    try
                    {
                        this.Stop();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        protected virtual void OnStart()
        {
            if(this.Started != null)
            {
                this.Started(this, new EventArgs());
            }
        }

        protected virtual void OnRead(byte[] buffer, int readData)
        {
            if(this.Read != null)
            {
                // Handlers receive the shared buffer itself, and only its first readData bytes
                // come from this read.
                this.Read(this, new NetworkReadEventArgs(buffer, readData));
            }
        }

        protected virtual void OnStop()
        {
            if(this.Stopped != null)
            {
                this.Stopped(this, new EventArgs());
            }
        }

        protected virtual void OnDisconnect()
        {
            if(this.Disconnect != null)
            {
                this.Disconnect(this, new EventArgs());
            }
        }
    }
}
