/*
 * Wraps a .NET Stream as a "ReadStream" script object whose read(n) returns up to n bytes as a
 * lowercase hex string, two characters per byte. The object owns the stream and closes it when a
 * read reaches end of data or when Close is called. After that, every read returns an empty
 * string.
 */
namespace Mirilix.JavaScript
{
    using System;
    using System.Text;
    using System.IO;

    using DradeZa.Util;
    using DradeZa.Forms;
    using DradeZa.Exceptions;
    using Mirilix.Utilities;
    using DradeZa;

    /// <summary>
    /// This class handles #PDL JavaScript read-stream for HyperReadStreams
    /// </summary>
    public class JSReadStream : JSObject
    {
        // Fields
        private Stream m_oStream;

        // Constructors
        internal JSReadStream(System.IO.Stream pStream)
        {
            this.m_oStream = pStream;
        }

        // Properties
        protected override string ClassName
        {
            get { return "ReadStream"; }
        }

        // Methods

        public override void Close()
        {
            // Nulling the field makes repeated Close calls harmless.
            if (this.m_oStream != null)
            {
                this.m_oStream.Close();
                this.m_oStream = null;
            }

            base.Close();
        }

        protected override bool BuildMethods()
        {
            BuildMethod(new JavaScriptEngine.JSNative(this.Read), "read", 1);
            BuildMethodsFinalizer();
            return true;
        }

        private bool Read(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 1)
            {
                JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            int len = JavaScriptEngine.JSVAL_TO_INT(argv[0]);
            String ret = String.Empty;

            // A negative count raises TypeError and returns false.
            if (len < 0)
            {
                JSObject.ThrowError(cx, JSErrorEnum.TypeError);
                return false;
            }

            if (this.m_oStream != null)
            {
                // The buffer is capped at 4096 bytes. A count of 0 makes an empty buffer, the loop
                // never runs, lastRead stays -1, and the stream remains open.
                byte[] tmp = new byte[Math.Min(len, 4096)];
                int lastRead = -1;
                int alreadyRead = 0;
                StringBuilder sb = new StringBuilder();

                // Reads in chunks until n bytes arrive or Read returns 0. For example, n = 10000
                // can take chunks of 4096, 4096 and 1808.
                while (lastRead != 0 && alreadyRead < len)
                {
                    lastRead = this.m_oStream.Read(tmp, 0, Math.Min(tmp.Length, len - alreadyRead));
                    for (int i = 0; i < lastRead; i++)
                    {
                        byte b = tmp[i];
                        // Convert.ToString gives lowercase hex without padding, so byte 0x0A
                        // becomes "a" and is padded to "0a".
                        string b2 = Convert.ToString(b, 16);
                        if (b2.Length == 1)
                        {
                            sb.Append('0');
                        }

                        sb.Append(b2);
                    }

                    alreadyRead += lastRead;
                }

                // The stream is released only after a read returns 0. If exactly n bytes end the
                // stream, it stays open until the next call returns "".
                if (lastRead == 0)
                {
                    // We hit the end of the stream so close and release it.
                    this.m_oStream.Close();
                    this.m_oStream = null;
                }

                ret = sb.ToString();
            }

            IntPtr v = JavaScriptEngine.JS_NewUCStringCopyZ(cx, ret);
            rval = JavaScriptEngine.STRING_TO_JSVAL(v);

            return true;
        }
    }
}
