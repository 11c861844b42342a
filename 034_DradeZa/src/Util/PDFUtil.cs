/*
 * Routes diagnostic messages through one shared instance, Report, and also holds static helpers
 * for byte/string conversion, deflate-compressed hex strings, number and size formatting, natural
 * sorting and page-range parsing. The static constructor builds Report, whose constructor
 * subscribes it to the Logging and FontUtil events. StartLog, StartReport and StartTest switch the
 * mode that ReportMessage obeys: forward to the wrapped logger, aggregate into tables that
 * EndReport writes to a text file, or collect errors for EndTest. EndLog and EndReport return to
 * Debug mode, in which ReportMessage records nothing. Reporting and timers also record nothing
 * until SetActiveDoc has given a document name.
 */
#region using

using Mirilix.Core.Utilities.IO;
using Mirilix.Utilities.Cryptography;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.DirectoryServices;
using System.Globalization;
using System.IO;
using Mirilix.Core.Utilities.IO;
using System.Reflection;
using System.Text;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Brand;
using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.XFA;
using Mirilix.Fonts;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using SkiaSharp;

#endregion

namespace DradeZa.Util
{
	public class PDFUtil : ILogger
	{
		/// <summary>
		/// Err replaces these breaks with NEW_LINE_INDENT so that every line of an exception's
		/// stack text is indented under its entry.
		/// </summary>
		public const string NEW_LINE = "\r\n";
		public const string NEW_LINE_INDENT = "\r\n\t\t";
		public const byte CHAR_LF = (byte)'\n';
		public const byte CHAR_CR = (byte)'\r';
		public const byte CHAR_SPACE = (byte)' ';
		/// <summary>
		/// Taken from the en-US culture in the static constructor, so PDFNumtoStr always writes '.'
		/// as the decimal separator, whatever the current culture is.
		/// </summary>
		public static NumberFormatInfo NFI;
		public static CultureInfo ENGLISH_CULTURE_INFO;
		/// <summary>
		/// The single instance, created by the static constructor. Static helpers such as
		/// StreamToString, GetEncoding and ParsePageRangestoList report through it.
		/// </summary>
		public static PDFUtil Report;
		public static bool HideDebugMessageBox;
		private const string DEFAULT_ERR_EXP_CAT = "Exception";
		/// <summary>
		/// While true, timer and named-value names get " Pass 2" appended, so a second pass is
		/// measured apart from the first.
		/// </summary>
		public static bool PASS_2; //used for some timing reports
		/// <summary>
		/// Caches Encoding lookups by name, including null for names that failed, so a failed
		/// lookup is not tried again.
		/// </summary>
		private static Dictionary<string, Encoding> _encodings;
		/// <summary>
		/// Mixed into each BuildUniqueID hash so that two calls within the same clock tick still
		/// hash different input.
		/// </summary>
		private static int UNIQUE_ID_COUNTER;

		private Mirilix.Core.Logger.ILogger m_oLogger;

		/// <summary>
		/// Selects what ReportMessage does with a message. Debug has no case there, so messages are
		/// dropped while in that mode.
		/// </summary>
		private ReportModeEnum m_eReportMode;

		/// <summary>
		/// Held by Err, ReportMessage, StartLog, EndLog and the finalizer.
		/// </summary>
		private readonly object m_oSyncRoot;
		private string m_sOutputDest;

		private bool m_bDebugMode;
		private bool m_bIsExtendedDebuggingOn;

		private List<string> m_oUnitTestErrors;

		private DateTime m_tStartReport;
		private DateTime m_tEndReport;
		private bool m_bReportByFile;

		/// <summary>
		/// Two-level table built in Reporting mode. In by-file layout the keys are file name, then
		/// category, and each ReportItem holds messages. Otherwise the keys are category, then
		/// message, and each ReportItem holds file names. It is null outside a report, which makes
		/// ReportMessage skip recording.
		/// </summary>
		private Dictionary<string, Dictionary<string, ReportItem>> m_oReportHash;

		/// <summary>
		/// Created by StartReport, so it stays null until the first report. TimerStart, TimerEnd
		/// and GetnResetComparinatorPerPage check for null before using it.
		/// </summary>
		private Dictionary<string, ReportTimer> m_oNamedTimers;
		private Dictionary<string, ReportValue> m_oNamedValues;

		/// <summary>
		/// Entries matched against the inner keys of m_oReportHash; EndReport leaves matching
		/// entries out of the file.
		/// </summary>
		private List<string> m_oFilterReport;
		/// <summary>
		/// Entries are added in start order, each with the nesting depth held in m_iIndentCount at
		/// the time it started.
		/// </summary>
		private List<ReportSubDirectory> m_oSubDirectoryTimers;
		private int m_iIndentCount;

		/// <summary>
		/// The encoding cache and the culture are set up before Report is created, so they are
		/// ready for any message sent while the instance wires its event handlers.
		/// </summary>
		static PDFUtil()
		{
			HideDebugMessageBox = true;
			_encodings = new Dictionary<string, Encoding>();

			ILogger oLogger = UtilitiesFactory.Worker.GetLogger();
			CultureInfo ci = ENGLISH_CULTURE_INFO = new CultureInfo("en-US", false);
			NFI = ci.NumberFormat;

			Report = new PDFUtil(oLogger);
		}

		/// <summary>
		/// Private, so Report is the only instance. It starts in Debug mode, so nothing is recorded
		/// until a Start method runs, and it subscribes its methods to the Logging and FontUtil
		/// events.
		/// </summary>
		private PDFUtil(Mirilix.Core.Logger.ILogger pLogger)
		{
			m_eReportMode = ReportModeEnum.Debug;
			m_oSyncRoot = new object();

			m_oLogger = pLogger;

			m_oUnitTestErrors = new List<string>();

			m_bDebugMode = false;

			m_oReportHash = null;

			ActiveDocumentFileName = null;
			m_sOutputDest = null;
			m_oFilterReport = null;

			ActivePageNumber = 0;

			m_bReportByFile = false;

			Mirilix.Core.NORTEVEX.Logging.OnErr += Err;
			Mirilix.Core.NORTEVEX.Logging.OnMsgSilent += Msg;
			Mirilix.Core.NORTEVEX.Logging.OnTimerStart += TimerStart;
			Mirilix.Core.NORTEVEX.Logging.OnTimerEnd += TimerEnd;

			FontUtil.OnDebugMessage += Msg;
			// Extended font messages pass only when the fonts preference flag is on; DebugExtended
			// then also needs both debug flags set.
			FontUtil.OnDebugExtendedMessage += (s1, s2) =>
			{
				if (APreferences.Keg.FontsExtendedLog)
				{
					DebugExtended(s1, s2);
				}
			};
			FontUtil.OnDebugException += Err;
		}

		/// <summary>
		/// Closes the wrapped logger when the instance is collected. Exceptions are swallowed
		/// because an exception thrown from a finalizer ends the process.
		/// </summary>
		~PDFUtil()
		{
			try
			{
				lock (m_oSyncRoot)
				{
					if (m_oLogger != null)
					{
						EndLog();
					}

					m_oLogger = null;
				}
			}
			catch
			{
			}
		}

		internal string ActiveDocumentFileName { get; private set; }
		public int ActivePageNumber { get; set; }

		#region Conversion Functions

		public static byte[] StrToByte(string pData)
		{
			int iLength = pData.Length;
			byte[] a1Return = new byte[iLength];

			for (int i = 0; i < iLength; i++)
			{
				a1Return[i] = (byte)pData[i];
			}

			return a1Return;
		}

		/// <summary>
		/// In two-byte mode each char becomes two bytes, high byte first. For example, "A" gives
		/// 0x00, 0x41.
		/// </summary>
		public static byte[] StrToByte(string pString, bool pIsTwoByteString)
		{
			if (!pIsTwoByteString)
			{
				return StrToByte(pString);
			}

			int iLength = pString.Length;
			byte[] a1Return = new byte[iLength * 2];

			for (int i = 0; i < iLength; i++)
			{
				ushort iChar = pString[i];
				a1Return[i * 2] = (byte)((iChar >> 8) & 0xFF);
				a1Return[i * 2 + 1] = (byte)(iChar & 0xFF);
			}

			return a1Return;
		}

