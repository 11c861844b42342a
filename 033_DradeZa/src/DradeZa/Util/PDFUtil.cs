/*
 * Provides the shared helpers of the PDF code and one process-wide reporting object. The static
 * helpers cover temp file names, conversions between strings, bytes and streams,
 * deflate-compressed hex strings, tolerance-based comparison of numbers, points and rectangles,
 * number-to-string formatting, natural-order string comparison and unique IDs. The singleton
 * Report routes every message through SendReportMessage. Its current mode decides where a message
 * goes: a timestamped log file, message boxes, per-document tallies written by EndReport, or a
 * list of errors read back by unit tests. StartLog, StartReport and InitUnitTesting switch the
 * mode. EndLog and EndReport switch it back to Messaging. The active document set by SetActiveDoc
 * supplies box titles and report keys.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Reflection;
using System.Linq;
using DradeZa;
using DradeZa.PDFTypes;
using Mirilix.Fonts;
using Microsoft.Win32;
using DradeZa.PDFTypes.Extended;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.Zip;
using Mirilix.Utilities;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.Windows;

namespace DradeZa.Util
{
    /// <summary>
    /// The PDFUtil class consolidates all utility functions and classes. 
    /// </summary>
    public class PDFUtil
    {
        #region Public Constant Fields
        /// <summary>
        /// Tolerance used by the comparison helpers that take no epsilon. Two values count as equal
        /// only when they differ by strictly less than this amount, so 1.0 and 1.002 match but 1.0
        /// and 1.005 do not.
        /// </summary>
        public const float DEFAULT_EPSILON = 0.003f;
        #endregion

        #region Public Static Fields
        /// <summary>
        /// A copy of the Number format information so that floats will print consistently.
        /// </summary>
        public static System.Globalization.NumberFormatInfo NFI;
        /// <summary>
        /// A copy of the Culture information used for NFI.
        /// </summary>
        public static System.Globalization.CultureInfo ENGLISH_CULTURE_INFO;
        /// <summary>
        /// The object that manages all calls for logging, reporting and messaging.
        /// </summary>
        public static PDFUtil Report;
        #endregion

        #region Private Static Fields
        /// <summary>
        /// A reference to the Iconinator.
        /// </summary>
        private static Iconinator sIconinator;
        #endregion

        #region Static Constructors
        /// <summary>
        /// Builds the fixed en-US formatting data before the singleton is created, so the
        /// PDFNumtoStr output does not depend on the user's locale. If the culture cannot be
        /// created, the empty catch leaves NFI null, and ToString(null) then formats with the
        /// current culture.
        /// </summary>
        static PDFUtil()
        {
            try
            {
                ENGLISH_CULTURE_INFO = new System.Globalization.CultureInfo("en-US", false);
                NFI = ENGLISH_CULTURE_INFO.NumberFormat;
            }
            catch
            {
            }
            // The only instance of the class, since the constructor is private. Creating it here
            // also hooks the external logging and font events, so they report from the moment the
            // class is first touched.
            Report = new PDFUtil();
        }
        #endregion

        #region Public Static Properties
        /// <summary>
        /// Gets the current Iconinator object.
        /// </summary>
        /// <value>The current Iconinator object.</value>
        public static Iconinator ICONINATOR
        {
            get
            {
                // Creates the object lazily on first access and returns the same instance to every
                // later caller.
                if (sIconinator == null)
                {
                    sIconinator = new Iconinator();
                }
                return sIconinator;
            }
        }
        #endregion

        #region Public & Private Enums
        /// <summary>
        /// Message severity. SendReportMessage uses it to pick the category prefix, the log line
        /// tag and the message box icon and title.
        /// </summary>
        public enum MsgTypeEnu
        {
            None    = 0,
            Message = 1,
            Warning = 2,
            Error   = 3,
            Debug   = 4
        }
        /// <summary>
        /// Where SendReportMessage delivers messages. A new instance starts in Messaging mode, and
        /// EndLog and EndReport return to it.
        /// </summary>
        public enum ReportModeEnum
        {
            Logging     = 0,
            Messaging   = 1,
            Reporting   = 2,
            UnitTest    = 3
        }
        #endregion

        #region Public Static Delegates
        /// <summary>
        /// Signature of the OnReportMessage subscribers. The category they receive is the one
        /// SendReportMessage has rewritten, which may carry a prefix such as "Error\".
        /// </summary>
        public delegate void ReportMessageHandler(MsgTypeEnu pMsgTypeEnum, string pSubCatDir, string pMessage, bool pSilent);
        #endregion

        #region Public Static Event
        /// <summary>
        /// Raised at the end of SendReportMessage for every delivered message while the lock is
        /// still held. In Messaging mode silent messages return before this point, so subscribers
        /// never see them.
        /// </summary>
        public event ReportMessageHandler OnReportMessage;
        #endregion

        #region Private Static Fields
        /// <summary>
        /// Whether the Debug value is set in the registry settings.
        /// </summary>
        private static Lazy<bool> sDebugSetting = new Lazy<bool>(
            () =>
            {
                RegistryKey lKey = Registry.CurrentUser.OpenSubKey(@"Software\Mirilix Software");
                if (lKey != null)
                {
                    try
                    {
                        return (int)lKey.GetValue("Debug", 0) == 1;
                    }
                    catch
                    {
                        return true;
                    }
                    finally
                    {
                        lKey.Close();
                    }
                }
                return false;
            }
        );
        /// <summary>
        /// Enables the Pass2 extra reporting.
        /// </summary>
        public static bool PASS_2 = false;
        #endregion

        #region Private Fields
        /// <summary>
        /// Delivery mode that SendReportMessage reads. The Start/End and InitUnitTesting methods
        /// change it.
        /// </summary>
        private ReportModeEnum mReportMode = ReportModeEnum.Messaging;
        /// <summary>
        /// Guards the log writer and the report state. Err and SendReportMessage both take it, and
        /// that nesting is allowed because the same thread can re-enter a Monitor lock.
        /// </summary>
        private object mLock = new object();
        /// <summary>
        /// In logging mode this holds the full log file path. In reporting mode it holds the output
        /// folder that EndReport writes into.
        /// </summary>
        private string mFilePath = null;
        /// <summary>
        /// Gates Debug and DebugExtended and adds full exception text in Err. StartLog sets it from
        /// its argument, StartReport sets it to true, and EndReport clears it.
        /// </summary>
        private bool mDebugMode = false;
        private bool mShowMilliseconds = false;
        /// <summary>
        /// Supplies the message box title and the file-name keys of the report. Reporting and
        /// timing calls are ignored while it is null.
        /// </summary>
        private Document mActiveDocument = null;
        private int mActivePage = 0;
        /// <summary>
        /// Error lines collected in UnitTest mode. StartTest clears the list and EndTest copies it
        /// out.
        /// </summary>
        private List<string> mUnitTestErrors = new List<string>();
        private StreamWriter mLogWriter = null;
        /// <summary>
        /// Set by StartLog or StartReport. EndReport subtracts it from mEndTime to print the total
        /// run time.
        /// </summary>
        private DateTime mStartTime;
        private DateTime mEndTime;
        /// <summary>
        /// Chooses how mReportItems is nested. When true it maps file name to category to messages.
        /// When false it maps category to message to file names.
        /// </summary>
        private bool mReportByFile = false;
        /// <summary>
        /// Null outside reporting mode. SendReportMessage skips recording while it is null, and
        /// EndReport sets it back to null.
        /// </summary>
        private Dictionary<string, Dictionary<string, ReportItem>> mReportItems = null;
        private Dictionary<string, ReportTimer> mReportTimers = null;
        private Dictionary<string, ReportValue> mReportValues = null;
        /// <summary>
        /// Categories left out of the report output. The check uses the full rewritten category,
        /// for example "Error\Fonts", not only the part the caller passed.
        /// </summary>
        private List<string> mReportFilter = null;
        private List<ReportSubDirectory> mReportSubDirectories = null;
        /// <summary>
        /// Nesting level given to each new ReportSubDirectory. StartSubDirectory raises it and
        /// EndSubDirectory lowers it, so the two calls must be paired.
        /// </summary>
        private int mSubDirectoryDepth = 0;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUtil"/> class.
        /// </summary>
        private PDFUtil()
        {
            // Routes messages raised through the external logging events into this instance, so
            // they follow the same mode rules as direct calls.
            Mirilix.NORTEVEX.Logging.OnErr += new Mirilix.NORTEVEX.Logging.ErrHandler(this.Err);
            Mirilix.NORTEVEX.Logging.OnMsgSilent += new Mirilix.NORTEVEX.Logging.MsgHandler(this.MsgSilent);
            Mirilix.NORTEVEX.Logging.OnTimerStart += new Mirilix.NORTEVEX.Logging.MsgHandler(this.TimerStart);
            Mirilix.NORTEVEX.Logging.OnTimerEnd += new Mirilix.NORTEVEX.Logging.MsgHandler(this.TimerEnd);

            // Font debug messages come in as silent messages and font exceptions as errors.
            FontUtil.OnDebugMessage += (s, e) => MsgSilent(s, e);
            FontUtil.OnDebugException += (a, s) => Err(a, s);
        }
        #endregion

        #region Destructor
        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="PDFUtil"/> is reclaimed by garbage collection.
        /// </summary>
        /// <remarks>
        /// The destructor is used to call the EndLog method if it was a logging session.
        /// </remarks>
        ~PDFUtil()
        {
            try
            {
                // Runs in the finalizer so that a log left open still gets its end section and is
                // closed. The empty catch keeps a failure from escaping the finalizer thread.
                lock (mLock)
                {
                    if (this.mLogWriter != null)
                    {
                        this.EndLog();
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Public Delegates
        public static string GetTempFile(string pFileName)
        {
            // Uses ".pdf" as the extension.
            return PDFUtil.GetTempFile(pFileName, ".pdf");
        }
        public static string GetTempFile(string pFileName, string pExtension)
        {
            // Only the base name of the input is kept, and its directory and extension are
            // dropped. For example, "C:\x\report.txt" becomes "<temp>\report" before the extension
            // is added.
            string lFilePath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(pFileName));
            string lCompleteFilePath = lFilePath + pExtension;
            int lCount = 0;
            // Adds a bracketed counter until the name is not taken. If report.pdf exists it tries
            // report[1].pdf, then report[2].pdf, and so on. The file is not created, so another
            // process could take the name before the caller uses it.
            while (File.Exists(lCompleteFilePath))
            {
                lCount++;
                lCompleteFilePath = lFilePath + "[" + lCount.ToString() + "]" + pExtension;
            }
            return lCompleteFilePath;
        }

        public static byte[] StrToByte(string pData)
        {
            // Keeps only the low 8 bits of each UTF-16 char. U+00E9 becomes 0xE9, and a char above
            // U+00FF loses its high byte, so U+0141 becomes 0x41. The output is as long as the
            // input.
            int lLength = pData.Length;
            byte[] lOutput = new byte[lLength];
            for (int i = 0; i < lLength; i++)
            {
                lOutput[i] = (byte)pData[i];
            }
            return lOutput;
        }
        public static string ByteToStr(byte[] pData)
        {
            char[] lOutput = new char[pData.Length];
            // Array.Copy widens each byte to a char with the same code, which is the inverse of
            // StrToByte for text whose chars are all at most U+00FF.
            Array.Copy(pData, lOutput, pData.Length);

            return new string(lOutput);
        }
        public static byte[] StreamToBuffer(string pFileName)
        {
            byte[] data;
            // Returns null when the file does not exist. The file is opened read-only with shared
            // read and is closed by the using block after copying.
            if (File.Exists(pFileName))
            {
                using (Stream lStrmRead = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    data = StreamToBuffer(lStrmRead);
                }
            }
            else
            {
                return null;
            }
            return data;
        }
        /// <summary>
        /// Reads a stream's contents into a byte array.
        /// </summary>
        /// <param name="pStream"></param>
        /// <returns></returns>
        public static byte[] StreamToBuffer(Stream pStream)
        {
            MemoryStream lStream;
            // A MemoryStream is returned whole through ToArray, whatever its current position. Any
            // other stream is read from its current position to the end.
            if (pStream is MemoryStream && pStream.CanWrite)
            {
                lStream = pStream as MemoryStream;
                return lStream.ToArray();
            }
            lStream = new MemoryStream();
            byte[] lBuffer = new byte[4096];
            int lCount = -1;
            // Reads 4096-byte chunks until Read returns 0. The last write of zero bytes does
            // nothing.
            while (lCount != 0)
            {
                lCount = pStream.Read(lBuffer, 0, 4096);
                lStream.Write(lBuffer, 0, lCount);
            }

            return lStream.ToArray();
        }
        /// <summary>
        /// Reads a stream's contents into a byte array.
        /// </summary>
        /// <param name="pStream"></param>
        /// <returns></returns>
        public static byte[] StreamToBuffer(Stream pStream, int pSize)
        {
            MemoryStream lStream;
            // A MemoryStream takes the same shortcut as the other overload and returns its whole
            // content, so pSize does not apply to it.
            if (pStream is MemoryStream && pStream.CanWrite)
            {
                lStream = pStream as MemoryStream;
                return lStream.ToArray();
            }
            byte[] lBuffer = new byte[pSize];
            // Loops until pSize bytes are read or Read returns 0. If the stream runs out early,
            // the array is still pSize long and the rest stays zero. With pSize 10 and a 6-byte
            // stream, bytes 6 to 9 are 0.
            for (int lCount = -1, i = 0; ((i != pSize) && (lCount != 0)); i += lCount)
            {
                lCount = pStream.Read(lBuffer, i, pSize - i);
            }
            return lBuffer;
        }
        public static string StreamToString(Stream pStream)
        {
            StringBuilder lStr = new StringBuilder();
            int lByte = 0;
            try
            {
                // Each byte becomes one char with the same code, so the result is a byte-for-byte
                // Latin-1 style string.
                while ((lByte = pStream.ReadByte()) != (-1))
                {
                    lStr.Append((char)lByte);
                }
            }
            catch (Exception e)
            {
                // An exception whose message is exactly "Unexpected EOF" ends the read without a
                // report. Any other exception goes to Report.Err. In both cases the text read so
                // far is returned.
                if (!e.Message.Equals("Unexpected EOF"))
                {
                    PDFUtil.Report.Err(e);
                }
            }

            return lStr.ToString();
        }
        public static string StreamToString(string pFileName)
        {
            string output;
            // Returns null for a missing file. Otherwise the read follows the Stream overload
            // above.
            if (File.Exists(pFileName))
            {
                using (Stream lStrmRead = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    output = StreamToString(lStrmRead);
                }
            }
            else
            {
                return null;
            }
            return output;
        }
        public static bool CompareFloat(float p1, float p2)
        {
            // The test is a strict less-than against DEFAULT_EPSILON, so a difference equal to the
            // epsilon counts as unequal.
            return (Math.Abs(p1 - p2) < DEFAULT_EPSILON);
        }
        public static bool CompareFloat(float p1, float p2, double pEpsilon)
        {
            return (Math.Abs(p1 - p2) < pEpsilon);
        }
        public static bool CompareDouble(double p1, double p2)
        {
            return (Math.Abs(p1 - p2) < DEFAULT_EPSILON);
        }
        public static bool CompareDouble(double p1, double p2, double pEpsilon)
        {
            return (Math.Abs(p1 - p2) < pEpsilon);
        }
        public static bool ComparePoint(Point p1, Point p2)
        {
            // Integer points are compared exactly, with no tolerance.
            return ((p1.X == p2.X) && (p1.Y == p2.Y));
        }
        public static bool ComparePoint(PointF p1, PointF p2)
        {
            // Each axis is tested on its own against the epsilon. This accepts a square around p1
            // rather than a circle, so points 0.002 apart on both axes still match.
            return ((Math.Abs(p1.X - p2.X) < DEFAULT_EPSILON) &&
                    (Math.Abs(p1.Y - p2.Y) < DEFAULT_EPSILON)
                   );
        }
        public static bool ComparePoint(PointF p1, PointF p2, float pEpsilon)
        {
            return ((Math.Abs(p1.X - p2.X) < pEpsilon) &&
                    (Math.Abs(p1.Y - p2.Y) < pEpsilon)
                   );
        }
        public static string StringToZippedHexString(string pString)
        {
            // Deflate-compresses the string after StrToByte has narrowed each char to one byte.
            // ZippedHexStringToString reverses the whole chain.
            MemoryStream lOutputStream = new MemoryStream();
            DeflaterOutputStream lDefStream = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.DeflaterOutputStream(lOutputStream);

            byte[] b = StrToByte(pString);
            lDefStream.Write(b, 0, b.Length);
            // Finish flushes the compressed data into lOutputStream. Reading the buffer before
            // this call would miss the tail of the data.
            lDefStream.Finish();
            lOutputStream.Position = 0;

            StringBuilder lHexBuilder = new StringBuilder();
            byte[] lByteArr = lOutputStream.ToArray();
            foreach (byte bytes in lByteArr)
            {
                lHexBuilder.Append((char)bytes);
            }

            // The compressed bytes become chars one for one, so PDFString can hex-encode them.
            string lHex = new PDFString(lHexBuilder.ToString(), PDFStringEncodeEnum.Encoded).EncodeHexValue;
            // Removes the first and last characters of the hex form. ZippedHexStringToString
            // restores them as '<' and '>' before decoding.
            lHex = lHex.Substring(1, lHex.Length - 2);
            return lHex;
        }
        /// <summary>
        /// Same steps as StringToZippedHexString, except the bytes are compressed as given with no
        /// char narrowing.
        /// </summary>
        public static string ByteArrayToZippedHexString(byte[] pData)
        {
            MemoryStream lOutputStream = new MemoryStream();
            DeflaterOutputStream lDefStream = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.DeflaterOutputStream(lOutputStream);

            lDefStream.Write(pData, 0, pData.Length);
            lDefStream.Finish();
            lOutputStream.Position = 0;

            StringBuilder lHexBuilder = new StringBuilder();
            byte[] lByteArr = lOutputStream.ToArray();
            foreach (byte bytes in lByteArr)
            {
                lHexBuilder.Append((char)bytes);
            }

            string lHex = new PDFString(lHexBuilder.ToString(), PDFStringEncodeEnum.Encoded).EncodeHexValue;
            lHex = lHex.Substring(1, lHex.Length - 2);
            return lHex;
        }
        public static string ZippedHexStringToString(string pString)
        {
            // Puts the angle brackets back around the hex text so PDFString can decode it. Its
            // Value holds one char per decoded byte, and StrToByte turns those chars back into the
            // compressed bytes.
            PDFString lPstr = new PDFString("<" + pString + ">", PDFStringEncodeEnum.HexStringEncoded);
            string lStr = lPstr.Value;
            byte[] b = PDFUtil.StrToByte(lStr);

            Stream lInputStream = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputStream(new MemoryStream(b));
            MemoryStream lOutputStream = new MemoryStream();

            byte[] lData = new byte[4096];
            int lCount = -1;
            // Inflates in 4096-byte chunks until Read returns 0. The check skips the final empty
            // write.
            while (lCount != 0)
            {
                lCount = lInputStream.Read(lData, 0, 4096);
                if (lCount != 0)
                {
                    lOutputStream.Write(lData, 0, lCount);
                }
            }
            lInputStream.Close();
            lOutputStream.Position = 0;

            byte[] lByteArr = lOutputStream.ToArray();
            StringBuilder lStringBuilder = new StringBuilder();
            // Widens each inflated byte back to a char, which undoes the narrowing done by
            // StrToByte during compression.
            foreach (byte bytes in lByteArr)
            {
                lStringBuilder.Append((char)bytes);
            }

            return lStringBuilder.ToString();
        }

        /// <summary>
        /// Same decoding as ZippedHexStringToString, but returns the inflated bytes without
        /// converting them to chars. It pairs with ByteArrayToZippedHexString.
        /// </summary>
        public static byte[] ZippedHexStringToByteArray(string pString)
        {
            PDFString lPstr = new PDFString("<" + pString + ">", PDFStringEncodeEnum.HexStringEncoded);
            string lStr = lPstr.Value;
            byte[] b = PDFUtil.StrToByte(lStr);

            Stream lInputStream = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputStream(new MemoryStream(b));
            MemoryStream lOutputStream = new MemoryStream();

            byte[] lData = new byte[4096];
            int lCount = -1;
            while (lCount != 0)
            {
                lCount = lInputStream.Read(lData, 0, 4096);
                if (lCount != 0)
                {
                    lOutputStream.Write(lData, 0, lCount);
                }
            }
            lInputStream.Close();
            lOutputStream.Position = 0;

            return lOutputStream.ToArray();
        }

        /// <summary>
        /// Returns the raw deflated bytes with no hex step. ZippedByteArrayToString reverses it.
        /// </summary>
        public static byte[] StringToZippedByteArray(string pString)
        {
            MemoryStream lOutputStream = new MemoryStream();
            DeflaterOutputStream lDefStream = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.DeflaterOutputStream(lOutputStream);

            byte[] b = StrToByte(pString);
            lDefStream.Write(b, 0, b.Length);
            lDefStream.Finish();
            lOutputStream.Position = 0;

            return lOutputStream.ToArray();
        }
        /// <summary>
        /// Inflates the bytes and widens each byte to a char, which undoes StringToZippedByteArray.
        /// </summary>
        public static string ZippedByteArrayToString(byte[] pBytes)
        {
            Stream lInputStream = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputStream(new MemoryStream(pBytes));
            MemoryStream lOutputStream = new MemoryStream();

            byte[] lData = new byte[4096];
            int lCount = -1;
            while (lCount != 0)
            {
                lCount = lInputStream.Read(lData, 0, 4096);
                if (lCount != 0)
                {
                    lOutputStream.Write(lData, 0, lCount);
                }
            }
            lInputStream.Close();
            lOutputStream.Position = 0;

            byte[] lByteArr = lOutputStream.ToArray();
            StringBuilder lStringBuilder = new StringBuilder();
            foreach (byte bytes in lByteArr)
            {
                lStringBuilder.Append((char)bytes);
            }

            return lStringBuilder.ToString();
        }
        public static string ZippedFileToString(string pFileName)
        {
            try
            {
                // Returns null when the file is missing, when it is empty, or when any exception
                // occurs in opening or inflating, because the catch below is empty.
                if (File.Exists(pFileName))
                {
                    // The using statement covers only the if that follows it, so the stream is
                    // disposed after the whole inflate block as well as by the explicit Close.
                    using (FileStream lFileStream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    if (lFileStream.Length > 0)
                    {
                        Stream lInputStream = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputStream(lFileStream);
                        MemoryStream lOutputStream = new MemoryStream();

                        byte[] lData = new byte[4096];
                        int lCount = -1;
                        while (lCount != 0)
                        {
                            lCount = lInputStream.Read(lData, 0, 4096);
                            if (lCount != 0)
                            {
                                lOutputStream.Write(lData, 0, lCount);
                            }
                        }
                        lInputStream.Close();
                        lFileStream.Close();
                        lOutputStream.Position = 0;

                        byte[] lByteArr = lOutputStream.ToArray();
                        StringBuilder lStringBuilder = new StringBuilder();
                        foreach (byte bytes in lByteArr)
                        {
                            lStringBuilder.Append((char)bytes);
                        }

                        return lStringBuilder.ToString();
                    }
                }
            }
            catch
            {
            }
            return null;
        }
        public static Stream LoadEmbeddedZipResource(string pName)
        {
            // Looks up the resource in the assembly that contains this code, so the name must
            // match a resource embedded there.
            Assembly lCurrentAssembly = Assembly.GetExecutingAssembly();
            Stream lStream = lCurrentAssembly.GetManifestResourceStream(pName);
            ZipInputStream zis = new ZipInputStream(lStream);
            // Moves to the first entry of the archive. Only that entry is read, and any further
            // entries are ignored.
            zis.GetNextEntry();

            MemoryStream lMemStream = new MemoryStream();

            int size = 4096;
            byte[] data = new byte[4096];
            // Copies the entry into memory so the zip and resource streams can be disposed before
            // returning.
            while (true)
            {
                size = zis.Read(data, 0, data.Length);
                if (size > 0)
                    lMemStream.Write(data, 0, size);
                else
                    break;
            }
            zis.Dispose();
            // Rewinds so the caller reads from the start. The caller owns the returned stream.
            lMemStream.Position = 0;
            return lMemStream;

        }
        #endregion

        #region Geometry Declarations
        /// <summary>
        /// Finds the minimum x of any point.
        /// </summary>
        /// <param name="points">An array of points.</param>
        /// <returns>The minimum x of any point.</returns>
        public static float MinPointX(params PointF[] points)
        {
            // Needs at least one point. With an empty array, indexing points[0] throws
            // IndexOutOfRangeException. The first element is compared with itself once, which does
            // no harm.
            float minX = points[0].X;
            foreach (PointF pt in points)
            {
                if (minX > pt.X) minX = pt.X;
            }
            return minX;
        }

        /// <summary>
        /// Finds the minimum y of any point.
        /// </summary>
        /// <param name="points">An array of points.</param>
        /// <returns>The minimum y of any point.</returns>
        public static float MinPointY(params PointF[] points)
        {
            // Same seed-and-scan pattern as MinPointX. An empty array throws here as well.
            float minY = points[0].Y;
            foreach (PointF pt in points)
            {
                if (minY > pt.Y) minY = pt.Y;
            }
            return minY;
        }

        /// <summary>
        /// Returns the the maximum x of any point.
        /// </summary>
        /// <param name="points">An array of points.</param>
        /// <returns>The maximum x of any point.</returns>
        public static float MaxPointX(params PointF[] points)
        {
            // Keeps the largest X. For (1,5), (4,2) and (3,9) it returns 4.
            float maxX = points[0].X;
            foreach (PointF pt in points)
            {
                if (maxX < pt.X) maxX = pt.X;
            }
            return maxX;
        }

        /// <summary>
        /// Returns the the maximum y of any point.
        /// </summary>
        /// <param name="points">An array of points.</param>
        /// <returns>The maximum y of any point.</returns>
        public static float MaxPointY(params PointF[] points)
        {
            // Keeps the largest Y. For (1,5), (4,2) and (3,9) it returns 9.
            float maxY = points[0].Y;
            foreach (PointF pt in points)
            {
                if (maxY < pt.Y) maxY = pt.Y;
            }
            return maxY;
        }

        #endregion

        #region Private Static Variables
        /// <summary>
        /// The document for which the content is currently being parsed.
        /// </summary>
        internal Document ActiveDocument
        {
            get
            {
                // Set only through SetActiveDoc. Null means no document is being processed, and
                // reporting, timers and named values are then skipped.
                return this.mActiveDocument;
            }
        }
        /// <summary>
        /// The current Page number
        /// </summary>
        internal int ActivePage
        {
            get
            {
                // SetActivePage stores the page number and SetActiveDoc resets it to 0. No code
                // here reads it.
                return this.mActivePage;
            }
        }
        #endregion

        #region Public Static Methods
        public void SetActiveDoc(Document pDoc)
        {
            // Moving to a new document restarts the page count at 0. Later reports are filed under
            // this document's FileName.
            this.mActiveDocument = pDoc;
            this.mActivePage = 0;
        }
        public void SetActivePage(int pPageNumber)
        {
            this.mActivePage = pPageNumber;
        }
        #endregion

        #region Messages
        public void Msg(string pMessage)
        {
            // Non-silent, so in Messaging mode the message opens a box.
            SendReportMessage(MsgTypeEnu.Message, null, pMessage, false);
        }
        public void Msg(string pSubCatDir, string pMessage)
        {
            SendReportMessage(MsgTypeEnu.Message, pSubCatDir, pMessage, false);
        }
        public void MsgSilent(string pMessage)
        {
            // Silent, so in Messaging mode it returns before the box and before OnReportMessage is
            // raised. The other modes still record or log it.
            SendReportMessage(MsgTypeEnu.Message, null, pMessage, true);
        }
        public void MsgSilent(string pSubCatDir, string pMessage)
        {
            SendReportMessage(MsgTypeEnu.Message, pSubCatDir, pMessage, true);
        }
        public void Err(Exception pE, string pMessage)
        {
            // Filed under the "Exception" category, with the message text put before the
            // exception's message.
            Err("Exception", pMessage, pE, false);
        }
        public void Err(Exception pE)
        {
            Err("Exception", null, pE, false);
        }
        public void Err(string pSubCatDir, Exception pE)
        {
            Err(pSubCatDir, null, pE, false);
        }
        public void Err(string pMessage)
        {
            // No category, so in non-logging modes the category becomes just the "Error" prefix.
            Err(null, pMessage, null, false);
        }
        public void Err(string pSubCatDir, string pMessage)
        {
            Err(pSubCatDir, pMessage, null, false);
        }
        public void Err(string pSubCatDir, string pMessage, Exception pE, bool pSilent)
        {
            // Holds the lock while building the text, so the message is put together and delivered
            // as one step on this thread.
            lock (mLock)
            {
                StringBuilder lBuilder = new StringBuilder();
                // Produces "message  - exception message" when both are given, and either part
                // alone otherwise. With both null the text is empty.
                if (pMessage != null)
                {
                    lBuilder.Append(pMessage);
                    lBuilder.Append("  - ");
                }
                if (pE != null)
                    lBuilder.Append(pE.Message);

                // The full stack text is added only in debug mode. Its line breaks are re-indented
                // with two tabs so the log lines stay grouped under the error.
                if (mDebugMode && pE != null)
                {
                    lBuilder.Append("\r\n\t\t");
                    lBuilder.Append(pE.ToString().Replace("\r\n", "\r\n\t\t"));
                    lBuilder.Append("\r\n");

                    // A SOAP exception's detail node text is added only when it is present and not
                    // empty.
                    if (pE is SoapException)
                    {
                        SoapException se = pE as SoapException;
                        if (se.Detail != null && !string.IsNullOrEmpty(se.Detail.InnerText))
                        {
                            lBuilder.Append("\r\n\t\t");
                            lBuilder.Append("Soap Exception Detail: " + se.Detail.InnerText);
                            lBuilder.Append("\r\n");
                        }
                    }
                }
                string lMessage = lBuilder.ToString();

                SendReportMessage(MsgTypeEnu.Error, pSubCatDir, lMessage, pSilent);
            }
        }
        public void ErrSilent(Exception e)
        {
            // Silent and filed under "Exception". Like every silent message, in Messaging mode it
            // produces no box and no event.
            Err("Exception", null, e, true);
        }
        public void Warn(string pMessage)
        {
            SendReportMessage(MsgTypeEnu.Warning, null, pMessage, false);
        }
        public void Warn(string pSubCatDir, string pMessage)
        {
            SendReportMessage(MsgTypeEnu.Warning, pSubCatDir, pMessage, false);
        }
        public void Debug(string pMessage)
        {
            // Dropped unless debug mode is on, which StartLog(…, true) or StartReport turns on.
            if (mDebugMode)
            {
                SendReportMessage(MsgTypeEnu.Debug, null, pMessage, false);
            }
        }
        public void Debug(string pSubCatDir, string pMessage)
        {
            if (mDebugMode)
            {
                SendReportMessage(MsgTypeEnu.Debug, pSubCatDir, pMessage, false);
            }
        }
        public bool IsDebugingOn
        {
            get
            {
                // Reflects mDebugMode, which StartLog, StartReport and EndReport change.
                return mDebugMode;
            }
        }
        public void DebugExtended(string pMessage)
        {
            // Has the same gate and delivery as Debug.
            if (mDebugMode)
            {
                SendReportMessage(MsgTypeEnu.Debug, null, pMessage, false);
            }
        }
        public void DebugExtended(string pSubCatDir, string pMessage)
        {
            if (mDebugMode)
            {
                SendReportMessage(MsgTypeEnu.Debug, pSubCatDir, pMessage, false);
            }
        }
        #endregion

        #region Main Internal Parsing
        /// <summary>
        /// Sends a message to the appropriate function depending on the current ReportingMode.
        /// </summary>
        /// <param name="pMsgTypeEnum">The MsgTypeEnu of the message to be delivered.</param>
        /// <param name="pSubCatDir">The subdirectory which should be used by the parser.</param>
        /// <param name="pMessage">The message to be delivered.</param>
        /// <param name="pSilent">A boolean specifying whether to show a message box.</param>
        private void SendReportMessage(MsgTypeEnu pMsgTypeEnum, string pSubCatDir, string pMessage, bool pSilent)
        {
            // Everything from formatting to raising the event runs under the lock, so log lines
            // and report tallies from different threads do not interleave.
            lock (mLock)
            {
                StringBuilder lBuilder = new StringBuilder();

                // Outside logging mode the category gets a severity prefix. Warn("Fonts", "x")
                // files under "Warning\Fonts", and Err("x") with no category files under "Error".
                // Message-type calls get no prefix.
                if (mReportMode != ReportModeEnum.Logging)
                {
                    switch (pMsgTypeEnum)
                    {
                        case MsgTypeEnu.Debug:
                            lBuilder.Append("Debug");
                            break;
                        case MsgTypeEnu.Error:
                            lBuilder.Append("Error");
                            break;
                        case MsgTypeEnu.Warning:
                            lBuilder.Append("Warning");
                            break;
                    }
                }
                if (pSubCatDir != null)
                {
                    if (lBuilder.Length > 0)
                    {
                        lBuilder.Append('\\');
                    }
                    lBuilder.Append(pSubCatDir);
                }

                // From here on the parameter holds the rewritten category. A null category becomes
                // "", and the log format and OnReportMessage receive that value.
                pSubCatDir = lBuilder.ToString();
                switch (mReportMode)
                {
                    case ReportModeEnum.Logging:
                        // Logging does nothing until StartLog has opened a writer. Messages sent
                        // before that, or after EndLog, are lost.
                        if (mLogWriter != null)
                        {
                            string lStrTime;
                            if (this.mShowMilliseconds)
                            {
                                lStrTime = DateTime.Now.ToString("HH:mm:ss fff");
                            }
                            else
                            {
                                lStrTime = DateTime.Now.ToString("HH:mm:ss");
                            }

                            if (pMessage == null)
                            {
                                pMessage = "";
                            }

                            // Each line reads "tag : time : category padded left to 25 chars, then
                            // the message". For example, "Error : 14:03:22 : Fonts
                            // bad glyph".
                            switch (pMsgTypeEnum)
                            {
                                case MsgTypeEnu.None:
                                    mLogWriter.WriteLine(pMessage);
                                    break;
                                case MsgTypeEnu.Warning:
                                    mLogWriter.WriteLine("Warn  : {0} : {1,-25} {2}",
                                                                            lStrTime,
                                                                            pSubCatDir,
                                                                            pMessage
                                                                           );
                                    break;
                                case MsgTypeEnu.Error:
                                    mLogWriter.WriteLine("Error : {0} : {1,-25} {2}",
                                                                            lStrTime,
                                                                            pSubCatDir,
                                                                            pMessage
                                                                           );
                                    break;
                                case MsgTypeEnu.Message:
                                    mLogWriter.WriteLine("      : {0} : {1,-25} {2}",
                                                                            lStrTime,
                                                                            pSubCatDir,
                                                                            pMessage
                                                                           );
                                    break;
                                case MsgTypeEnu.Debug:
                                    mLogWriter.WriteLine("D     : {0} : {1,-25} {2}",
                                                                            lStrTime,
                                                                            pSubCatDir,
                                                                            pMessage
                                                                           );
                                    break;
                            }
                            // Flushes after every line so the file holds all messages even if the
                            // process ends without EndLog.
                            mLogWriter.Flush();
                        }
                        break;
                    case ReportModeEnum.Reporting:
                        // In by-file mode the messages are grouped per document and then per
                        // category. The first message for a category creates its ReportItem and
                        // later ones are added to it.
                        if (mReportByFile)
                        {
                            if (mReportItems != null && mActiveDocument != null)
                            {
                                Dictionary<string, ReportItem> lErrorDictionary;
                                if (!mReportItems.TryGetValue(mActiveDocument.FileName, out lErrorDictionary))
                                {
                                    lErrorDictionary = new Dictionary<string, ReportItem>();
                                    mReportItems[mActiveDocument.FileName] = lErrorDictionary;
                                }

                                ReportItem lErrorItem;
                                if (!lErrorDictionary.TryGetValue(pSubCatDir, out lErrorItem))
                                {
                                    lErrorItem = new ReportItem(pMessage);
                                    lErrorDictionary[pSubCatDir] = lErrorItem;
                                }
                                else
                                {
                                    lErrorItem.Add(pMessage);
                                }
                            }
                        }
                        else
                        {
                            // Otherwise the grouping is per category and then per message text,
                            // and each entry collects the names of the files where that message
                            // occurred.
                            if (mReportItems != null && mActiveDocument != null)
                            {
                                Dictionary<string, ReportItem> lErrorDictionary;
                                if (!mReportItems.TryGetValue(pSubCatDir, out lErrorDictionary))
                                {
                                    lErrorDictionary = new Dictionary<string, ReportItem>();
                                    mReportItems[pSubCatDir] = lErrorDictionary;
                                }

                                ReportItem lErrorItem;
                                if (!lErrorDictionary.TryGetValue(pMessage, out lErrorItem))
                                {
                                    lErrorItem = new ReportItem(mActiveDocument.FileName);
                                    lErrorDictionary[pMessage] = lErrorItem;
                                }
                                else
                                {
                                    lErrorItem.Add(mActiveDocument.FileName);
                                }
                            }
                        }
                        break;
                    case ReportModeEnum.Messaging:
                        {
                            // Silent messages leave here, skipping both the box and the
                            // OnReportMessage call below.
                            if (pSilent)
                            {
                                return;
                            }

                            string lTitle;

                            // The active document's file name becomes the box title. With no
                            // active document the title is empty.
                            if (mActiveDocument != null)
                            {
                                lTitle = mActiveDocument.FileName;
                            }
                            else
                            {
                                lTitle = "";
                            }

                            switch (pMsgTypeEnum)
                            {
                                case MsgTypeEnu.None:
                                    // The box body is the category on one line and the message on
                                    // the next.
                                    MessageBox.Show(pSubCatDir + "\r\n" + pMessage, lTitle, MessageBoxButtons.OK, MessageBoxIcon.None);
                                    break;
                                case MsgTypeEnu.Warning:
                                    MessageBox.Show(pSubCatDir + "\r\n" + pMessage, "Waring: " + lTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    break;
                                case MsgTypeEnu.Error:
                                    MessageBox.Show(pSubCatDir + "\r\n" + pMessage, "Error: " + lTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    break;
                                case MsgTypeEnu.Message:
                                    MessageBox.Show(pSubCatDir + "\r\n" + pMessage, "Message: " + lTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    break;
                                case MsgTypeEnu.Debug:
                                    MessageBox.Show(pSubCatDir + "\r\n" + pMessage, "Debug: " + lTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    break;
                            }
                            break;
                        }
                    case ReportModeEnum.UnitTest:
                        // Only errors are collected, as "category: message". Err("Fonts", "bad")
                        // is stored as "Error\Fonts: bad".
                        if (pMsgTypeEnum == MsgTypeEnu.Error)
                        {
                            mUnitTestErrors.Add(pSubCatDir + ": " + pMessage);
                        }
                        break;
                }

                // The null check skips the call when nobody has subscribed.
                if (OnReportMessage != null)
                {
                    OnReportMessage(pMsgTypeEnum, pSubCatDir, pMessage, pSilent);
                }
            }
        }
        #endregion

        #region UnitTest Declarations
        public void InitUnitTesting()
        {
            // Only changes the mode. The error list keeps its contents until StartTest clears it.
            mReportMode = ReportModeEnum.UnitTest;
        }
        public void StartTest()
        {
            // Call this before each test so that EndTest returns only that test's errors.
            mUnitTestErrors.Clear();
        }

        public string[] EndTest()
        {
            // Returns a copy of the errors, so later messages do not change an array already
            // handed out.
            return mUnitTestErrors.ToArray();
        }
        #endregion

        #region Logging Declarations
        /// <summary>
        /// Always returns true. Any failure, including failure to open every candidate file, is
        /// swallowed by the outer catch and leaves messages unwritten.
        /// </summary>
        public bool StartLog(string pFileName, string pAppName, string pVersionNumber, string pSerialNumber, bool pDebugMode)
        {
            try
            {
                lock (mLock)
                {
                    // A null serial number is shown as "Unregistered" in the start section.
                    if (pSerialNumber == null)
                    {
                        pSerialNumber = "Unregistered";
                    }
                    // Switches to logging before the file is open. Messages that arrive before the
                    // writer exists are dropped by SendReportMessage.
                    mReportMode = ReportModeEnum.Logging;
                    mStartTime = DateTime.Now;
                    mDebugMode = pDebugMode;

                    // Logs go to a fixed folder under the user's temp path, and the folder is
                    // created on first use.
                    string lDesFolder = Path.GetTempPath() + "Mirilix Software";

                    if (!Directory.Exists(lDesFolder))
                    {
                        Directory.CreateDirectory(lDesFolder);
                    }
                    mFilePath = Path.Combine(lDesFolder, pFileName);
                    int lCount = 0;
                    // Runs only while no writer is open. If a log is already open the loop is
                    // skipped, the old writer is kept, and only a new start section is written to
                    // it.
                    while (mLogWriter == null && lCount < 1000)
                    {
                        try
                        {
                            if (File.Exists(mFilePath))
                            {
                                FileInfo lFileInfo = new FileInfo(mFilePath);
                                // A log larger than 1,000,000 bytes is moved to "<name>.old.log",
                                // replacing any earlier copy, and a fresh file is started.
                                // Failures during the move are ignored and the old file is then
                                // appended to.
                                if (lFileInfo.Length > 1000000)       // 1 megabyte
                                {
                                    // reset the log file
                                    try
                                    {
                                        string lOldFile = lDesFolder + "\\" + Path.GetFileNameWithoutExtension(mFilePath) + ".old.log";
                                        if (File.Exists(lOldFile))
                                        {
                                            File.Delete(lOldFile);
                                        }
                                        File.Copy(mFilePath, lOldFile);
                                        File.Delete(mFilePath);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }


                            // The banner is written only when a new file is created. An existing
                            // file is opened for appending instead.
                            if (!File.Exists(mFilePath))
                            {
                                mLogWriter = File.CreateText(mFilePath);
                                string lCompany = BrandManager.CompanyNameLong.ToUpper();
                                mLogWriter.WriteLine("***************************************************************");
                                mLogWriter.WriteLine("*                                                             *");
                                mLogWriter.WriteLine("*   {0,-58}*", lCompany);
                                mLogWriter.WriteLine("*   All Rights Reserved.                                      *");
                                mLogWriter.WriteLine("*                                                             *");
                                mLogWriter.WriteLine("*   Copyright 2002-2014 Mirilix Software, Inc.               *");
                                mLogWriter.WriteLine("*                                                             *");
                                mLogWriter.WriteLine("***************************************************************");
                            }
                            else
                            {
                                mLogWriter = File.AppendText(mFilePath);
                            }
                        }
                        catch
                        {
                            // If opening fails, for example because another process holds the
                            // file, the next try uses a numbered name. "app.log" becomes
                            // "app_1.log", then "app_2.log", for up to 1000 tries.
                            lCount++;
                            mFilePath = lDesFolder + "\\" + Path.GetFileNameWithoutExtension(pFileName) + "_" + lCount.ToString() + Path.GetExtension(pFileName);
                        }
                    }

                    if (mLogWriter != null)
                    {
                        // Reads the version values from the registry keys for 3.0 and 3.5, joined
                        // with " - ". The line is left out when neither key exists.
                        string lDotNet3Version = "";
                        try
                        {
                            StringBuilder lVersion = new StringBuilder();
                            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\NET Framework Setup\NDP\v3.0", false);
                            if (key != null)
                            {
                                lVersion.Append((string)key.GetValue("Version"));
                                key.Close();
                            }
                            key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\NET Framework Setup\NDP\v3.5", false);
                            if (key != null)
                            {
                                if (lVersion.Length > 0)
                                {
                                    lVersion.Append(" - ");
                                }
                                lVersion.Append((string)key.GetValue("Version"));
                                key.Close();
                            }
                            lDotNet3Version = lVersion.ToString();
                        }
                        catch
                        {
                        }

                        // The start section records the environment once per session, so each run
                        // in the log can be told apart.
                        mLogWriter.WriteLine("");
                        mLogWriter.WriteLine("******************** START EVENT ********************");
                        mLogWriter.WriteLine("");
                        mLogWriter.WriteLine("Open Log File          = " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
                        mLogWriter.WriteLine("Product                = " + pAppName + "  v" + pVersionNumber);
                        mLogWriter.WriteLine("User Agent             = " + WebUtil.GetUserAgentString(false));
                        mLogWriter.WriteLine("Serial Number          = " + pSerialNumber);
                        mLogWriter.WriteLine("Computer Name          = " + Environment.MachineName);
                        mLogWriter.WriteLine("OS                     = " + VersionUtil.OSVersionString + " - " + Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE").ToString() + ((IntPtr.Size == 4) ? " App=32-bit" : " App=64-bit"));
                        mLogWriter.WriteLine(".NET                   = " + Environment.Version.ToString());
                        if (!string.IsNullOrEmpty(lDotNet3Version))
                        {
                            mLogWriter.WriteLine("Additional .NET        = " + lDotNet3Version);
                        }
                        
                        mLogWriter.WriteLine("DPI                    = " + Mirilix.Utilities.GUI.Support.FormsUtil.ScreenDPI.Height.ToString());
                        mLogWriter.WriteLine("-----------------------------------------------------");
                        mLogWriter.Flush();
                    }
                }
            }
            catch
            {
            }
            return true;
        }
        public void EndLog()
        {
            // Checks again inside the lock, because the finalizer or another thread may already
            // have closed the writer.
            if (mLogWriter != null)
            {
                lock (mLock)
                {
                    // The end section is written only while the underlying stream can still take
                    // data. In any case the field is then cleared.
                    if (mLogWriter != null && mLogWriter.BaseStream != null && mLogWriter.BaseStream.CanWrite)
                    {
                        mLogWriter.WriteLine("");
                        mLogWriter.WriteLine("********************  END EVENT  *******************");
                        mLogWriter.WriteLine("");
                        mLogWriter.Close();
                    }
                    mLogWriter = null;
                }
            }
            // Always returns to Messaging mode, even when this is called outside a logging
            // session.
            mReportMode = ReportModeEnum.Messaging;
        }
        #endregion

        #region Reporting Declarations
        public void StartReport(string pOutputFolder, List<string> pReportFilter, bool pReportByFile)
        {
            // Reporting always turns debug mode on, so Debug messages are tallied as well.
            mDebugMode = true;
            mReportMode = ReportModeEnum.Reporting;
            mStartTime = DateTime.Now;
            mFilePath = pOutputFolder;
            // Replaces all report state. Tallies from an earlier report that was never ended are
            // discarded.
            mReportItems = new Dictionary<string, Dictionary<string, ReportItem>>();
            mReportTimers = new Dictionary<string, ReportTimer>();
            mReportValues = new Dictionary<string, ReportValue>();
            mReportSubDirectories = new List<ReportSubDirectory>();
            mSubDirectoryDepth = 0;
            // The caller's list is stored as given, so AddFilter and later changes by the caller
            // affect the same list.
            mReportFilter = pReportFilter;
            mReportByFile = pReportByFile;
        }
        public void EndReport()
        {
            StreamWriter lWriter = null;
            try
            {
                mEndTime = DateTime.Now;
                // The name uses the sortable date format with ':' changed to '-' so it is valid as
                // a file name, for example "Report_2024-01-05T09-30-00.txt" in the output folder.
                String lFileName = mFilePath + @"\Report_" + DateTime.Now.ToString("s").Replace(':', '-') + ".txt";

                lWriter = new StreamWriter(lFileName);
                lWriter.WriteLine("Parse PDF Scan Report " + DateTime.Now.ToString("G"));
                lWriter.WriteLine("Report Time : " + ((mEndTime - mStartTime).ToString()));

                // Subdirectory timings are printed only when more than one subdirectory was
                // recorded.
                if (mReportSubDirectories.Count > 1)
                {
                    lWriter.WriteLine("  Report Subdirectory Times:");
                    foreach (ReportSubDirectory lSubReport in mReportSubDirectories)
                    {
                        lWriter.WriteLine(lSubReport.ToString());
                    }
                }

                // Timers and values are printed in sorted name order, so output from different
                // runs lines up.
                List<string> lTimerKeys = new List<string>(mReportTimers.Keys);
                if (lTimerKeys.Count > 0)
                {
                    lTimerKeys.Sort();
                    lWriter.WriteLine();
                    lWriter.WriteLine("Report Timers ----------------------");
                    foreach (string lTimerName in lTimerKeys)
                    {
                        ReportTimer rt = mReportTimers[lTimerName];
                        lWriter.WriteLine(rt.ToString());
                    }
                }

                lTimerKeys = new List<string>(mReportValues.Keys);
                if (lTimerKeys.Count > 0)
                {
                    lTimerKeys.Sort();
                    lWriter.WriteLine();
                    lWriter.WriteLine("Report Values ----------------------");
                    foreach (string lName in lTimerKeys)
                    {
                        ReportValue lRV = mReportValues[lName];
                        lWriter.WriteLine(lRV.ToString());
                    }
                    lWriter.WriteLine();
                }

                lWriter.WriteLine();
                lWriter.WriteLine("=======================================================");
                lWriter.WriteLine("FileName");
                lWriter.WriteLine("Count Catagory                                  Message");
                lWriter.WriteLine("=======================================================");

                // The outer keys are sorted. They are file names in by-file mode and categories
                // otherwise, and each one is printed as a heading above its entries.
                lTimerKeys = new List<string>(mReportItems.Keys);
                lTimerKeys.Sort();

                bool FirstFile = true;
                foreach (string lFileKey in lTimerKeys)
                {
                    FirstFile = true;
                    Dictionary<string, ReportItem> lErrorDictionary = mReportItems[lFileKey];
                    List<string> lCatagories = new List<string>(lErrorDictionary.Keys);
                    lCatagories.Sort();
                    foreach (string lSubDir in lCatagories)
                    {
                        // Filtered categories are skipped. A heading is printed only when at least
                        // one entry under it passes the filter, so a heading whose entries are all
                        // filtered out does not appear.
                        if (mReportFilter != null && mReportFilter.Contains(lSubDir))
                        {
                            continue;
                        }

                        if (FirstFile)
                        {
                            FirstFile = false;
                            lWriter.WriteLine();
                            lWriter.WriteLine(lFileKey);
                        }
                        ReportItem lRI = lErrorDictionary[lSubDir];
                        lWriter.WriteLine(lRI.ToString(lSubDir));
                    }
                }
                lWriter.Close();

                // Opens the finished report with the program associated with .txt files.
                Process.Start(lFileName);
            }
            catch (Exception e)
            {
                // On failure the writer is closed and the exception is shown in a box. The reset
                // below still runs.
                if (lWriter != null)
                {
                    lWriter.Close();
                }
                MessageBox.Show(e.ToString());
            }
            // Leaves reporting mode and drops the tallies. Timers, values and subdirectories stay
            // until the next StartReport replaces them.
            mReportMode = ReportModeEnum.Messaging;
            mReportItems = null;
            mDebugMode = false;
            mReportByFile = false;
        }
        public void TimerStart(string pTimeName)
        {
            // During a second pass the name gets the suffix " Pass 2", so its timings build up
            // separately from those of the first pass.
            if (PASS_2)
            {
                pTimeName += " Pass 2";
            }
            // Timing is recorded only while reporting with an active document. The first start for
            // a name creates its timer.
            if (mReportMode == ReportModeEnum.Reporting && mReportTimers != null && PDFUtil.Report.mActiveDocument != null)
            {
                ReportTimer lTimer;
                if (!mReportTimers.TryGetValue(pTimeName, out lTimer))
                {
                    lTimer = new ReportTimer(pTimeName);
                    mReportTimers[pTimeName] = lTimer;
                }
                lTimer.Start();
            }
        }
        public void TimerEnd(string pTimeName)
        {
            if (PASS_2)
            {
                pTimeName += " Pass 2";
            }
            ReportTimer lTimer;
            // A name that was never started is ignored.
            if (mReportMode == ReportModeEnum.Reporting && mReportTimers != null && PDFUtil.Report.mActiveDocument != null)
            {
                if (mReportTimers.TryGetValue(pTimeName, out lTimer))
                {
                    lTimer.TimerEnd(null);
                }
            }
        }
        public void TimerEnd(string pTimeName, string pCmd)
        {
            if (PASS_2)
            {
                pTimeName += " Pass 2";
            }
            ReportTimer lTimer;
            // Same gate and lookup as the other TimerEnd overload, with the extra pCmd passed to
            // the timer.
            if (mReportMode == ReportModeEnum.Reporting && mReportTimers != null && PDFUtil.Report.mActiveDocument != null)
            {
                if (mReportTimers.TryGetValue(pTimeName, out lTimer))
                {
                    lTimer.TimerEnd(pCmd);
                }
            }
        }
        public void NamedValue(string pName, double pValue)
        {
            if (PASS_2)
            {
                pName += " Pass 2";
            }
            // Each call adds one sample to the named value, which is created on first use. Samples
            // are recorded only while reporting with an active document.
            if (mReportMode == ReportModeEnum.Reporting && mReportValues != null && PDFUtil.Report.mActiveDocument != null)
            {
                ReportValue lValue;
                if (!mReportValues.TryGetValue(pName, out lValue))
                {
                    lValue = new ReportValue(pName);
                    mReportValues[pName] = lValue;
                }
                lValue.Add(pValue);
            }
        }
        public void AddFilter(string pSubCatDir)
        {
            // Does nothing outside reporting mode. In reporting mode it creates the list if needed
            // and adds the category once.
            if (mReportMode == ReportModeEnum.Reporting && mReportFilter == null)
            {
                mReportFilter = new List<string>();
            }
            if (mReportMode == ReportModeEnum.Reporting && mReportFilter.Contains(pSubCatDir) == false)
            {
                mReportFilter.Add(pSubCatDir);
            }
        }
        #endregion

        #region Geometry & Math Calls

        /// <summary>
        /// Determine if to Rectangles are equal with in an epsilon.
        /// </summary>
        /// <returns>True if they are equal.  false otherwise.</returns>
        public static bool CompareRectangle(RectangleF pRect1, RectangleF pRect2)
        {
            // Tolerance handling is left to PDFRectangle.Compare.
            return PDFRectangle.Compare(pRect1, pRect2);
        }
        #endregion

        #region Support Functions
        internal void StartSubDirectory(string pSubDir)
        {
            // Records the subdirectory at the current depth and then goes one level deeper.
            // StartReport must have run first, because the list is null before that.
            mReportSubDirectories.Add(new ReportSubDirectory(pSubDir, mSubDirectoryDepth));
            mSubDirectoryDepth++;
        }

        internal void EndSubDirectory(string pSubDir)
        {
            // Ends only the first entry whose SetEnd accepts the name, then goes back up one
            // level.
            foreach (ReportSubDirectory lSubReport in mReportSubDirectories)
            {
                if (lSubReport.SetEnd(pSubDir))
                {
                    break;
                }
            }
            mSubDirectoryDepth--;
        }
        #endregion

        #region Number to String Converters
        public static string PDFNumtoStr(int pNum)
        {
            // Formats with the fixed en-US number format, so output does not change with the
            // user's locale.
            return pNum.ToString(NFI);
        }
        public static string PDFNumtoStr(float pNum)
        {
            // Tiny and very large values are special-cased because float.ToString would use
            // exponent notation, for example "1E-05" or "1E+07". Values of 10,000,000 and above
            // in magnitude lose their fraction when cast to long.
            if (Math.Abs(pNum) < 0.0001f)
            {
                return "0";
            }
            else if (Math.Abs(pNum) >= 10000000f)
            {
                return ((long)pNum).ToString(NFI);
            }
            else
            {
                return pNum.ToString(NFI);
            }
        }
        #endregion

        #region Support
        internal static void LaunchRevuDocument(Document currentDocument)
        {
            // A null document passes a null name. File.Exists returns false for null, so nothing
            // is launched.
            PDFUtil.LaunchRevu(currentDocument == null ? null : currentDocument.FileName);
        }

        public static void LaunchRevu(string pFilename)
        {
            // Does nothing if the file is missing. Otherwise the quoted path is passed to the
            // first existing program in a fixed order: the debug build path, then the release
            // build path, then the installed path.
            if (File.Exists(pFilename))
            {
                StringBuilder lBuilder = new StringBuilder();
                // The path is quoted so that a name containing spaces reaches the program as one
                // argument.
                lBuilder.Append('"');
                lBuilder.Append(pFilename);
                lBuilder.Append('"');
                string lFileCommand = lBuilder.ToString();

                string lDebugLocation = @"W:\Projects7\Source\Mirilix Software.NET\Applications\Mirilix Revu\bin\Debug\Revu.exe";
                string lReleaseLocation = @"W:\Projects7\Source\Mirilix Software.NET\Applications\Mirilix Revu\bin\Release\Revu.exe";
                string lProgramFilesLocation = @"C:\Program Files\Mirilix Software\Mirilix Revu\Revu\Revu.exe";

                if (File.Exists(lDebugLocation))
                {
                    Process.Start(lDebugLocation, lFileCommand);
                }
                else if (File.Exists(lReleaseLocation))
                {
                    Process.Start(lReleaseLocation, lFileCommand);
                }
                else if (File.Exists(lProgramFilesLocation))
                {
                    Process.Start(lProgramFilesLocation, lFileCommand);
                }
            }
        }
        public static void LaunchCompetitor(Document pDoc)
        {
            // Uses FullFileName, while LaunchRevuDocument uses FileName.
            if (pDoc != null)
            {
                PDFUtil.LaunchCompetitor(pDoc.FullFileName);
            }
        }
        public static void LaunchCompetitor(string pFilename)
        {
            if (File.Exists(pFilename))
            {
                StringBuilder lBuilder = new StringBuilder();
                lBuilder.Append('"');
                lBuilder.Append(pFilename);
                lBuilder.Append('"');
                string lFileCommand = lBuilder.ToString();


                string lLocation6 = @"C:\Program Files (x86)\Adobe\Acrobat 6.0\Acrobat\Acrobat.exe";
                string lLocation7 = @"C:\Program Files (x86)\Adobe\Acrobat 7.0\Acrobat\Acrobat.exe";
                string lLocation8 = @"C:\Program Files (x86)\Adobe\Acrobat 8.0\Acrobat\Acrobat.exe";
                string lLocation9 = @"C:\Program Files (x86)\Adobe\Acrobat 9.0\Acrobat\Acrobat.exe";
                string lLocation10 = @"C:\Program Files (x86)\Adobe\Acrobat 10.0\Acrobat\Acrobat.exe";
                string lLocationR9 = @"C:\Program Files (x86)\Adobe\Reader 9.0\Reader\AcroRd32.exe";
                string lLocationR10 = @"C:\Program Files (x86)\Adobe\Reader 10.0\Reader\AcroRd32.exe";

                // Tries fixed install paths from the highest version number down, then the two
                // alternative program paths. The first one found opens the file, and if none
                // exists nothing happens.
                if (File.Exists(lLocation10))
                {
                    Process.Start(lLocation10, lFileCommand);
                }
                else if (File.Exists(lLocation9))
                {
                    Process.Start(lLocation9, lFileCommand);
                }
                else if (File.Exists(lLocation8))
                {
                    Process.Start(lLocation8, lFileCommand);
                }
                else if (File.Exists(lLocation7))
                {
                    Process.Start(lLocation7, lFileCommand);
                }
                else if (File.Exists(lLocation6))
                {
                    Process.Start(lLocation6, lFileCommand);
                }
                else if (File.Exists(lLocationR10))
                {
                    Process.Start(lLocationR10, lFileCommand);
                }
                else if (File.Exists(lLocationR9))
                {
                    Process.Start(lLocationR9, lFileCommand);
                }
            }
        }

        public static string ToPDFString(string pVal)
        {
            // Returns the PDFString's EncodeValue for the text. The hex variant below returns
            // EncodeHexValue for the same input.
            PDFString lPStr = new PDFString(pVal, PDFStringEncodeEnum.Encoded);
            return lPStr.EncodeValue;
        }
        public static string ToPDFStringHex(string pVal)
        {
            PDFString lPStr = new PDFString(pVal, PDFStringEncodeEnum.Encoded);
            return lPStr.EncodeHexValue;
        }
        public static string ToPDFTextString(string pVal)
        {
            // Unlike ToPDFString, this goes through PDFTextString.Encode before reading the
            // encoded value.
            PDFTextString lTStr = new PDFTextString(pVal);

            return lTStr.Encode().EncodeValue;
        }
        public static string ToPDFTextStringHex(string pVal)
        {
            PDFTextString lTStr = new PDFTextString(pVal);

            return lTStr.Encode().EncodeHexValue;
        }

        public static string ToWinAnsiEncoding(string pVal)
        {
            StringBuilder lBuilder = new StringBuilder();
            foreach (char c in pVal)
            {
                // Looks up each char in the catalog and keeps the result as a single char, so the
                // output is exactly as long as the input.
                char lTarget = (char)CharCatalog.GetWinCode((int)c);
                lBuilder.Append(lTarget);
            }
            return lBuilder.ToString();
        }
        #endregion

        #region Support
        /// <summary>
        /// Consolidates the bytes into:
        /// BTyes, KB (10^3), MB (10^6), GB (10^9)
        /// usage: used when the data is arriving in bytes and need to show in
        /// a more convenience way,
        /// param: p_isBytesOnly - indicates if wanting to converting or not.
        /// </summary>
        public static string FormatSizeOfBytes(long pSize, bool pBytesOnly, bool pEstimate)
        {
            StringBuilder lBuilder = new StringBuilder();

            // Zero or a negative size gives an empty string.
            if (pSize > 0)
            {
                if (!pBytesOnly)
                {
                    // The units use binary divisors despite the labels: GB is 2^30, MB is 2^20 and
                    // KB is 1024. For example, 1,500,000 gives "1.43 MB (1,500,000 Bytes)". {0:N}
                    // follows the current culture.
                    if (pSize > 1073741824)
                    {
                        lBuilder.AppendFormat("{0:N} GB", pSize / 1073741824d);
                    }
                    else if (pSize > 1048576)
                    {
                        lBuilder.AppendFormat("{0:N} MB", pSize / 1048576d);
                    }
                    else
                    {
                        lBuilder.AppendFormat("{0:N} KB", (double)pSize / 1024d);
                    }
                    lBuilder.AppendFormat(" ({0:0,0} Bytes)", pSize);
                }
                else
                {
                    // In estimate mode the count is rounded to the nearest thousand. For 12,345,
                    // 12.345 rounds to 12 and gives "12,000 Bytes".
                    lBuilder.AppendFormat("{0:0,0} Bytes", pEstimate ? (int)(Math.Round((float)pSize / 1000f) * 1000d) : pSize);
                }
            }
            return lBuilder.ToString();
        }
        public static string FormatPercent(float pPecent)
        {
            StringBuilder lBuilder = new StringBuilder();

            // Zero gives an empty string. Other values are rounded to a whole number with
            // Math.Round's default to-even rule, so 12.6 becomes "13 %" and 12.5 becomes "12 %".
            if (pPecent != 0)
            {
                lBuilder.AppendFormat("{0:D} %", (int)Math.Round(pPecent));
            }

            return lBuilder.ToString();
        }

        public static string GetFileNameFormat(string pBaseFileName, string pPageNumberFormat, List<int> pPages, int pCurrentIndex)
        {
            // A single page keeps the base name unchanged with no number added.
            if (pPages.Count == 1)
            {
                return pBaseFileName;
            }

            StringBuilder lBuilder = new StringBuilder();

            // Collects the digits of the format as a starting offset. With "_p001" the offset is
            // 1, and a format with no digits also uses 1.
            foreach (char c in pPageNumberFormat)
            {
                if (char.IsDigit(c))
                {
                    lBuilder.Append(c);
                }
            }
            string lOldNumberDigits = lBuilder.ToString();
            int lOldValue = 1;
            if (!int.TryParse(lOldNumberDigits, out lOldValue))
            {
                lOldValue = 1;
            }

            // The new number is the page value plus the offset. Page value 9 with format "_p001"
            // gives "10".
            string lNewNumber = (pPages[pCurrentIndex] + lOldValue).ToString();

            lBuilder.Length = 0;
            lBuilder = new StringBuilder();
            lBuilder.Append(Path.Combine(Path.GetDirectoryName(pBaseFileName), Path.GetFileNameWithoutExtension(pBaseFileName)));

            // With no digits in the format, the raw page value is appended without the offset. For
            // example, "_page" with page 3 gives "doc_page3.pdf".
            if (lOldNumberDigits.Length == 0)
            {
                lBuilder.Append(pPageNumberFormat);
                lBuilder.Append(pPages[pCurrentIndex]);
            }
            else
            {
                // Counts down the digit positions from the most significant one. When the new
                // number has more digits than the format, the first digit slot writes the extra
                // leading digits.
                int lBeginDecimalRead = lOldNumberDigits.Length - 1;
                bool lWriteExtra = lBeginDecimalRead < (lNewNumber.Length - 1);

                foreach (char c in pPageNumberFormat)
                {
                    if (char.IsDigit(c))
                    {
                        if (lWriteExtra)
                        {
                            lWriteExtra = false;
                            for (int i = lNewNumber.Length - 1; lBeginDecimalRead < i; --i)
                            {
                                lBuilder.Append(lNewNumber[lNewNumber.Length - 1 - i]);
                            }
                        }
                        // Digit slots beyond the length of the new number keep the format's own
                        // digit, which acts as zero padding. Format "_p001" with new number "10"
                        // gives "_p010", and format "_9" with new number "14" gives "_14".
                        if (lBeginDecimalRead >= lNewNumber.Length)
                        {
                            lBuilder.Append(c);
                        }
                        else
                        {
                            lBuilder.Append(lNewNumber[lNewNumber.Length - 1 - lBeginDecimalRead]);
                        }
                        --lBeginDecimalRead;
                    }
                    else
                    {
                        lBuilder.Append(c);
                    }
                }
            }
            // The original extension goes back on the end, for example "C:\out\doc_p010.pdf".
            lBuilder.Append(Path.GetExtension(pBaseFileName));
            return lBuilder.ToString();
        }

        public static int NumericCompareTo(string pVal1, string pVal2)
        {
            int lValue = 0;
            // Splits both strings into alternating runs of digits and non-digits so that number
            // runs are compared by value. "file2" becomes ["file", "2"] and "file10" becomes
            // ["file", "10"], so "file2" sorts first.
            string[] lParse1 = PullDigits(pVal1);
            string[] lParse2 = PullDigits(pVal2);

            int lSecondaryCompare = 0;

            for (int i = 0; i < lParse1.Length && i < lParse2.Length; ++i)
            {
                string lStr1 = lParse1[i];
                string lStr2 = lParse2[i];
                bool lb1 = lStr1.Length > 0 && Char.IsDigit(lStr1[0]);
                bool lb2 = lStr2.Length > 0 && Char.IsDigit(lStr2[0]);
                int lAmt1;
                int lAmt2;
                // Digit runs that do not fit in an Int32 fail TryParse and fall back to ordinal
                // string comparison.
                if (lb1 && lb2 && Int32.TryParse(lStr1, out lAmt1) && Int32.TryParse(lStr2, out lAmt2))
                {
                    lValue = lAmt1.CompareTo(lAmt2);
                    if (lValue != 0)
                    {
                        return lValue;
                    }
                    // When two runs are equal in value but differ in length, the difference is
                    // saved as a tie-breaker: the longer run, the one with more leading zeros,
                    // sorts later. "a01" against "a1" gives 1.
                    if (lStr1.Length < lStr2.Length)
                    {
                        --lSecondaryCompare;
                    }
                    else if (lStr1.Length > lStr2.Length)
                    {
                        ++lSecondaryCompare;
                    }
                }
                else
                {
                    // String.CompareTo compares text runs using the current culture.
                    lValue = lStr1.CompareTo(lStr2);
                    if (lValue != 0)
                    {
                        return lValue;
                    }
                }
            }
            // When all shared runs are equal, the string with fewer runs sorts first. Only when
            // the run counts match does the saved leading-zero tie-breaker decide, and it is
            // reduced to -1, 0 or 1.
            lValue = lParse1.Length.CompareTo(lParse2.Length);
            if (lValue == 0)
            {
                lValue = lSecondaryCompare < 0 ? -1 : (lSecondaryCompare > 0 ? 1 : 0);
            }
            return lValue;
        }

        private static string[] PullDigits(string pInput)
        {
            List<string> lRetVal = new List<string>();
            StringBuilder lBuilder = new StringBuilder();
            // Tracks whether the current run is digits. A change of state closes the run, so
            // "ab12c" becomes ["ab", "12", "c"]. Only ASCII 0 to 9 count as digits.
            bool lState = false;

            foreach (char c in pInput)
            {
                switch (c)
                {
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        if (!lState && lBuilder.Length > 0)
                        {
                            lRetVal.Add(lBuilder.ToString());
                            lBuilder.Length = 0;
                        }
                        lState = true;
                        lBuilder.Append(c);
                        break;
                    default:
                        if (lState && lBuilder.Length > 0)
                        {
                            lRetVal.Add(lBuilder.ToString());
                            lBuilder.Length = 0;
                        }
                        lState = false;
                        lBuilder.Append(c);
                        break;
                }
            }
            // Adds the last open run. An empty input gives an empty array.
            if (lBuilder.Length > 0)
            {
                lRetVal.Add(lBuilder.ToString());
            }
            return lRetVal.ToArray();
        }


        #region Unique ID
        /// <summary>
        /// Shared by all calls. Its increment makes two IDs built in the same clock tick still hash
        /// different input.
        /// </summary>
        static int sUniqueIdCounter = 0;

        public static string BuildUniqueID()
        {
            ++sUniqueIdCounter;
            // The hash input is the 8 bytes of the current time's binary form followed by the 4
            // bytes of the counter, least significant byte first.
            long l = DateTime.Now.ToBinary();

            byte[] b = Mirilix.Utilities.Cryptography.BBMD5.ComputeHash(
                                new byte[] { 
                                    (byte)l,
                                    (byte)(l >> 8),
                                    (byte)(l >> 16),
                                    (byte)(l >> 24),
                                    (byte)(l >> 32),
                                    (byte)(l >> 40),
                                    (byte)(l >> 48),
                                    (byte)(l >> 56),
                                    (byte)sUniqueIdCounter,
                                    (byte)(sUniqueIdCounter >> 8),
                                    (byte)(sUniqueIdCounter >> 16),
                                    (byte)(sUniqueIdCounter >> 24),
                                }
                            );
            StringBuilder lStrBuilder = new StringBuilder();
            foreach (byte bb in b)
            {
                // Each hash byte is reduced mod 26 to a capital letter. Byte 200 gives 200 mod 26
                // = 18, which is 'S'. The result has one letter per hash byte.
                lStrBuilder.Append((char)(((int)bb) % 26 + (int)'A'));
            }
            return lStrBuilder.ToString();
        }
        #endregion Unique ID

        #endregion Support
    }
}
