/*
 * Wraps a .NET Stream as a script object whose single read method returns the next bytes as a
 * lowercase hex string, two characters per byte. The wrapper owns the stream: it is disposed
 * either when a read reaches the end of the stream or when Close runs, and from then on every read
 * returns an empty string.
 */
using System;
using System.IO;
using Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// This object allows scripter to read the contents data inside App.fs.
    /// For example, doc can use this.getDataObjectContents to get
    /// file stream and the pass as argument to ReadStream constructor.
    /// </summary>
    public class JSReadStream : JSObject
    {
        /// <summary>
        /// Null once the stream has been exhausted or closed; both Read and Close test for null
        /// before touching it, so disposal happens at most once.
        /// </summary>
        private System.IO.Stream m_oStream;

        internal JSReadStream(Stream pStream)
        {
            m_oStream = pStream;
        }

        protected override string ClassName => "ReadStream";

        public override void Close()
        {
            if (m_oStream != null)
            {
                m_oStream.Dispose();
                m_oStream = null;
            }
            base.Close();
        }

        protected override bool BuildMethods()
        {
            BuildMethod(Read, "read", 1);

            BuildMethodsFinalizer();
            return true;
        }

        private bool Read(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 1)
            {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }
            // A negative count is clamped to 0, which skips the loop and yields an empty string.
            var nBytes = JavaScriptEngine.JSVAL_TO_INT(argv[0]);
            if (nBytes < 0)
            {
                nBytes = 0;
            }
            var sHex = String.Empty;
            if (m_oStream != null)
            {
                // The buffer is capped at 81920 bytes, so large requests are served in chunks; for
                // example, 200000 bytes are read as 81920, 81920 and then 36160.
                var rawBytes = new byte[Math.Min(nBytes, 81920)];
                var oBuilder = new System.Text.StringBuilder();
                // Starting at -1 lets the first pass run; the loop stops when the requested total
                // is reached or a Read returns 0 at end of stream.
                var nRead = -1;
                var nTotalRead = 0;
                while (nRead != 0 && nTotalRead < nBytes)
                {
                    nRead = m_oStream.Read(rawBytes, 0, Math.Min(rawBytes.Length, nBytes - nTotalRead));
                    for (var i = 0; i < nRead; i++)
                    {
                        // Base-16 conversion drops the leading zero, so 0x0A gives "a" and is
                        // padded to "0a".
                        var sByte = Convert.ToString(rawBytes[i], 16);
                        // JavaScript Hex strings need to be zero padded to 2
                        if (sByte.Length == 1)
                        {
                            oBuilder.Append('0');
                        }
                        oBuilder.Append(sByte);
                    }
                    nTotalRead = nTotalRead + nRead;
                }
                // A zero read means end of stream, so the stream is released and later calls
                // return "". With a count of 0 the loop never runs and the stream stays open.
                if (nRead == 0) 
                {
                    m_oStream.Dispose();
                    m_oStream = null;
                }
                sHex = oBuilder.ToString();
            }
            JavaScriptEngine.SetStringRVal(cx, sHex, ref rval);

            return true;
        }
    }
}