		public static string ByteToStr(byte[] pData)
		{
			char[] a1Chars = new char[pData.Length];

			for (int i = 0; i < pData.Length; i++)
			{
				a1Chars[i] = (char)pData[i];
			}

			return new string(a1Chars);
		}

		/// <summary>
		/// Pairs are read high byte first. An odd last byte is dropped because the char count is
		/// Length / 2, so 5 bytes give 2 chars.
		/// </summary>
		public static string ByteToStr(byte[] pData, bool pIsTwoByteString)
		{
			if (!pIsTwoByteString)
			{
				return ByteToStr(pData);
			}

			char[] a1Chars = new char[pData.Length / 2];

			for (int i = 0; i < a1Chars.Length; i++)
			{
				int iChar = (pData[i * 2] << 8) | pData[i * 2 + 1];
				a1Chars[i] = (char)(iChar & 0xFFFF);
			}

			return new string(a1Chars);
		}

		/// <summary>
		/// Returns null when the file does not exist. The opened stream is disposed once its bytes
		/// are copied.
		/// </summary>
		public static byte[] StreamToBuffer(IFileSource pFileSource)
		{
			if (!pFileSource.FileExists())
			{
				return null;
			}

			using (Stream oStream = pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read))
			{
				return StreamToBuffer(oStream);
			}
		}

		/// <summary>
		/// A writable MemoryStream returns its whole contents through ToArray, whatever its
		/// position. Any other stream, including a read-only MemoryStream, is copied in 4096-byte
		/// chunks from its current position to the end.
		/// </summary>
		public static byte[] StreamToBuffer(Stream pStream)
		{
			MemoryStream oMemoryStream = pStream as MemoryStream;
			if (oMemoryStream != null && pStream.CanWrite)
			{
				return oMemoryStream.ToArray();
			}

			MemoryStream oReturn = new MemoryStream();
			byte[] a1Buffer = new byte[4096];
			int iCount;

			while ((iCount = pStream.Read(a1Buffer, 0, a1Buffer.Length)) > 0)
			{
				oReturn.Write(a1Buffer, 0, iCount);
			}

			return oReturn.ToArray();
		}

		/// <summary>
		/// Returns an array of exactly pSize bytes. If the stream ends early, the rest stays zero.
		/// The writable-MemoryStream shortcut ignores pSize and returns the whole contents.
		/// </summary>
		public static byte[] StreamToBuffer(Stream pStream, int pSize)
		{
			MemoryStream oMemoryStream = pStream as MemoryStream;
			if (oMemoryStream != null && pStream.CanWrite)
			{
				return oMemoryStream.ToArray();
			}

			byte[] a1Return = new byte[pSize];
			int iOffset = 0;
			int iRead = -1;

			while (iOffset != pSize && iRead != 0)
			{
				iRead = pStream.Read(a1Return, iOffset, pSize - iOffset);
				iOffset += iRead;
			}

			return a1Return;
		}

		/// <summary>
		/// Maps each byte to one char. An exception whose message is "Unexpected EOF" is not
		/// reported, other exceptions are reported through Report, and in either case the text read
		/// so far is returned.
		/// </summary>
		public static string StreamToString(Stream pStream)
		{
			StringBuilder sb = new StringBuilder();

			try
			{
				byte[] a1Buffer = new byte[64];
				int iCount;

				while ((iCount = pStream.Read(a1Buffer, 0, a1Buffer.Length)) != 0)
				{
					for (int i = 0; i < iCount; i++)
					{
						sb.Append((char)a1Buffer[i]);
					}
				}
			}
			catch (Exception e)
			{
				if (!e.Message.Equals("Unexpected EOF"))
				{
					Report.Err(e);
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// True only when both X and Y compare equal under BBMath.Compare; the second overload
		/// passes the caller's tolerance.
		/// </summary>
		public static bool ComparePoint(BBPointF p1, BBPointF p2)
		{
			return BBMath.Compare(p1.X, p2.X) == 0 && BBMath.Compare(p1.Y, p2.Y) == 0;
		}

		public static bool ComparePoint(BBPointF p1, BBPointF p2, float pEpsilon)
		{
			return BBMath.Compare(p1.X, p2.X, (double)pEpsilon) == 0 && BBMath.Compare(p1.Y, p2.Y, (double)pEpsilon) == 0;
		}

		public static string StringToZippedHexString(string pString)
		{
			return ByteArrayToZippedHexString(StrToByte(pString));
		}

		public static string StringToZippedHexString(string pString, bool isTwoByteString)
		{
			if (!isTwoByteString)
			{
				return StringToZippedHexString(pString);
			}

			return ByteArrayToZippedHexString(StrToByte(pString, true));
		}

		/// <summary>
		/// Deflates the bytes, puts the compressed bytes one per char into a PDFString and takes
		/// its hex form. For example, a hex form "&lt;78DA...&gt;" comes back as "78DA...".
		/// </summary>
		public static string ByteArrayToZippedHexString(byte[] pData)
		{
			MemoryStream oZipped = new MemoryStream();
			DeflaterOutputStream oDeflater = new DeflaterOutputStream(oZipped);
			oDeflater.Write(pData, 0, pData.Length);
			oDeflater.Finish();
			oZipped.Position = 0;

			PDFString oPDFString = new PDFString(ByteToStr(oZipped.ToArray()), 0);
			string oHex = oPDFString.EncodeHexValue;

			// strip the enclosing '<' and '>'
			return oHex.Substring(1, oHex.Length - 2);
		}

		/// <summary>
		/// Buffer.BlockCopy copies the ints as 4 bytes each in the platform's byte order, so 3 ints
		/// give 12 bytes. ZippedHexStringToIntArray reads them back the same way, so both ends must
		/// share that order.
		/// </summary>
		public static string IntArrayToZippedHexString(int[] iArray)
		{
			byte[] a1Bytes = new byte[iArray.Length * 4];
			Buffer.BlockCopy(iArray, 0, a1Bytes, 0, a1Bytes.Length);
			return ByteArrayToZippedHexString(a1Bytes);
		}

		public static string ZippedHexStringToString(string pString)
		{
			return ByteToStr(ZippedHexStringToByteArray(pString));
		}

		public static string ZippedHexStringToString(string pZippedHexString, bool pIsOutputTwoByteString)
		{
			if (!pIsOutputTwoByteString)
			{
				return ZippedHexStringToString(pZippedHexString);
			}

			return ByteToStr(ZippedHexStringToByteArray(pZippedHexString), true);
		}

		/// <summary>
		/// Adds the '&lt;' and '&gt;' that ByteArrayToZippedHexString removed, so PDFString decodes
		/// the text as hex. The decoded chars are turned back into bytes and inflated.
		/// </summary>
		public static byte[] ZippedHexStringToByteArray(string pString)
		{
			PDFString oPDFString = new PDFString("<" + pString + ">", PDFStringEncodeEnum.Encoded);
			byte[] a1Zipped = StrToByte(oPDFString.Value);

			MemoryStream oReturn = new MemoryStream();
			using (Stream oInflater = new InflaterInputStream(new MemoryStream(a1Zipped)))
			{
				byte[] a1Buffer = new byte[4096];
				int iCount;

				while ((iCount = oInflater.Read(a1Buffer, 0, a1Buffer.Length)) != 0)
				{
					oReturn.Write(a1Buffer, 0, iCount);
				}
			}

			oReturn.Position = 0;
			return oReturn.ToArray();
		}

		/// <summary>
		/// The result has one int for every 4 inflated bytes, in the layout
		/// IntArrayToZippedHexString wrote.
		/// </summary>
		public static int[] ZippedHexStringToIntArray(string pString)
		{
			byte[] a1Bytes = ZippedHexStringToByteArray(pString);
			int[] a1Return = new int[a1Bytes.Length / 4];
			Buffer.BlockCopy(a1Bytes, 0, a1Return, 0, a1Bytes.Length);
			return a1Return;
		}

		/// <summary>
		/// Inflates a file that holds one raw compressed stream (not a zip archive) into a string of
		/// one char per byte. A missing or empty file, or any read or inflate error, gives null.
		/// (Brought from the older engine's PDFUtil; the remote markup files are stored this way.)
		/// </summary>
		public static string ZippedFileToString(string pFileName)
		{
			try
			{
				if (File.Exists(pFileName))
				{
					using (FileStream lFileStream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						if (lFileStream.Length > 0)
						{
							using (Stream lInputStream = new InflaterInputStream(lFileStream))
							using (MemoryStream lOutputStream = new MemoryStream())
							{
								// The whole file is inflated into memory before it is turned into
								// chars, so a read or inflate error part way through gives null,
								// not partial text.
								lInputStream.CopyTo(lOutputStream);
								StringBuilder lStringBuilder = new StringBuilder();
								foreach (byte b in lOutputStream.ToArray())
								{
									lStringBuilder.Append((char)b);
								}
								return lStringBuilder.ToString();
							}
						}
					}
				}
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// The compression step of ByteArrayToZippedHexString without the hex encoding.
		/// ZippedByteArrayToString is its inverse for strings whose chars are all up to 0xFF.
		/// </summary>
		public static byte[] StringToZippedByteArray(string pString)
		{
			MemoryStream oZipped = new MemoryStream();
			DeflaterOutputStream oDeflater = new DeflaterOutputStream(oZipped);
			byte[] a1Data = StrToByte(pString);
			oDeflater.Write(a1Data, 0, a1Data.Length);
			oDeflater.Finish();
			oZipped.Position = 0;
			return oZipped.ToArray();
		}

		public static string ZippedByteArrayToString(byte[] pBytes)
		{
			using (Stream oInflater = new InflaterInputStream(new MemoryStream(pBytes)))
			{
				MemoryStream oUnzipped = new MemoryStream();
				byte[] a1Buffer = new byte[4096];
				int iCount;

				while ((iCount = oInflater.Read(a1Buffer, 0, a1Buffer.Length)) != 0)
				{
					oUnzipped.Write(a1Buffer, 0, iCount);
				}

				oUnzipped.Position = 0;
				return ByteToStr(oUnzipped.ToArray());
			}
		}

		#endregion Conversion Functions

		/// <summary>
		/// A null document clears the file name, which stops reporting and timers from recording.
		/// The page number is reset for the new document.
		/// </summary>
		public void SetActiveDoc(Document pDoc)
		{
			ActiveDocumentFileName = pDoc?.FileName;
			ActivePageNumber = 0;
		}

		/// <summary> always written no matter the ReportMode </summary>
		public void Msg(string pMessage)
		{
			ReportMessage(MsgTypeEnu.Debug, null, pMessage);
		}

		/// <summary> always written no matter the ReportMode </summary>
		public void Msg(string pSubCatDir, string pMessage)
		{
			ReportMessage(MsgTypeEnu.Debug, pSubCatDir, pMessage);
		}

		/// <summary> a message that is only logged (the silent logging event is wired to Msg too) </summary>
		public void MsgSilent(string pMessage)
		{
			ReportMessage(MsgTypeEnu.Debug, null, pMessage);
		}

		public void MsgSilent(string pSubCatDir, string pMessage)
		{
			ReportMessage(MsgTypeEnu.Debug, pSubCatDir, pMessage);
		}

		/// <summary>
		/// The None type reaches the wrapped logger's Log method in Logging mode and is kept like
		/// any other message in Reporting mode.
		/// </summary>
		public void Log(string pMessage)
		{
			ReportMessage(MsgTypeEnu.None, null, pMessage);
		}

		public void Log(string pSubCatDir, string pMessage)
		{
			ReportMessage(MsgTypeEnu.None, pSubCatDir, pMessage);
		}

		/// <summary>
		/// The overloads that take an exception but no category file it under "Exception". The
		/// overloads that take only text use a null category, which Reporting mode stores as "".
		/// </summary>
		public void Err(Exception pE, string pMessage)
		{
			Err(DEFAULT_ERR_EXP_CAT, pMessage, pE);
		}

		public void Err(Exception pE)
		{
			Err(DEFAULT_ERR_EXP_CAT, null, pE);
		}

		public void Err(string pSubCatDir, Exception pE)
		{
			Err(pSubCatDir, null, pE);
		}

		public void Err(string pMessage)
		{
			Err(null, pMessage, null);
		}

		public void Err(string pSubCatDir, string pMessage)
		{
			Err(pSubCatDir, pMessage, null);
		}

		public void Err(string pSubCatDir, string pMessage, Exception pE)
		{
			Err(pSubCatDir, pMessage, pE, false);
		}

		/// <summary>
		/// Builds the text as the message, then " - " and the exception message. For example,
		/// "Load" with exception "Bad" gives "Load - Bad", and a null message gives " - Bad".
		/// pSilent is passed through the overloads; in this method the text goes to ReportMessage
		/// either way.
		/// </summary>
		public void Err(string pSubCatDir, string pMessage, Exception pE, bool pSilent)
		{
			lock (m_oSyncRoot)
			{
				StringBuilder strMsg = new StringBuilder();
				if (pMessage != null)
				{
					strMsg.Append(pMessage);
				}

				if (pE != null)
				{
					strMsg.Append(" - ");
					strMsg.Append(pE.Message);
				}

				// In debug mode the full exception text is added, indented, and
				// OnInterceptException handlers get the same builder, so any text they add is part
				// of what is sent.
				if (m_bDebugMode && pE != null)
				{
					strMsg.Append(NEW_LINE_INDENT);
					strMsg.Append(pE.ToString().Replace(NEW_LINE, NEW_LINE_INDENT));
					strMsg.Append(NEW_LINE);

					OnInterceptException?.Invoke(pE, strMsg);
				}

				string finalMessage = strMsg.ToString();

				// ReportMessage takes m_oSyncRoot again; C# locks are re-entrant on the same
				// thread, so this does not block.
				ReportMessage(MsgTypeEnu.Error, pSubCatDir, finalMessage);
			}
		}

		public void ErrSilent(Exception e)
		{
			Err(DEFAULT_ERR_EXP_CAT, null, e, true);
		}

		public void Warn(string pMessage)
		{
			ReportMessage(MsgTypeEnu.Warning, null, pMessage);
		}

		public void Warn(string pSubCatDir, string pMessage)
		{
			ReportMessage(MsgTypeEnu.Warning, pSubCatDir, pMessage);
		}

		/// <summary>
		/// Dropped unless debug mode was turned on by StartLog or StartReport.
		/// </summary>
		public void Debug(string pMessage)
		{
			if (m_bDebugMode)
			{
				ReportMessage(MsgTypeEnu.Debug, null, pMessage);
			}
		}

		public void Debug(string pSubCatDir, string pMessage)
		{
			if (m_bDebugMode)
			{
				ReportMessage(MsgTypeEnu.Debug, pSubCatDir, pMessage);
			}
		}

		/// <summary>
		/// Reports a state that should not occur, and stops in the debugger when one is attached.
		/// </summary>
		public void DebugBreak(string pSubCatDir, string pMessage)
		{
			ReportMessage(MsgTypeEnu.Warning, pSubCatDir, pMessage);
			if (System.Diagnostics.Debugger.IsAttached)
			{
				System.Diagnostics.Debugger.Break();
			}
		}

		/// <summary>
		/// Needs both flags. StartLog turns extended debugging on by default, and StartReport turns
		/// on debug mode but leaves the extended flag as it was.
		/// </summary>
		public void DebugExtended(string pSubCatDir, string pMessage)
		{
			if (m_bDebugMode && m_bIsExtendedDebuggingOn)
			{
				ReportMessage(MsgTypeEnu.Debug, pSubCatDir, pMessage);
			}
		}

		public delegate void InterceptExceptionHandler(Exception e, StringBuilder pStringBuilder);

		/// <summary>
		/// Occurs after intercepting (debug mode only), but before sending</summary>
		public event InterceptExceptionHandler OnInterceptException;

		/// <summary>
		/// Logging mode forwards to the wrapped logger by type. Errors go with a null exception
		/// because Err has already merged the exception text into the message. Reporting mode
		/// aggregates into m_oReportHash. UnitTest mode keeps only errors, and Debug mode records
		/// nothing.
		/// </summary>
		private void ReportMessage(MsgTypeEnu pMsgType, string pSubCatDir, string pMessage)
		{
			lock (m_oSyncRoot)
			{
				switch (m_eReportMode)
				{
					case ReportModeEnum.Logging:
						switch (pMsgType)
						{
							case MsgTypeEnu.None:
								m_oLogger.Log(pSubCatDir, pMessage);
								break;
							case MsgTypeEnu.Warning:
								m_oLogger.Warn(pSubCatDir, pMessage);
								break;
							case MsgTypeEnu.Error:
								m_oLogger.Err(pSubCatDir, pMessage, null);
								break;
							case MsgTypeEnu.Debug:
								m_oLogger.Debug(pSubCatDir, pMessage);
								break;
						}
						break;
					case ReportModeEnum.Reporting:
						// Dictionary keys cannot be null, so a missing category is stored under
						// "".
						if (pSubCatDir == null)
						{
							pSubCatDir = "";
						}

						// By-file layout. For example, two messages "A" and "B" in category
						// "Fonts" while x.pdf is active end up as one ReportItem at
						// ["x.pdf"]["Fonts"], holding A and then B.
						if (m_bReportByFile)
						{
							Dictionary<string, ReportItem> oFileReportItems;
							if (m_oReportHash != null && ActiveDocumentFileName != null)
							{
								if (!m_oReportHash.TryGetValue(ActiveDocumentFileName, out oFileReportItems))
								{
									oFileReportItems = new Dictionary<string, ReportItem>();
									m_oReportHash[ActiveDocumentFileName] = oFileReportItems;
								}

								ReportItem oExistingReportItem;
								if (!oFileReportItems.TryGetValue(pSubCatDir, out oExistingReportItem))
								{
									ReportItem oNewReportItem = new ReportItem(pMessage);
									oFileReportItems[pSubCatDir] = oNewReportItem;
								}
								else
								{
									oExistingReportItem.Add(pMessage);
								}
							}
						}
						else
						{
							// Default layout. The same message in the same category from three
							// documents becomes one ReportItem that lists the three file names.
							if (m_oReportHash != null && ActiveDocumentFileName != null)
							{
								Dictionary<string, ReportItem> oReportFiles;
								if (!m_oReportHash.TryGetValue(pSubCatDir, out oReportFiles))
								{
									oReportFiles = new Dictionary<string, ReportItem>();
									m_oReportHash[pSubCatDir] = oReportFiles;
								}

								ReportItem oExistingReportItem;
								if (!oReportFiles.TryGetValue(pMessage, out oExistingReportItem))
								{
									ReportItem oNewReportItem = new ReportItem(ActiveDocumentFileName);
									oReportFiles[pMessage] = oNewReportItem;
								}
								else
								{
									oExistingReportItem.Add(ActiveDocumentFileName);
								}
							}
						}
						break;
					case ReportModeEnum.UnitTest:
						if (pMsgType == MsgTypeEnu.Error)
						{
							// A null category is joined as empty text, so the entry reads ":
							// message".
							m_oUnitTestErrors.Add(pSubCatDir + ": " + pMessage);
						}
						break;
				}

			}
		}

		/// <summary>
		/// Clears the errors of any earlier test. EndTest returns a copy of the collected errors;
		/// it neither clears them nor leaves UnitTest mode.
		/// </summary>
		public void StartTest()
		{
			m_eReportMode = ReportModeEnum.UnitTest;
			m_oUnitTestErrors.Clear();
		}

		public string[] EndTest()
		{
			return m_oUnitTestErrors.ToArray();
		}

		/// <summary>
		/// The log is opened through the factory before the lock is taken. The method returns true
		/// in every case, even if setting the state throws.
		/// </summary>
		public bool StartLog(string pFileName, string pAppName, bool pDebugMode, bool pIsExtendedDebuggingOn = true)
		{
			UtilitiesFactory.Worker.OpenLog(m_oLogger, pFileName, pAppName);
			try
			{
				lock (m_oSyncRoot)
				{
					m_eReportMode = ReportModeEnum.Logging;

					m_tStartReport = DateTime.Now;
					m_bDebugMode = pDebugMode;
					m_bIsExtendedDebuggingOn = pIsExtendedDebuggingOn;
				}
			}
			catch
			{
			}

			return true;
		}

		/// <summary>
		/// Writes a closing banner and closes the wrapped logger. The same path runs from
		/// ILogger.Close and from the finalizer, and the mode goes back to Debug either way.
		/// </summary>
		public void EndLog()
		{
			if (m_oLogger != null)
			{
				lock (m_oSyncRoot)
				{
					m_oLogger.Log("");
					m_oLogger.Log("********************  END EVENT  *******************");
					m_oLogger.Log("");
					m_oLogger.Close();
				}
			}
			m_eReportMode = ReportModeEnum.Debug;
		}

		/// <summary>
		/// Of the header values, only the file name, the full product name and the debug flag reach
		/// StartLog.
		/// </summary>
		bool ILogger.Open(string fileName, string companyName, string productYear, string fullProductName, string buildNumber, Tuple<string, string>[] additionalHeaderNameValues, bool debugMode)
		{
			return StartLog(fileName, fullProductName, debugMode);
		}

		void ILogger.Close()
		{
			EndLog();
		}

		void ILogger.Begin(string pLocation)
		{
			// The remaining ILogger members pass through to the wrapped logger, giving false or an
			// empty string when there is none.
			m_oLogger?.Begin(pLocation);
		}

		void ILogger.End(string pResult)
		{
			m_oLogger?.End(pResult);
		}

		void ILogger.End()
		{
			m_oLogger?.End();
		}

		bool ILogger.IsAvailable()
		{
			return m_oLogger?.IsAvailable() ?? false;
		}

		bool ILogger.IsDebuggingOn => m_oLogger?.IsDebuggingOn ?? false;

		string ILogger.OpenLogFilePath => m_oLogger?.OpenLogFilePath ?? string.Empty;

		string ILogger.LogFolder => m_oLogger?.LogFolder ?? string.Empty;

		/// <summary>
		/// Forces debug mode and creates new tables, so data from any earlier report is gone. A
		/// null filter list is kept as null until AddFilter creates one.
		/// </summary>
		public void StartReport(string pOutputFolder, List<string> pReportFilter, bool pReportByFile)
		{
			m_bDebugMode = true;

			m_eReportMode = ReportModeEnum.Reporting;

			m_tStartReport = DateTime.Now;

			m_sOutputDest = pOutputFolder;

			m_oReportHash = new Dictionary<string, Dictionary<string, ReportItem>>();
			m_oNamedTimers = new Dictionary<string, ReportTimer>();
			m_oNamedValues = new Dictionary<string, ReportValue>();

			m_oSubDirectoryTimers = new List<ReportSubDirectory>();
			m_iIndentCount = 0;

			m_oFilterReport = pReportFilter;
			m_bReportByFile = pReportByFile;
		}

		/// <summary>
		/// A destination with no extension is treated as a folder and gets a file name built from
		/// the "s" timestamp, with ':' replaced by '-' so the name is valid on Windows. Timers,
		/// values and categories are each written in sorted key order. Any exception while writing
		/// is swallowed, and the state is reset afterwards in every case.
		/// </summary>
		public void EndReport()
		{
			try
			{
				m_tEndReport = DateTime.Now;

				String outputFile = m_sOutputDest;
				if (!Path.HasExtension(m_sOutputDest))
				{
					outputFile += @"\Report_" + DateTime.Now.ToString("s").Replace(':', '-') + ".txt";
				}

				IFileSource fileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(outputFile, false);        // Writable filesource
				using (Stream sb = fileSource.OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.Read))
				{
					using (StreamWriter oLog = new StreamWriter(sb))
					{
						oLog.WriteLine("Parse PDF Scan Report " + DateTime.Now.ToString("G"));
						oLog.WriteLine("Report Time : " + (m_tEndReport - m_tStartReport));

						// Subdirectory times are listed only when more than one subdirectory was
						// timed.
						if (m_oSubDirectoryTimers.Count > 1)
						{
							oLog.WriteLine("  Report Subdirectory Times:");
							foreach (ReportSubDirectory oSubTimer in m_oSubDirectoryTimers)
							{
								oLog.WriteLine(oSubTimer);
							}
						}

						List<string> oKeys = new List<string>(m_oNamedTimers.Keys);

						if (oKeys.Count > 0)
						{
							oKeys.Sort();
							oLog.WriteLine();
							oLog.WriteLine("Report Timers ----------------------");
							foreach (string oKey in oKeys)
							{
								ReportTimer rTimer = m_oNamedTimers[oKey];
								oLog.WriteLine(rTimer);
							}
						}

						oKeys = new List<string>(m_oNamedValues.Keys);

						if (oKeys.Count > 0)
						{
							oKeys.Sort();
							oLog.WriteLine();
							oLog.WriteLine("Report Values ----------------------");
							foreach (string oKey in oKeys)
							{
								ReportValue rTimer = m_oNamedValues[oKey];
								oLog.WriteLine(rTimer);
							}

							oLog.WriteLine();
						}

						oLog.WriteLine();
						oLog.WriteLine("=======================================================");
						oLog.WriteLine("FileName");
						oLog.WriteLine("Count Category                                  Message");
						oLog.WriteLine("=======================================================");

						oKeys = new List<string>(m_oReportHash.Keys);
						oKeys.Sort();

						bool bFirstSubCat = true;

						foreach (string oSubCategory in oKeys)
						{
							bFirstSubCat = true;

							Dictionary<string, ReportItem> oReportFiles = m_oReportHash[oSubCategory];

							List<string> oReportKeys = new List<string>(oReportFiles.Keys);
							oReportKeys.Sort();

							foreach (string oMessage in oReportKeys)
							{
								// The filter is compared with the inner key: the message in the
								// default layout, the category in by-file layout.
								if (m_oFilterReport != null && m_oFilterReport.Contains(oMessage))
								{
									continue;
								}

								// A category heading is written just before its first entry that
								// is not filtered, so a category whose entries are all filtered
								// leaves no heading.
								if (bFirstSubCat)
								{
									bFirstSubCat = false;
									oLog.WriteLine();
									oLog.WriteLine(oSubCategory);
								}

								ReportItem oReportItem = oReportFiles[oMessage];
								oLog.WriteLine(oReportItem.ToString(oMessage));
							}
						}
					}
				}

				fileSource.ProcessStart("");        // Open in default application
			}
			catch (Exception)
			{
			}

			// Runs even after a failed write, so debug mode and the report tables never outlive
			// the report.
			m_eReportMode = ReportModeEnum.Debug;

			m_oReportHash = null;

			m_bDebugMode = false;
			m_bReportByFile = false;
		}


		/// <summary>
		/// Appends the total time of four fixed timers in a fixed order and resets each one, with 0
		/// for a timer that does not exist. For example, with only ParsePage at 12 the result is
		/// ",12,0,0,0,". Before any report exists it returns ",0,0,0,0".
		/// </summary>
		public string GetnResetComparinatorPerPage() //{, 0,0,0,0}
		{
			string outCsv = ",0,0,0,0";
			try
			{
				if (m_oNamedTimers == null)
				{
					return outCsv;
				}
				outCsv = ",";
				Action<string> fCheck = (s) =>
				{
					if (m_oNamedTimers.ContainsKey(s))
					{
						outCsv += m_oNamedTimers[s].TotalTime.ToString() + ",";
						m_oNamedTimers[s].Reset();
					}
					else
					{
						outCsv += "0,";
					}

				};

				List<string> oKeys = new List<string>(m_oNamedTimers.Keys);

				fCheck("ParsePage");
				fCheck("Page.Draw");
				fCheck("LoadAnnotations");
				fCheck("Page.Annotations");
			}
			catch (Exception)
			{
			}

			return outCsv;
		}

		/// <summary>
		/// Records only in Reporting mode with an active document. The timer is created on first
		/// use and then reused by name.
		/// </summary>
		public void TimerStart(string pTimeName)
		{
			if (PASS_2)
			{
				pTimeName += " Pass 2";
			}

			if (m_eReportMode == ReportModeEnum.Reporting && m_oNamedTimers != null && ActiveDocumentFileName != null)
			{
				ReportTimer timer;
				if (!m_oNamedTimers.TryGetValue(pTimeName, out timer))
				{
					timer = new ReportTimer(pTimeName);
					m_oNamedTimers[pTimeName] = timer;
				}

				timer.Start();
			}
		}

		/// <summary>
		/// An end for a name that was never started is ignored. The active file and page are passed
		/// so the timer can tie the time to them.
		/// </summary>
		public void TimerEnd(string pTimeName)
		{
			if (PASS_2)
			{
				pTimeName += " Pass 2";
			}

			if (m_eReportMode == ReportModeEnum.Reporting && m_oNamedTimers != null && ActiveDocumentFileName != null)
			{
				ReportTimer timer;
				if (m_oNamedTimers.TryGetValue(pTimeName, out timer))
				{
					timer.End(null, ActiveDocumentFileName, ActivePageNumber);
				}
			}
		}

		public void TimerEnd(string pTimeName, string pCmd)
		{
			if (PASS_2)
			{
				pTimeName += " Pass 2";
			}

			if (m_eReportMode == ReportModeEnum.Reporting && m_oNamedTimers != null && ActiveDocumentFileName != null)
			{
				ReportTimer timer;
				if (m_oNamedTimers.TryGetValue(pTimeName, out timer))
				{
					timer.End(pCmd, ActiveDocumentFileName, ActivePageNumber);
				}
			}
		}

		/// <summary>
		/// Uses the same gating and " Pass 2" naming as the timers, and adds each value under its
		/// name with the active file and page.
		/// </summary>
		public void NamedValue(string pName, double pValue)
		{
			if (PASS_2)
			{
				pName += " Pass 2";
			}
			if (m_eReportMode == ReportModeEnum.Reporting && m_oNamedValues != null && ActiveDocumentFileName != null)
			{
				ReportValue namedValue;
				if (!m_oNamedValues.TryGetValue(pName, out namedValue))
				{
					namedValue = new ReportValue(pName);
					m_oNamedValues[pName] = namedValue;
				}

				namedValue.Add(pValue, ActiveDocumentFileName, ActivePageNumber);
			}
		}

		public void AddFilter(string pSubCatDir)
		{
			// A null list given to StartReport is replaced by a new one here.
			if (m_eReportMode == ReportModeEnum.Reporting && m_oFilterReport == null)
			{
				m_oFilterReport = new List<string>();
			}
			// Outside Reporting mode the check stops at the mode, so a null list is never touched.
			// A name already in the list is not added twice.
			if (m_eReportMode == ReportModeEnum.Reporting && !m_oFilterReport.Contains(pSubCatDir))
			{
				m_oFilterReport.Add(pSubCatDir);
			}
		}

		public static bool CompareRectangle(BBRectangleF pRect1, BBRectangleF pRect2)
		{
			return PDFRectangle.Compare(pRect1, pRect2);
		}

		/// <summary>
		/// Must be paired with TimerStopSubDirectory. The list exists only after StartReport has
		/// run.
		/// </summary>
		internal void TimerStartSubDirectory(string pSubDirectory)
		{
			m_oSubDirectoryTimers.Add(new ReportSubDirectory(pSubDirectory, m_iIndentCount));
			m_iIndentCount++;
		}

		/// <summary>
		/// Ends the first entry that accepts the name through SetEnd. The depth goes down even when
		/// no entry accepts it.
		/// </summary>
		internal void TimerStopSubDirectory(string pSubDirectory)
		{
			foreach (ReportSubDirectory oTimer in m_oSubDirectoryTimers)
			{
				if (oTimer.SetEnd(pSubDirectory))
				{
					break;
				}
			}
			m_iIndentCount--;
		}

		public enum ReportModeEnum
		{
			Logging,
			Debug,
			Reporting,
			UnitTest
		}

		public enum MsgTypeEnu
		{
			None,
			Warning,
			Error,
			Debug
		}

		#region Static Functions

		/// <summary>
		/// Values below 0.0001 in magnitude become "0". Values of 10,000,000 or more are cut to a
		/// whole number: 12345678.9f is held as 12345679 and written as "12345679", while 1.5f
		/// gives "1.5".
		/// </summary>
		public static string PDFNumtoStr(float pNum)
		{
			if (Math.Abs(pNum) < 0.0001f)
			{
				return "0";
			}
			else if (Math.Abs(pNum) >= 10000000.0)
			{
				// Large values cause some acrobat versions to use exponential format, which we
				//  can't read, so convert it ourselves as an integer which should have same
				//  accuracy as floating value (32 bit precision (7 digits) anyway)
				return ((long)pNum).ToString(NFI);
			}

			return pNum.ToString(NFI);
		}

		public static string ToPDFString(string pVal)
		{
			PDFString pStr = new PDFString(pVal, 0);
			return pStr.EncodeValue;
		}

		public static string ToPDFStringHex(string pVal)
		{
			PDFString pStr = new PDFString(pVal, 0);
			return pStr.EncodeHexValue;
		}

		public static string ToPDFTextString(string pVal)
		{
			PDFTextString pStr = new PDFTextString(pVal);
			return pStr.Encode().EncodeValue;
		}

		public static string ToPDFTextStringHex(string pVal)
		{
			PDFTextString pStr = new PDFTextString(pVal);
			return pStr.Encode().EncodeHexValue;
		}

		/// <summary>
		/// Each char is replaced by the char whose code is CharCatalog.GetWinCode of the original.
		/// </summary>
		public static string ToWinAnsiEncoding(string pVal)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in pVal)
			{
				int wc = CharCatalog.GetWinCode(c);
				sb.Append((char)wc);
			}
			return sb.ToString();
		}

		/// <summary>
		/// True when every char is 0xFF or lower; an empty string gives true.
		/// </summary>
		public static bool IsOneByteString(string pString)
		{
			foreach (var oche in pString)
			{
				if ((0xFF00 & oche) != 0)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Treats the string as one byte per char and decodes those bytes with the language's code
		/// page. Other languages, and code pages that GetEncoding cannot supply, return the input
		/// unchanged.
		/// </summary>
		public static string DecodeString(string pString, FontLanguageEnu pLang)
		{
			if (pString == null)
			{
				return pString;
			}

			Encoding encoding = null;

			switch (pLang)
			{
				case FontLanguageEnu.Japanese:
					encoding = GetEncoding("shift_jis");
					break;
				case FontLanguageEnu.ChineseSimplified:
					encoding = GetEncoding("gb2312");
					break;
				case FontLanguageEnu.ChineseTraditional:
					encoding = GetEncoding("big5");
					break;
				case FontLanguageEnu.Korean:
					encoding = GetEncoding("x-cp20949");
					break;
			}

			if (encoding == null)
			{
				return pString;
			}

			return encoding.GetString(StrToByte(pString), 0, pString.Length);
		}

		/// <summary>
		/// Both results are cached, including null for a failure, so a failed name is logged only
		/// once, as a debug message.
		/// </summary>
		private static Encoding GetEncoding(string pName)
		{
			if (_encodings.ContainsKey(pName))
			{
				return _encodings[pName];
			}

			try
			{
				_encodings[pName] = Encoding.GetEncoding(pName);
			}
			catch (Exception)
			{
				_encodings[pName] = null;
				Report.Debug("Get Encoding", "FAILED: " + pName);
			}

			return _encodings[pName];
		}

		/// <summary>
		/// Hashes the time's binary form and the counter, low byte first, with BBMD5, then maps
		/// each hash byte to a letter by b % 26. For example, byte 27 gives 'B'. The ID has one
		/// letter per hash byte.
		/// </summary>
		public static string BuildUniqueID()
		{
			UNIQUE_ID_COUNTER++;

			long y = DateTime.Now.ToBinary();

			byte[] hash = BBMD5.ComputeHash(new[]
			{
				(byte)(y),
				(byte)(y >> 8),
				(byte)(y >> 16),
				(byte)(y >> 24),
				(byte)(y >> 32),
				(byte)(y >> 40),
				(byte)(y >> 48),
				(byte)(y >> 56),
				(byte)(UNIQUE_ID_COUNTER),
				(byte)(UNIQUE_ID_COUNTER >> 8),
				(byte)(UNIQUE_ID_COUNTER >> 16),
				(byte)(UNIQUE_ID_COUNTER >> 24),
			});

			StringBuilder sb = new StringBuilder();
			foreach (byte b in hash)
			{
				sb.Append((char)((b % 26) + 'A'));
			}

			return sb.ToString();
		}

		/// <summary>
		/// Zero or negative sizes give an empty string. The limits are strictly greater-than and
		/// use the current culture: 1536 gives "1.50 KB (1,536 Bytes)". In estimate mode the count
		/// is rounded to the nearest thousand, so 1499 gives 1,000.
		/// </summary>
		public static string FormatSizeOfBytes(long pSize, bool pBytesOnly, bool pEstimate)
		{
			StringBuilder sb = new StringBuilder();

			if (pSize > 0)
			{
				if (!pBytesOnly)
				{
					if (pSize > 1073741824) // 1024 * 1024 * 1024
					{
						sb.AppendFormat("{0:N} GB", pSize / 1024.0 / 1048576);
					}
					else if (pSize > 1048576) // 1024 * 1024
					{
						sb.AppendFormat("{0:N} MB", pSize / 1048576.0);
					}
					else
					{
						sb.AppendFormat("{0:N} KB", pSize / 1024.0);
					}

					sb.AppendFormat(" ({0:0,0} Bytes)", pSize);
				}
				else
				{
					sb.AppendFormat("{0:0,0} Bytes", pEstimate ? (int)(Math.Round(pSize / 1000f) * 1000d) : pSize);
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Zero gives an empty string. Math.Round rounds halves to even, so 12.5 gives "12 %".
		/// </summary>
		public static string FormatPercent(float pPecent)
		{
			StringBuilder lBuilder = new StringBuilder();

			if (pPecent != 0)
			{
				lBuilder.AppendFormat("{0:D} %", (int)Math.Round(pPecent));
			}

			return lBuilder.ToString();
		}

		#endregion Static Functions

		/// <summary>
		/// The digits in the format give the start number, 1 when there are none, and that number
		/// plus the page value is written over those digits from the right. Spare format digits act
		/// as padding, and extra digits go before the first one. For example, "doc.pdf" with format
		/// "_001" and page value 2 gives "doc_003.pdf", and "-9" with page value 5 gives "-14".
		/// </summary>
		public static string GetFileNameFormat(string pBaseFileName, string pPageNumberFormat, List<int> pPages, int pCurrentIndex)
		{
			if (pPages.Count == 1)
			{
				return pBaseFileName;
			}

			StringBuilder sb = new StringBuilder();

			//Parse the initial page number and determine number of pages.
			foreach (char c in pPageNumberFormat)
			{
				if (char.IsDigit(c))
				{
					sb.Append(c);
				}
			}

			string oInitialPage = sb.ToString();

			int iInitialPage = 1;
			if (!int.TryParse(oInitialPage, out iInitialPage))
			{
				iInitialPage = 1;
			}

			int iCurrentPage = pPages[pCurrentIndex] + iInitialPage;
			string oCurrentPage = iCurrentPage.ToString();

			sb.Length = 0;
			sb = new StringBuilder();

			sb.Append(Path.Combine(Path.GetDirectoryName(pBaseFileName), Path.GetFileNameWithoutExtension(pBaseFileName)));
			// With no digits in the format, the format and then the raw zero-based page value are
			// appended, so "_p" with value 2 gives "_p2".
			if (oInitialPage.Length == 0)
			{
				sb.Append(pPageNumberFormat);
				sb.Append(pPages[pCurrentIndex]);
			}
			else
			{
				int iPos = oInitialPage.Length - 1;
				bool bLeadingZ = iPos < oCurrentPage.Length - 1;

				foreach (char c in pPageNumberFormat)
				{
					if (char.IsDigit(c))
					{
						if (bLeadingZ)
						{
							bLeadingZ = false;
							for (int i = oCurrentPage.Length - 1; i > iPos; i--)
							{
								sb.Append(oCurrentPage[oCurrentPage.Length - 1 - i]);
							}
						}
						if (iPos >= oCurrentPage.Length)
						{
							sb.Append(c);
						}
						else
						{
							sb.Append(oCurrentPage[oCurrentPage.Length - 1 - iPos]);
						}

						iPos--;
					}
					else
					{
						sb.Append(c);
					}
				}
			}

			sb.Append(Path.GetExtension(pBaseFileName));

			return sb.ToString();
		}

		/// <summary>
		/// Natural order. Digit runs compare by value and other runs with string.CompareTo, so
		/// "file2" comes before "file10". Digit runs too long for int compare as text. When all
		/// runs tie, fewer runs sort first ("a" before "a1"), then longer digit text: "a1" comes
		/// before "a01".
		/// </summary>
		public static int NumericCompareTo(string pVal1, string pVal2)
		{
			int iReturn = 0;

			string[] a1ParseVal1 = NumericParse(pVal1);
			string[] a1ParseVal2 = NumericParse(pVal2);

			int iExtraDigitCount = 0;

			for (int i = 0; i < a1ParseVal1.Length && i < a1ParseVal2.Length; i++)
			{
				string oVal1 = a1ParseVal1[i];
				string oVal2 = a1ParseVal2[i];

				// Each run is all digits or all non-digits, so testing the first char is enough.
				bool bNumericVal1 = oVal1.Length > 0 && char.IsDigit(oVal1[0]);
				bool bNumericVal2 = oVal2.Length > 0 && char.IsDigit(oVal2[0]);

				if (bNumericVal1 && bNumericVal2)
				{
					int iNumVal1, iNumVal2;
					if (int.TryParse(oVal1, out iNumVal1) && int.TryParse(oVal2, out iNumVal2))
					{
						iReturn = iNumVal1.CompareTo(iNumVal2);
						if (iReturn != 0)
						{
							return iReturn;
						}

						if (oVal1.Length < oVal2.Length)
						{
							iExtraDigitCount--;
						}
						else if (oVal1.Length > oVal2.Length)
						{
							iExtraDigitCount++;
						}
					}
					else
					{
						iReturn = oVal1.CompareTo(oVal2);
						if (iReturn != 0)
						{
							return iReturn;
						}
					}
				}
				else
				{
					iReturn = oVal1.CompareTo(oVal2);
					if (iReturn != 0)
					{
						return iReturn;
					}
				}
			}

			iReturn = a1ParseVal1.Length.CompareTo(a1ParseVal2.Length);

			if (iReturn == 0)
			{
				iReturn = (iExtraDigitCount < 0) ? -1 : ((iExtraDigitCount > 0) ? 1 : 0);
			}

			return iReturn;
		}

		/// <summary>
		/// Splits the text into runs of ASCII digits and runs of other chars. For example, "ab12c"
		/// gives ["ab", "12", "c"], and an empty string gives an empty array.
		/// </summary>
		private static string[] NumericParse(string pVal1)
		{
			List<string> oReturn = new List<string>();

			StringBuilder oVal = new StringBuilder();
			bool bNumeric = false;

			foreach (char c in pVal1)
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
						if (!bNumeric)
						{
							if (oVal.Length > 0)
							{
								oReturn.Add(oVal.ToString());
								oVal.Length = 0;
							}
						}

						bNumeric = true;

						oVal.Append(c);
						break;
					default:
						if (bNumeric)
						{
							if (oVal.Length > 0)
							{
								oReturn.Add(oVal.ToString());
								oVal.Length = 0;
							}
						}
						bNumeric = false;

						oVal.Append(c);
						break;
				}
			}

			if (oVal.Length > 0)
			{
				oReturn.Add(oVal.ToString());
			}

			return oReturn.ToArray();
		}

		public static int HexCharToInt(char c)
		{
			switch (c)
			{
				case '0': return 0;
				case '1': return 1;
				case '2': return 2;
				case '3': return 3;
				case '4': return 4;
				case '5': return 5;
				case '6': return 6;
				case '7': return 7;
				case '8': return 8;
				case '9': return 9;
				case 'A':
				case 'a': return 10;
				case 'B':
				case 'b': return 11;
				case 'C':
				case 'c': return 12;
				case 'D':
				case 'd': return 13;
				case 'E':
				case 'e': return 14;
				case 'F':
				case 'f': return 15;
				default: return -1;
			}
		}

		/// <summary>
		/// Each valid %XX escape is replaced by its char, and Replace changes every copy of that
		/// escape at once. For example, "a%20b%20c" gives "a b c". An escape with a non-hex char,
		/// or fewer than two chars after the '%', is left as it is.
		/// </summary>
		public static string StringDecodeHex(string pInput)
		{
			if (!String.IsNullOrEmpty(pInput))
			{
				for (int i = pInput.IndexOf('%'); i > -1; i = pInput.IndexOf('%', i + 1))
				{
					if ((pInput.Length - i - 2) > 0)
					{
						char c1 = pInput[i + 1];
						char c2 = pInput[i + 2];

						int iVal1 = HexCharToInt(c1);
						int iVal2 = HexCharToInt(c2);

						if (iVal1 > -1 && iVal2 > -1)
						{
							char cNewChar = (char)(iVal1 * 16 + iVal2);
							pInput = pInput.Replace("%" + c1 + c2, cNewChar.ToString());
						}
					}
				}
			}
			return pInput;
		}

		/// <summary>
		/// Parses a page range string (page numbers or page labels) into a list of zero-based page indices.
		/// </summary>
		public static List<int> ParsePageRangestoList(Document pDoc, string pPages)
		{
			List<int> oPages = new List<int>();

			try
			{
				// Segments are split by commas. Numbers are one-based and become zero-based, while
				// page indices from GetPageIndex are used as they are. Pages outside the document
				// are dropped without notice, and duplicates are kept. A null document or empty
				// text gives an empty list.
				if (!String.IsNullOrEmpty(pPages) && pDoc != null)
				{
					int iPageCount = pDoc.DocCatalog.Pages.Count;

					bool bReparseSegment = false;

					string[] oSegments = pPages.Split(',');
					foreach (string oOriginalSegment in oSegments)
					{
						if (String.IsNullOrEmpty(oOriginalSegment))
						{
							continue;
						}

						string oSegment = oOriginalSegment;
						bool bParensRemoved = false;

						do
						{
							bReparseSegment = false;

							oSegment = oSegment.Trim();

							int iSegment1 = -1;
							int iSegment2 = -1;
							bool bSegment1, bSegment2;

							// Parentheses mark page labels. A segment that is one existing label
							// is added at once. In a range, a piece that names an existing label
							// is kept as it is; otherwise its parentheses become spaces. The
							// segment is then parsed again as a plain number or range.
							if (!bParensRemoved && oSegment.IndexOfAny(new char[] { '(', ')' }) > -1) // has a range but with parenthesis/named pages, reparse to remove
							{
								int p;
								if (oSegment.Contains("-"))
								{
									string[] oAllSegments = oSegment.Split('-');

									StringBuilder sbNew = new StringBuilder();

									foreach (string s in oAllSegments)
									{
										if (pDoc.DocCatalog.Pages.GetPageIndex(s, out p))
										{
											sbNew.Append(s);
										}
										else
										{
											sbNew.Append(s.Replace('(', ' ').Replace(')', ' '));
										}
										sbNew.Append('-');
									}
									if (sbNew.Length > 0)
									{
										sbNew.Length--; //remove last '-'
									}
									oSegment = sbNew.ToString();
								}
								else if (!pDoc.DocCatalog.Pages.GetPageIndex(oSegment, out p))
								{
									oSegment = oSegment.Replace('(', ' ').Replace(')', ' ');
								}
								else
								{
									if (p >= 0 && p < iPageCount)
									{
										oPages.Add(p);
									}
									break;
								}

								bParensRemoved = true;
								bReparseSegment = true;
							}
							else if (oSegment.Contains("-"))
							{
								string[] oAllSegments = oSegment.Split('-');

								// The bSegment flags record whether each piece was a number, so
								// only numbers get the one-based shift. A reversed range is walked
								// downward: "5-3" gives 4, 3, 2.
								if (oAllSegments.Length == 2 &&
									(((bSegment1 = int.TryParse(oAllSegments[0], out iSegment1)) ||
										pDoc.DocCatalog.Pages.GetPageIndex(oAllSegments[0], out iSegment1)) &&
										((bSegment2 = int.TryParse(oAllSegments[1], out iSegment2)) ||
										 pDoc.DocCatalog.Pages.GetPageIndex(oAllSegments[1], out iSegment2))))
								{
									if (bSegment1)
									{
										iSegment1 -= 1;
									}
									if (bSegment2)
									{
										iSegment2 -= 1;
									}

									if (iSegment1 <= iSegment2)
									{
										for (int i = iSegment1; i <= iSegment2; i++)
										{
											if (i >= 0 && i < iPageCount)
											{
												oPages.Add(i);
											}
										}
									}
									else
									{
										for (int i = iSegment1; i >= iSegment2; i--)
										{
											if (i >= 0 && i < iPageCount)
											{
												oPages.Add(i);
											}
										}
									}
								}
								else
								{
									// If the segment is not a clean two-part range, each non-empty
									// piece that resolves is added alone, so "3-" gives 2. If no
									// piece resolves, the whole segment is tried as a page label.
									bool bProcessed = false;

									if (!String.IsNullOrEmpty(oAllSegments[0]))
									{
										if ((bSegment1 = int.TryParse(oAllSegments[0], out iSegment1)) ||
											 pDoc.DocCatalog.Pages.GetPageIndex(oAllSegments[0], out iSegment1))
										{
											if (bSegment1)
											{
												iSegment1 -= 1;
											}

											if (iSegment1 >= 0 && iSegment1 < iPageCount)
											{
												bProcessed = true;
												oPages.Add(iSegment1);
											}
										}
									}

									if (!String.IsNullOrEmpty(oAllSegments[1]))
									{
										if ((bSegment2 = int.TryParse(oAllSegments[1], out iSegment2)) ||
											 pDoc.DocCatalog.Pages.GetPageIndex(oAllSegments[1], out iSegment2))
										{
											if (bSegment2)
											{
												iSegment2 -= 1;
											}

											if (iSegment2 >= 0 && iSegment2 < iPageCount)
											{
												bProcessed = true;
												oPages.Add(iSegment2);
											}
										}
									}

									if (!bProcessed && pDoc.DocCatalog.Pages.GetPageIndex(oSegment, out iSegment1) && iSegment1 >= 0 && iSegment1 < iPageCount)
									{
										oPages.Add(iSegment1);
									}
								}
							}
							else if (int.TryParse(oSegment, out iSegment1) && iSegment1 > 0 && iSegment1 <= iPageCount)
							{
								oPages.Add(iSegment1 -= 1);
							}
							else if (pDoc.DocCatalog.Pages.GetPageIndex(oSegment, out iSegment1) && iSegment1 >= 0 && iSegment1 < iPageCount)
							{
								oPages.Add(iSegment1);
							}
						} while (bReparseSegment);
					}
				}
			}
			catch (Exception e)
			{
				// On an error the pages found so far are kept, and if there are none, the first
				// page is returned.
				Report.Err(e);

				if (oPages.Count == 0)
				{
					oPages.Add(0);
				}
			}

			return oPages;
		}

		/// <summary>
		/// Returns a page list string based on a list of pages.
		/// The opposite of method ParsePageRangestoList
		/// </summary>
		public static string ParsePageListToRanges(List<int> pPages, string pPrefix, string pSuffix)
		{
			// The caller's list is copied, so the caller's list is never changed by this method.
			if (pPages == null)
			{
				pPages = new List<int>();
			}
			else
			{
				pPages = new List<int>(pPages);
			}

			StringBuilder sb = new StringBuilder();

			if (pPrefix != null)
			{
				sb.Append(pPrefix);
			}

			int iBase = -1, iRange = 0;
			bool bFirst = true;

			// Consecutive ascending zero-based indices merge into one-based runs, kept in the
			// given order. For example, [0,1,2,4,6,7] gives "1-3, 5, 7-8", and [2,1] gives "3, 2"
			// because descending runs are not merged.
			foreach (int i in pPages)
			{
				if (iBase == -1)
				{
					iBase = i;
					iRange = 0;
				}
				else if (i == (iBase + iRange + 1))
				{
					iRange++;
				}
				else
				{
					if (!bFirst)
					{
						sb.Append(", ");
					}

					sb.Append(iBase + 1);
					if (iRange > 0)
					{
						sb.Append('-');
						sb.Append(iBase + iRange + 1);
					}

					iBase = i;
					iRange = 0;
					bFirst = false;
				}
			}

			// The final open run is flushed after the loop. An empty list opened no run, so
			// nothing is written.
			if (pPages.Count > 0)
			{
				if (!bFirst)
				{
					sb.Append(", ");
				}

				sb.Append(iBase + 1);

				if (iRange > 0)
				{
					sb.Append('-');
					sb.Append(iBase + iRange + 1);
				}
			}

			if (pSuffix != null)
			{
				sb.Append(pSuffix);
			}

			return sb.ToString();
		}


		public static Stream LoadEmbeddedZipResource(string pName)
		{
			// Only the first entry of the zip resource is read. The result is a rewound in-memory
			// copy, so it can be used after the zip stream is disposed.
			ZipInputStream oZipStream = new ZipInputStream(typeof(PDFUtil).GetTypeInfo().Assembly.GetManifestResourceStream(pName));
			oZipStream.GetNextEntry();
			MemoryStream oReturn = new MemoryStream();

			int iCount = 4096;
			byte[] a1Buffer = new byte[4096];

			while ((iCount = oZipStream.Read(a1Buffer, 0, a1Buffer.Length)) > 0)
			{
				oReturn.Write(a1Buffer, 0, iCount);
			}
			oZipStream.Dispose();
			oReturn.Position = 0;
			return oReturn;
		}

		public static byte[] GetEmbeddedResource(string pKey)
		{
			// The bytes come through StreamToBuffer, so the whole resource is read from its start.
			return StreamToBuffer(typeof(PDFUtil).GetTypeInfo().Assembly.GetManifestResourceStream(pKey));
		}
	}

}
