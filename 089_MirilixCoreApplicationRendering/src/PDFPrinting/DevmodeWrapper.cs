/*
 * Wraps a printer's DEVMODEW settings block, held in unmanaged memory, so callers can read and
 * change single fields by name and can compare, copy and release the block. The constructor opens
 * the printer, asks DocumentPropertiesW for the block's size and fills a buffer of that size.
 * Every property then reads or writes at a fixed byte offset in that buffer; most setters also
 * turn on the matching bit in the fields mask, and most getters refuse to read a field whose bit
 * is clear. A static table of paper codes and sizes lets a paper code be turned into width and
 * length, and back again. The instance owns the printer handle and the buffer until Dispose, and
 * Clone gives a second instance with its own handle and its own copy of the bytes.
 */
using Mirilix.Core.Utilities.Interop;
using System;
using System.Runtime.InteropServices;
using DradeZa.Properties;
using System.Drawing.Printing;
using System.Linq;
using DradeZa;
using System.Collections.Generic;
using System.Text;
using DradeZa.Util;

namespace Mirilix.Core.Application.Rendering.PDFPrinting
{
    /// <summary>
    /// Implements IDisposable because it holds a spooler handle and unmanaged memory, and only
    /// Dispose releases them.
    /// </summary>
    internal class DevmodeWrapper : IDisposable
	{
		/// <summary>
		/// Managed mirror of one record that EnumForms writes at level 1. FindForm steps through
		/// the returned array using Marshal.SizeOf of this class as the stride, so the fields must
		/// keep this order and this count.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class FORM_INFO_1
		{
			public int Flags;   //will be something like FORM_USERDEFINED

			/// <summary>
			/// FindForm compares this field with the requested name to pick the matching record.
			/// </summary>
			public string pName;
			public int Width;  //with & height are in micro meters
			public int Length;
			public int marginX;
			public int marginY;
			public int marginWidth;
			public int marginHeight;
		}
		/// <summary>
		/// Each entry is {DevModePaperSize code, width, length}. Width and length are boxed either
		/// as double, already in tenths of a millimetre, or as int, in hundredths and divided by
		/// ten on read. Every reader checks the runtime type to tell them apart, so a new entry of
		/// any other numeric type makes their unboxing casts throw InvalidCastException.
		/// </summary>
		private static List<object[]> m_oPaperSizesMap = new List<object[]>();

		/// <summary>
		/// Start of the DEVMODEW buffer from AllocHGlobal. Every property addresses it by byte
		/// offset, and Dispose resets it to IntPtr.Zero.
		/// </summary>
		internal IntPtr m_pDevModePtr;

		/// <summary>
		/// Spooler handle from OpenPrinter. FindForm passes it to EnumForms, and Dispose closes it.
		/// </summary>
		internal IntPtr m_hPrinter;
		/// <summary>
		/// Name passed to OpenPrinter. Equals compares it first, and Clone reopens the printer by
		/// it.
		/// </summary>
		internal string m_sFullPrinterName;
		/// <summary>
		/// Cached result of the Margins getter; it stays null until the first read or set.
		/// </summary>
		private MarginsF m_oMargins;
		/// <summary>
		/// Clone copies this value so the copy addresses the same layout.
		/// </summary>
		private int m_devModeOffset;

		/// <summary>
		/// Used only by Clone, which fills in the handle, buffer, name and offset itself.
		/// </summary>
		private DevmodeWrapper() { }

		/// <summary>
		/// Runs once before the class is first used, so the static FindPaperSize and the instance
		/// lookups always see the full table.
		/// </summary>
		static DevmodeWrapper()
		{
			// FIRST and LETTER share the value 1, so this entry also serves Letter lookups. Double
			// entries are used as they are: 2159d is read as 2159 tenths of a millimetre.
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.FIRST, 2159d, 2794d }); // Letter 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.LETTERSMALL, 2159d, 2794d }); // Letter Small

			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.TABLOID, 2794d, 4318d });  // Tabloid  

			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.LEDGER, 4318d, 2794d }); // Ledger 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.LEGAL, 2159d, 3556d });  // Legal 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.STATEMENT, 1397d, 2159d });   // Statement 
			// The Int16 cast in the readers drops the fraction, so 1841.5 is read as 1841.
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.EXECUTIVE, 1841.5, 2667d });    // Executive
			// Whole-number entries are in hundredths of a millimetre. The readers divide them by ten,
			// so every size is read in tenths of a millimetre: 42000 becomes 4200.
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A3, 29700, 42000 });   // A3 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A4, 21000, 29700 }); // A4
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A4SMALL, 21000, 29700 }); // A4 Small
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A5, 14800, 21000 }); // A5
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.B4, 25000, 35400 });   // B4
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.B5, 18200, 25700 });   // B5
			// Read as 3302, because the cast drops the tiny fraction.
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.FOLIO, 2159d, 3302.0000000000005 });   // Folio
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.QUARTO, 21500, 27500 });  // Quarto  
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.N10X14, 2540d, 3556d });  // 10x14 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.N11X17, 2794d, 4318d });   // 11x17 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.NOTE, 2159d, 2794d });		// Note 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_9, 984.25, 2254.25 });	// #9 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_10, 1047.75, 2413d });	// #10 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_11, 1143d, 2635.25 });	// #11 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_14, 1270d, 2921d });	// #14 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.CSHEET, 4318d, 5588d });   // C size sheet 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.DSHEET, 5588d, 8636d });	// D size sheet 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_DL, 11000, 22000 });   // DL Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_C5, 16200, 22900 });	// C5 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_C3, 32400, 45800 });   // C3 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_C4, 22900, 32400 });    // C4 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_C6, 11400, 16200 });     // C6 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_C65, 11400, 22900 });   // C65 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_B4, 25000, 35300 });	// B4 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_B5, 17600, 25000 });   // B5 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_B6, 17600, 12500 });	// B6 Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_ITALY, 11000, 23000 });	// Italian Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_MONARCH, 982.98, 1905d });  // Monarch Envelope 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_PERSONAL, 625d, 650d });  // Personal Envelope
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.FANFOLD_US, 3778.25, 2794d });    // US Fanfold 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.FANFOLD_STD_GERMAN, 2159d, 3048d });	// German Fanfold 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.FANFOLD_LGL_GERMAN, 2159d, 3302.0000000000005 });	// German Legal Fanfold 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ISO_B4, 25000, 35300 });  // B4 (ISO) 250 x 353 mm 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.JAPANESE_POSTCARD, 10000, 14800 });	// Japanese Postcard 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.N9X11, 2286d, 2794d });		// 9 x 11 in 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.N10X11, 2540d, 2794d });	// 10 x 11 in 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.N15X11, 3810d, 2794d });	// 15 x 11 in 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.ENV_INVITE, 22000, 22000 });	// Envelope Invite 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.TABLOID_EXTRA, 2969.2599999999998, 4572d }); // Tabloid Extra 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A4_EXTRA, 2354.58, 3223.2599999999998 });   // A4 Extra
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A4_TRANSVERSE, 21000, 29700 });  // A4 Transverse
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A_PLUS, 22700, 35600 });      // Super A/A4 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.B_PLUS, 30500, 48700 });   // Super B/A3 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.LETTER_PLUS, 850d, 1269d });	// Letter Plus 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A4_PLUS, 21000, 33000 });		// A4 Plus 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A5_TRANSVERSE, 14800, 21000 });  // A5 Transverse 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.B5_TRANSVERSE, 18200, 25700 });   // B5 (JIS) Transverse 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A3_EXTRA, 32200, 44500 });  // A3 Extra
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A5_EXTRA, 17400, 23500 });  // A5 Extra 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.B5_EXTRA, 20100, 27600 }); // B5 (ISO) Extra 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A2, 42000, 59400 });   // A2 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A3_TRANSVERSE, 29700, 42000 }); // A3 Transverse
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A3_EXTRA_TRANSVERSE, 32200, 44500 });  // A3 Extra Transverse
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.DBL_JAPANESE_POSTCARD, 20000, 14800 });   // Japanese Double Postcard 
			m_oPaperSizesMap.Add(new object[] { DevModePaperSize.A6, 10500, 14800 });   // A6 
		}

		/// <summary>
		/// Throws ArgumentException, with the Win32 error code appended to the message, when the
		/// printer cannot be opened; no buffer has been allocated at that point.
		/// </summary>
		public DevmodeWrapper(string PrinterName)
		{
			// DEVMODEW stores its device name as 32 UTF-16 characters (64 bytes). The field
			// offsets below are written as if that name took 32 bytes, so this extra 32 is added
			// to every one of them; fields after the 32-character form name carry another 32.
			m_devModeOffset = 32;
			//opening the printer.
			if (!WinSpool.OpenPrinter(PrinterName, out m_hPrinter, IntPtr.Zero))
			{
				throw new ArgumentException(PrinterName + " " + Resources.ErrMsgCouldNotOpenPrinterMsg + Marshal.GetLastWin32Error());
			}
			//get the size of the devmode structure.
			int size = WinSpool.DocumentPropertiesW(IntPtr.Zero, m_hPrinter, PrinterName, IntPtr.Zero, IntPtr.Zero, default(WinSpool.DocumentPropertiesMode));
			// The first call above passed no output buffer, so its result is the byte count the
			// driver needs. That count includes any driver-private bytes after the public fields,
			// so the whole block fits.
			m_pDevModePtr = Marshal.AllocHGlobal(size);
			m_sFullPrinterName = PrinterName;


			/*		If pDevModeOutput (the third member) is NULL, the return value is the number of bytes required by the DEVMODE structure. 
			*		If the function fails, the return value is less than zero. If the function succeeds, and pDevModeOutput is non-NULL, the return value is IDOK.
			*		You can allocate a buffer of the required size, set the dmSize member in the DEVMODE structure, and retrieve the entire DEVMODE structure by calling DocumentProperties again. 
			*		If the function fails, the return value is -1.
			*/
			//get the actual devmode.
			size = WinSpool.DocumentPropertiesW(IntPtr.Zero, m_hPrinter, PrinterName, m_pDevModePtr, IntPtr.Zero, WinSpool.DocumentPropertiesMode.DM_OUT_BUFFER);
		}

		/// <summary>
		/// The getter returns the stored name, not the bytes in the buffer; the setter updates
		/// both.
		/// </summary>
		public String lpzDeviceName
		{
			get
			{
				return m_sFullPrinterName;
			}
			set
			{
				m_sFullPrinterName = value;
				// A temporary unmanaged UTF-16 copy lets MemCopy move raw bytes into the buffer.
				nint ptr = Marshal.StringToHGlobalUni(value);
				// Copies the characters and their terminator, capped at the 64-byte device-name
				// field. "PDF" copies 8 bytes, while a 40-character name copies only its first 32
				// characters. A null name writes nothing, because the temporary pointer is then
				// zero and MemCopy returns early.
				MemCopy(ptr, m_pDevModePtr, Math.Min(((value?.Length ?? 0) + 1) * 2, 32 + m_devModeOffset));
				Marshal.FreeHGlobal(ptr);
			}//end set
		}//end lpzDeviceName Get/Set


		/// <summary>
		/// dmSpecVersion sits right after the 64-byte device name, at byte 64.
		/// </summary>
		public Int16 iSpecVersion
		{
			set
			{
				Marshal.WriteInt16(m_pDevModePtr, 32 + m_devModeOffset, value);
			}
			get
			{
				return Marshal.ReadInt16(m_pDevModePtr, 32 + m_devModeOffset);
			}
		}//end version

		public Int16 iDriverVersion
		{
			set
			{
				Marshal.WriteInt16(m_pDevModePtr, 34 + m_devModeOffset, value);
			}
			get
			{
				return Marshal.ReadInt16(m_pDevModePtr, 34 + m_devModeOffset);
			}
		}//end version

		/// <summary>
		/// dmSize is the length of the public part. Like the other header values here, it needs no
		/// flag bit to be read or written.
		/// </summary>
		public Int16 iSize
		{
			set
			{
				 Marshal.WriteInt16(m_pDevModePtr, 36 + m_devModeOffset, value);
			}
			get
			{
				return Marshal.ReadInt16(m_pDevModePtr, 36 + m_devModeOffset);
			}
		}//end version

		/// <summary>
		/// dmDriverExtra is the count of driver-private bytes that follow the public part in the
		/// same buffer.
		/// </summary>
		public Int16 iDriverExtra
		{
			set
			{
				Marshal.WriteInt16(m_pDevModePtr, 38 + m_devModeOffset, value);
			}
			get
			{
				return Marshal.ReadInt16(m_pDevModePtr, 38 + m_devModeOffset);
			}
		}

		/// <summary>
		/// Each flagged setter below does a read-modify-write of this 32-bit mask at byte 72, so
		/// setting one field never clears another field's bit.
		/// </summary>
		public DevModeFields iFields
		{
			set
			{
				Marshal.WriteInt32(m_pDevModePtr, 40 + m_devModeOffset, (int)value);

			}
			get
			{
				return (DevModeFields)Marshal.ReadInt32(m_pDevModePtr, 40 + m_devModeOffset);
			}
		}

		/// <summary>
		/// Setting marks the field as present. Reading throws InvalidOperationException while
		/// DM_ORIENTATION is clear, as most getters below do for their own bit.
		/// </summary>
		public DevModeOrientation iOrientation
		{
			set
			{
				iFields |= DevModeFields.DM_ORIENTATION;
				Marshal.WriteInt16(m_pDevModePtr, 44 + m_devModeOffset, (Int16)value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_ORIENTATION))
				{
					throw new
						InvalidOperationException("DM_ORIENTATION flag not set");
				}
				return (DevModeOrientation)Marshal.ReadInt16(m_pDevModePtr, 44 + m_devModeOffset);
			}
		}

		public DevModePaperSize iPaperSize
		{
			set
			{
				iFields |= DevModeFields.DM_PAPERSIZE;
				Marshal.WriteInt16(m_pDevModePtr, 46 + m_devModeOffset, (Int16)value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_PAPERSIZE))
				{
					// A clear DM_PAPERSIZE bit reads as USER instead of throwing; FindPaperSize
					// returns the same value when no table entry matches.
					return DevModePaperSize.USER;
				}
				return (DevModePaperSize)Marshal.ReadInt16(m_pDevModePtr, 46 + m_devModeOffset);
			}

		}

		public Int16 iPaperLength
		{
			set
			{
				iFields |= DevModeFields.DM_PAPERLENGTH;
				// The OR has just set the bit, so the XOR always clears it. Writing 0 stores 0 and
				// leaves DM_PAPERLENGTH off, so a later read throws.
				if (value == 0)
					iFields ^= DevModeFields.DM_PAPERLENGTH;
				Marshal.WriteInt16(m_pDevModePtr, 48 + m_devModeOffset, value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_PAPERLENGTH))
				{
					throw new InvalidOperationException("DM_PAPERLENGTH flag not set");
				}
				return Marshal.ReadInt16(m_pDevModePtr, 48 + m_devModeOffset);
			}
		}//end iPaperLength

		public Int16 iPaperWidth
		{
			set
			{
				iFields |= DevModeFields.DM_PAPERWIDTH;
				// As in iPaperLength, a zero width stores 0 and turns DM_PAPERWIDTH off again.
				if (value == 0) 
					iFields ^= DevModeFields.DM_PAPERWIDTH;
				Marshal.WriteInt16(m_pDevModePtr, 50 +  m_devModeOffset, value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_PAPERWIDTH))
				{
					throw new InvalidOperationException("DM_PAPERWIDTH flag not set");
				}
				return Marshal.ReadInt16(m_pDevModePtr, 50  + m_devModeOffset);
			}
		}//end iPaperWidth

		public Int16 iScale
		{
			set
			{
				iFields |= DevModeFields.DM_SCALE;
				Marshal.WriteInt16(m_pDevModePtr, 52 + m_devModeOffset, value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_SCALE))
				{
					throw new InvalidOperationException("DM_SCALE flag not set");
				}
				return Marshal.ReadInt16(m_pDevModePtr, 52 + m_devModeOffset);
			}
		}//end iScale

		public Int16 iCopies
		{
			set
			{
				iFields |= DevModeFields.DM_COPIES;
				Marshal.WriteInt16(m_pDevModePtr, 54 + m_devModeOffset, value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_COPIES))
				{
					// With DM_COPIES clear, one copy is assumed instead of throwing.
					return 1;
				}
				return Marshal.ReadInt16(m_pDevModePtr, 54 + m_devModeOffset);
			}

		}//end iCopies

		public DevModeDefaultSource iDefaultSource
		{
			set
			{
				iFields |= DevModeFields.DM_DEFAULTSOURCE;
				Marshal.WriteInt16(m_pDevModePtr, 56 + m_devModeOffset, (Int16)value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_DEFAULTSOURCE))
				{
					throw new InvalidOperationException("DM_DEFAULTSOURCE flag not set");
				}
				return (DevModeDefaultSource)Marshal.ReadInt16(m_pDevModePtr, 56 + m_devModeOffset);
			}

		}//end iDefaultSource

		public DevModePrintQuality iPrintQuality
		{
			set
			{
				iFields |= DevModeFields.DM_PRINTQUALITY;
				Marshal.WriteInt16(m_pDevModePtr, 58 + m_devModeOffset, (Int16)value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_PRINTQUALITY))
				{
					throw new InvalidOperationException("DM_PRINTQUALITY flag not set");
				}
				return (DevModePrintQuality)Marshal.ReadInt16(m_pDevModePtr, 58 + m_devModeOffset);
			}

		}//end iPrintQuality

		/// <summary>
		/// Writes the same 16-bit field at byte 90, under the same flag, as iPrintQuality. A
		/// positive value written here, such as 300, therefore reads back through iPrintQuality as
		/// an enum value outside its named negative members.
		/// </summary>
		public Int16 xResolution
		{
			set
			{
				iFields |= DevModeFields.DM_PRINTQUALITY;
				Marshal.WriteInt16(m_pDevModePtr, 58 + m_devModeOffset, value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_PRINTQUALITY))
				{
					throw new InvalidOperationException("DM_PRINTQUALITY flag not set");
				}
				return Marshal.ReadInt16(m_pDevModePtr, 58 + m_devModeOffset);
			}

		}//end xResolution

		public DevModeColor iColor
		{
			set
			{
				iFields |= DevModeFields.DM_COLOR;
				Marshal.WriteInt16(m_pDevModePtr, 60 + m_devModeOffset, (Int16)value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_COLOR))
				{
					throw new InvalidOperationException("DM_COLOR flag not set");
				}
				return (DevModeColor)Marshal.ReadInt16(m_pDevModePtr, 60 + m_devModeOffset);
			}
		}//end iColor

		public Int16 iDuplex
		{
			set
			{
				iFields |= DevModeFields.DM_DUPLEX;
				Marshal.WriteInt16(m_pDevModePtr, 62 + m_devModeOffset, value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_DUPLEX))
				{
					throw new InvalidOperationException("DM_DUPLEX flag not set");
				}
				return Marshal.ReadInt16(m_pDevModePtr, 62 + m_devModeOffset);
			}
		}//enid iDuplex 

		/// <summary>
		/// Sits at byte 96, right after the duplex field.
		/// </summary>
		public Int16 iYRes
		{
			set
			{
				iFields |= DevModeFields.DM_YRESOLUTION;
				Marshal.WriteInt16(m_pDevModePtr, 64 + m_devModeOffset, value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_YRESOLUTION))
				{
					throw new InvalidOperationException("DM_YRESOLUTION flag not set");
				}
				return Marshal.ReadInt16(m_pDevModePtr, 64 + m_devModeOffset);
			}
		}//end iYRes

		public DevModeTrueTypeOption iTTOption
		{
			set
			{
				iFields |= DevModeFields.DM_TTOPTION;
				Marshal.WriteInt16(m_pDevModePtr, 66 + m_devModeOffset, (Int16)value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_TTOPTION))
				{
					throw new InvalidOperationException("DM_TTOPTION flag not set");
				}
				return (DevModeTrueTypeOption)Marshal.ReadInt16(m_pDevModePtr, 66 + m_devModeOffset);
			}
		}//end iTTOption

		public Boolean iCollate
		{
			set
			{
				iFields |= DevModeFields.DM_COLLATE;
				// Stored as the 16-bit value 1 or 0; any nonzero value reads back as true.
				Marshal.WriteInt16(m_pDevModePtr, 68 + m_devModeOffset, (Int16)(value ? 1 : 0));
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_COLLATE))
				{
					// A clear DM_COLLATE bit reads as false instead of throwing.
					return false;
				}
				return Marshal.ReadInt16(m_pDevModePtr, 68 + m_devModeOffset) != 0;
			}
		}//end iCollate


		/// <summary>
		/// The form-name field starts at byte 102 (70 plus the offset) and is 64 bytes long, ending
		/// where iLogPixels begins at byte 166.
		/// </summary>
		public string lpszFormName
		{
			set
			{
				iFields |= DevModeFields.DM_FORMNAME;
				var formNameptr = Marshal.StringToHGlobalUni(value);
				// Copies at most 64 bytes, as for the device name, so a name longer than 32
				// characters is cut. A null name writes nothing but still sets DM_FORMNAME.
				MemCopy(formNameptr, m_pDevModePtr + 70 + m_devModeOffset, Math.Min(((value?.Length ?? 0) + 1) * 2, 32 + m_devModeOffset));
				Marshal.FreeHGlobal(formNameptr);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_FORMNAME))
				{
					throw new InvalidOperationException("DM_FORMNAME flag not set");
				}
				// Reads 64 UTF-16 characters from the start of the field and keeps everything
				// before the first NUL, so the padding after the terminator is dropped.
				string ret = Marshal.PtrToStringUni(m_pDevModePtr + 70 + m_devModeOffset, 32 + m_devModeOffset);
				int len = ret.IndexOf("\0");
				if (len != -1)
				{
					ret = ret.Substring(0, len);
				}
				return ret;
			}
		}//end lpszFormName

		

		// Look up a form of the printer by name.
		// form - the form name
		// outForm - clone of form information with length and width in micro meters
		// return value - form index (offset by 256 for printer forms, by 1 otherwise), or 256 if not found
		internal int FindForm(string formname, out FORM_INFO_1 outForm)
		{
			IntPtr pFormInfo = IntPtr.Zero;
			outForm = new FORM_INFO_1();

			int needed = 0;
			int returned = 0;
			//find out how big buffer we need
			WinSpool.EnumForms(m_hPrinter, 1, pFormInfo, 0, ref needed, ref returned);
			// The first EnumForms call passed a zero-size buffer only to learn the byte count in
			// needed; the second call fills this buffer and sets returned to the record count.
			pFormInfo = Marshal.AllocHGlobal(needed);

			try
			{
				//call with all the parameters this time.
				if (!WinSpool.EnumForms(m_hPrinter, 1, pFormInfo, needed, ref needed, ref returned))
				{
					// error occurred
					Marshal.GetLastWin32Error();
				}

				for (int i = 0; i < returned; i++)
				{
					// Each record is copied into the same outForm object. On a match outForm holds
					// that record; with no match it holds the last record read, or stays freshly
					// constructed when returned is 0.
					Marshal.PtrToStructure(new IntPtr(pFormInfo.ToInt64() + (i * Marshal.SizeOf(typeof(FORM_INFO_1)))), outForm);

					if (formname == outForm.pName)
					{
						// Flags equal to 2 takes the 256-offset branch: a match at i = 2 returns
						// 258, while a form with any other flag value at i = 2 returns 3.
						if (outForm.Flags == 2)
						{
							//paper tray index, index of the printer paper trays is offset by 256
							return i + 256;
						}
						else
						{
							return i + 1;
						}
					}

				}

				// form not found
				return 256;

			}
			finally
			{
				// Runs on every return path, including the returns from inside the loop, so the
				// record buffer is freed after a match too.
				Marshal.FreeHGlobal(pFormInfo);
			}
		}//end FindForm


		/// <summary>
		/// dmLogPixels starts right after the form name, at byte 166.
		/// </summary>
		public Int16 iLogPixels
		{
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_LOGPIXELS))
				{
					throw new InvalidOperationException("DM_LOGPIXELS flag not set");
				}
				return Marshal.ReadInt16(m_pDevModePtr, 134 + m_devModeOffset);
			}
			set
			{
				iFields |= DevModeFields.DM_LOGPIXELS;
				Marshal.WriteInt16(m_pDevModePtr, 134 + m_devModeOffset, value);
			}
		}//end iLogPixels 

		/// <summary>
		/// The fields from here on are 32-bit; bits per pixel, pixel width and pixel height sit at
		/// bytes 168, 172 and 176.
		/// </summary>
		public Int32 iBitsPerPixel
		{
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_BITSPERPEL))
				{
					throw new InvalidOperationException("DM_BITSPERPEL flag not set");
				}
				return Marshal.ReadInt32(m_pDevModePtr, 136 + m_devModeOffset);
			}
			set
			{
				iFields |= DevModeFields.DM_BITSPERPEL;
				Marshal.WriteInt32(m_pDevModePtr, 136 + m_devModeOffset, value);
			}
		}//end iBitsPerPixel

		public Int32 lPelsWidth
		{
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_PELSWIDTH))
				{
					throw new InvalidOperationException("DM_PELSWIDTH flag not set");
				}
				return Marshal.ReadInt32(m_pDevModePtr, 140 + m_devModeOffset);
			}
			set
			{
				iFields |= DevModeFields.DM_PELSWIDTH;
				Marshal.WriteInt32(m_pDevModePtr, 140 + m_devModeOffset, value);
			}
		}//end lPelsWidth

		public Int32 lPelsHeight
		{
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_PELSHEIGHT))
				{
					throw new InvalidOperationException("DM_PELSHEIGHT flag not set");
				}
				return Marshal.ReadInt32(m_pDevModePtr, 144 + m_devModeOffset);
			}
			set
			{
				iFields |= DevModeFields.DM_PELSHEIGHT;
				Marshal.WriteInt32(m_pDevModePtr, 144 + m_devModeOffset, value);
			}
		}//end lPelsHeight

		/// <summary>
		/// Bytes 180 to 187 have no property here. ICM method, ICM intent, media type and dither
		/// type follow at bytes 188, 192, 196 and 200.
		/// </summary>
		public Int32 lICMMethod
		{
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_ICMMETHOD))
				{
					throw new InvalidOperationException("DM_ICMMETHOD flag not set");
				}
				return Marshal.ReadInt32(m_pDevModePtr, 156 + m_devModeOffset);
			}
			set
			{
				iFields |= DevModeFields.DM_ICMMETHOD;
				Marshal.WriteInt32(m_pDevModePtr, 156 + m_devModeOffset, value);
			}
		}//end lICMMethod

		public Int32 lICMIntent
		{
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_ICMINTENT))
				{
					throw new InvalidOperationException("DM_ICMINTENT flag not set");
				}
				return Marshal.ReadInt32(m_pDevModePtr, 160 + m_devModeOffset);
			}
			set
			{
				iFields |= DevModeFields.DM_ICMINTENT;
				Marshal.WriteInt32(m_pDevModePtr, 160 + m_devModeOffset, value);
			}
		}//end lICMIntent

		public DevModeMediaType lMediaType
		{
			set
			{
				iFields |= DevModeFields.DM_MEDIATYPE;
				Marshal.WriteInt32(m_pDevModePtr, 164 + m_devModeOffset, (Int32)value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_MEDIATYPE))
				{
					throw new InvalidOperationException("DM_MEDIATYPE flag not set");
				}
				return (DevModeMediaType)Marshal.ReadInt32(m_pDevModePtr, 164 + m_devModeOffset);
			}

		}//end lMediaType

		public DevModeDitherType lDitherType
		{
			set
			{
				iFields |= DevModeFields.DM_DITHERTYPE;
				Marshal.WriteInt32(m_pDevModePtr, 168 + m_devModeOffset, (Int32)value);
			}
			get
			{
				if (!iFields.HasFlag(DevModeFields.DM_DITHERTYPE))
				{
					throw new InvalidOperationException("DM_DITHERTYPE flag not set");
				}
				return (DevModeDitherType)Marshal.ReadInt32(m_pDevModePtr, 168 + m_devModeOffset);
			}
		}//end lDitherType


		#region Dispose/cloning/equality methods
		/// <summary>
		/// Zeroes each member after releasing it, so a second call does nothing.
		/// </summary>
		public void Dispose()
		{
			if (m_pDevModePtr != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(m_pDevModePtr);
				m_pDevModePtr = IntPtr.Zero;
			}
			if (m_hPrinter != IntPtr.Zero)
			{
				WinSpool.ClosePrinter(m_hPrinter);
				m_hPrinter = IntPtr.Zero;
			}
		}//end Dispose

		/// <summary>
		/// Two wrappers are equal only when their printer names match and their buffers agree byte
		/// for byte from offset 0 up to, but not including, byte 188. The ICM, media and dither
		/// fields and any driver-private bytes are not compared, and a zero buffer on either side
		/// gives false.
		/// </summary>
		unsafe public bool Equals(DevmodeWrapper other)
		{
			byte* z1, z2;
			if (other.m_sFullPrinterName != m_sFullPrinterName)
			{
				return false;
			}
			z1 = (byte*)other.m_pDevModePtr;
			z2 = (byte*)m_pDevModePtr;
			if (z1 == null || z2 == null)
			{
				return false;
			}
			int i = 0;
			// Compares the bytes from the start of the device name up to 156 + m_devModeOffset.
			// Inside the device-name bytes, once both buffers have a zero at the same position, and
			// inside the form-name bytes, once both have a zero UTF-16 character at the same
			// place, the rest of that name area is skipped. This way, leftover bytes after the
			// terminator do not count as a difference.
			while (i < 156 + m_devModeOffset)
			{
				if (i < 32 + m_devModeOffset)
				{
					if (z1[i] == 0 && z2[i] == 0)
					{
						// After the jump, the same pass still compares the byte at the new
						// position, so the first byte after the name is checked too.
						i = 32 + m_devModeOffset;
					}
				}
				else if (i >= 70 + m_devModeOffset && i < 134 + m_devModeOffset)
				{
					// The even-offset test keeps the check on UTF-16 character boundaries. A zero
					// high byte of one character followed by a zero low byte of the next is
					// therefore not taken for a terminator.
					if (z1[i] == 0 && z2[i] == 0 && (i - 70 - m_devModeOffset) % 2 == 0 && z1[i + 1] == 0 && z2[i + 1] == 0)
						i = 134 + m_devModeOffset;
				}
				if (z1[i] != z2[i])
				{
					return false;
				}
				i++;
			}
			return true;
		}


		/// <summary>
		/// Returns null when the printer cannot be opened again. The new buffer is sized by a fresh
		/// DocumentPropertiesW call, and that many bytes are copied from this buffer. The two
		/// instances share no handle and no memory, so each must be disposed on its own.
		/// </summary>
		public DevmodeWrapper Clone()
		{
			DevmodeWrapper clone = new DevmodeWrapper();
			if (!WinSpool.OpenPrinter(lpzDeviceName, out clone.m_hPrinter, IntPtr.Zero))
			{
				return null;
			}

			Int32 size = WinSpool.DocumentPropertiesW(IntPtr.Zero, clone.m_hPrinter, lpzDeviceName, IntPtr.Zero, IntPtr.Zero, default(WinSpool.DocumentPropertiesMode));
			clone.m_pDevModePtr = Marshal.AllocHGlobal(size);
			clone.m_sFullPrinterName = m_sFullPrinterName;
			clone.m_devModeOffset = this.m_devModeOffset;
			MemCopy(m_pDevModePtr, clone.m_pDevModePtr, size);

			return clone;

		}

		/// <summary>
		/// Copies byte by byte from psrc to pdst. It returns without copying when either pointer is
		/// zero, and a size of zero or less copies nothing.
		/// </summary>
		unsafe void MemCopy(IntPtr psrc, IntPtr pdst, int size)
		{
            if (psrc == IntPtr.Zero || pdst == IntPtr.Zero || size == 0)
            {
                return;
            }

            byte* src = (byte*)psrc;
			byte* dst = (byte*)pdst;
			while (size-- > 0)
			{
				*dst++ = *src++;
			}
		}
		#endregion

		/// <summary>
		/// Computed on the first read and cached; a value that is set replaces the cache and is
		/// returned from then on.
		/// </summary>
		public MarginsF Margins
		{
			get
			{
				if (m_oMargins == null)
				{
					// A new PrinterSettings for this printer supplies the driver's printable area.
					// When DM_FORMNAME is set, the paper whose PaperName equals the form name is
					// made the default first, so the area belongs to that form. The margins take
					// PrintableArea.Left for their first two values and PrintableArea.Top for the
					// last two.
					PrinterSettings printerSettings = new PrinterSettings();
					printerSettings.PrinterName = lpzDeviceName;
					try
					{
						if ((iFields & DevModeFields.DM_FORMNAME) != 0)
						{
							var paperSize = (from PaperSize ps in printerSettings.PaperSizes where ps.PaperName == lpszFormName select ps).FirstOrDefault();
							if (paperSize != null)
							{
								printerSettings.DefaultPageSettings.PaperSize = paperSize;
							}
						}
					}
					catch (Exception ex)
					{
						// Errors are reported, not thrown; the finally block still builds margins
						// from whichever paper is current.
						PDFUtil.Report.Err(ex);
					}
					finally
					{
						// some drivers are not returning Margin at all.
						m_oMargins = new MarginsF(printerSettings.DefaultPageSettings.PrintableArea.Left,
							printerSettings.DefaultPageSettings.PrintableArea.Left, printerSettings.DefaultPageSettings.PrintableArea.Top, printerSettings.DefaultPageSettings.PrintableArea.Top);
					}
				}
				return m_oMargins;
			}
			set
			{
				m_oMargins = value;
			}
		}

		#region PaperSize/SetWidthAndHeightFromPaperSize/FindPaperSize
		// When setting the printer devmode instructing it to use a specific paper size,
		// one must specify also the height and the width.
		// This method automatically sets these two values by analizing the devmode paper size field.
		public void SetWidthAndHeightFromPaperSize()
		{
			// Without DM_PAPERSIZE, the current paper is not one of the table's codes, so width
			// and length are left as they are.
			if ((iFields & DevModeFields.DM_PAPERSIZE) == 0)
			{
				// this method is not for custom papers.
				return;
			}

			// The loop does not stop at a match: each entry whose code equals iPaperSize writes
			// both values, which turns on DM_PAPERWIDTH and DM_PAPERLENGTH. For A4, the ints 21000
			// and 29700 become 2100 and 2970; for Executive, the double 1841.5 becomes 1841. When
			// no entry matches, nothing is written.
			foreach (object[] dims in m_oPaperSizesMap)
			{
				if (iPaperSize == (DevModePaperSize)dims[0])
				{
					if (dims[1].GetType() == typeof(double))
					{
						iPaperWidth = (Int16)(double)dims[1];  //losing precision here
					}
					else
					{
						iPaperWidth = (Int16)((int)dims[1] / 10);
					}
					if (dims[2].GetType() == typeof(double))
					{
						iPaperLength = (Int16)(double)dims[2];  //losing precision here
					}
					else
					{
						iPaperLength = (Int16)((int)dims[2] / 10);
					}
				}
			}
		}

		/// <summary>
		/// Looks up the given code, not this devmode's own paper size, yet still returns false with
		/// zero outputs when this devmode lacks DM_PAPERSIZE. The first matching entry fills the
		/// outputs in tenths of a millimetre: A4 gives 2100 by 2970.
		/// </summary>
		public bool FindFormSize(Int16 pPaperSize, out int pWidth, out int pHeight)
		{
			pWidth = 0;
			pHeight = 0;
			if ((iFields & DevModeFields.DM_PAPERSIZE) == 0)
			{
				//this method is not for custom papers.
				return false;
			}
			foreach (object[] dims in m_oPaperSizesMap)
			{
				if ((DevModePaperSize)pPaperSize == (DevModePaperSize)dims[0])
				{
					if (dims[1].GetType() == typeof(double))
					{
						pWidth = (Int16)(double)dims[1];  //losing precision here
					}
					else
					{
						pWidth = (Int16)((int)dims[1] / 10);
					}
					if (dims[2].GetType() == typeof(double))
					{
						pHeight = (Int16)(double)dims[2];  //losing precision here
					}
					else
					{
						pHeight = (Int16)((int)dims[2] / 10);
					}
					return true;
				}
			}
			return false;
		}

		//given page width & height, figure out the appropriate printer paper size
		public static DevModePaperSize FindPaperSize(int width, int height, out bool landscape)
		{
			// The first pass looks for an entry with the same width and height and reports
			// portrait; only when none matches does the second pass try the swapped pair and
			// report landscape. For example, 2794 by 4318 matches Tabloid in the first pass, and
			// 4318 by 2794 matches Ledger in the first pass rather than a turned Tabloid. 2970 by
			// 2100 has no direct match, so it returns A4 with landscape true.
			for (int i = 0; i < m_oPaperSizesMap.Count; i++)
            {
                Int16 w, h;
                if (m_oPaperSizesMap[i][1].GetType() == typeof(int))
                {
                    w = (Int16)((int)m_oPaperSizesMap[i][1] / 10);
                }
                else
                {
                    w = (Int16)(double)m_oPaperSizesMap[i][1];
                }
                if (m_oPaperSizesMap[i][2].GetType() == typeof(int))
                {
                    h = (Int16)((int)m_oPaperSizesMap[i][2] / 10);
                }
                else
                {
                    h = (Int16)(double)m_oPaperSizesMap[i][2];
                }
                if (w == width && h == height)
				{
					landscape = false;
					return (DevModePaperSize)(m_oPaperSizesMap[i][0]);
				}
			}
			for (int i = 0; i < m_oPaperSizesMap.Count; i++)
			{
                Int16 w, h;
                if (m_oPaperSizesMap[i][1].GetType() == typeof(int))
                {
                    w = (Int16)((int)m_oPaperSizesMap[i][1] / 10);
                }
                else
                {
                    w = (Int16)(double)m_oPaperSizesMap[i][1];
                }
                if (m_oPaperSizesMap[i][2].GetType() == typeof(int))
                {
                    h = (Int16)((int)m_oPaperSizesMap[i][2] / 10);
                }
                else
                {
                    h = (Int16)(double)m_oPaperSizesMap[i][2];
                }
                if (h == width && w == height)
				{
					landscape = true;
					return (DevModePaperSize)(m_oPaperSizesMap[i][0]);
				}
			}
			// No match in either orientation gives USER, with landscape false.
			landscape = false;
			return DevModePaperSize.USER;
		}

		#endregion

		#region Printer capabilities
		// Log the printer name and print security restrictions to the report window
		internal static void PrintGetDeviceCaps(string printerName, DradeZa.Document pDocument)
		{
			StringBuilder sb = new StringBuilder("\n--- Print --- \n");

			sb.Append(printerName);

			// The low-resolution note is added only when the document allows printing but not
			// high-quality printing.
			if (pDocument.DocSecurityFlags.CanPrint && !pDocument.DocSecurityFlags.CanPrintHigh)
			{
				sb.Append("\n    PDF security low resolution print");
			}

			sb.Append("\n----------\n");

			PDFUtil.Report.Msg(sb.ToString());
		}

		/// <summary>
		/// Returns null when the printer cannot be opened or the second GetPrinter call fails;
		/// otherwise it returns the marshalled level-2 record. The first GetPrinter call only fills
		/// requiredSize. The handle and the buffer are released on every path.
		/// </summary>
		internal static PRINTER_INFO_2 GetPrinterInfo2(string pPrinterName)
		{
			IntPtr hPrinter = IntPtr.Zero;
			Int32 requiredSize = 0;

			try
			{
				// open printer
				if (!WinSpool.OpenPrinter(pPrinterName, out hPrinter, IntPtr.Zero))
				{
					return null;
				}

				// call once to get required buffer size
				WinSpool.GetPrinter(hPrinter, 2, IntPtr.Zero, 0, ref requiredSize);

				// allocate a suffiently large buffer and request the PRINTER_INFO2 structure
				IntPtr pBuffer = Marshal.AllocHGlobal(requiredSize);
				try
				{
					// call again with the buffer of required size
					if (!WinSpool.GetPrinter(hPrinter, 2, pBuffer, requiredSize, ref requiredSize))
					{
						return null;
					}

					// marshal into our managed PRINTER_INFO_2 structure
					PRINTER_INFO_2 printerInfo = new PRINTER_INFO_2();
					// The record is marshalled here because the inner finally frees pBuffer as
					// soon as this block returns.
					Marshal.PtrToStructure(pBuffer, printerInfo);
					return printerInfo;
				}
				finally
				{
					Marshal.FreeHGlobal(pBuffer);
				}
			}
			finally
			{
				WinSpool.ClosePrinter(hPrinter);
			}
		}

		#endregion
		#region DevMode Enums
		/// <summary>
		/// Bit values of the dmFields mask. Each flagged property above sets its bit before writing
		/// its field and, except for paper size, copies and collate, throws on reading while the
		/// bit is clear.
		/// </summary>
		[Flags]
		public enum DevModeFields
		{
			DM_NONE = 0,
			DM_ORIENTATION = 0x1,
			DM_PAPERSIZE = 0x2,
			DM_PAPERLENGTH = 0x4,
			DM_PAPERWIDTH = 0x8,
			DM_SCALE = 0x10,
			DM_POSITION = 0x20,
			DM_NUP = 0x40,
			DM_DISPLAYORIENTATION = 0x80,
			DM_COPIES = 0x100,
			DM_DEFAULTSOURCE = 0x200,
			DM_PRINTQUALITY = 0x400,
			DM_COLOR = 0x800,
			DM_DUPLEX = 0x1000,
			DM_YRESOLUTION = 0x2000,
			DM_TTOPTION = 0x4000,
			DM_COLLATE = 0x8000,
			DM_FORMNAME = 0x10000,
			DM_LOGPIXELS = 0x20000,
			DM_BITSPERPEL = 0x40000,
			DM_PELSWIDTH = 0x80000,
			DM_PELSHEIGHT = 0x100000,
			DM_DISPLAYFLAGS = 0x200000,
			DM_DISPLAYFREQUENCY = 0x400000,
			DM_ICMMETHOD = 0x800000,
			DM_ICMINTENT = 0x1000000,
			DM_MEDIATYPE = 0x2000000,
			DM_DITHERTYPE = 0x4000000,
			DM_PANNINGWIDTH = 0x8000000,
			DM_PANNINGHEIGHT = 0x10000000,
			DM_DISPLAYFIXEDOUTPUT = 0x20000000
		} // end DevModeFields

		public enum DevModeOrientation : short
		{
			DMORIENT_PORTRAIT = 1,
			DMORIENT_LANDSCAPE = 2
		} // end DevModeOrientation


		/// <summary>
		/// Values of dmPaperSize. FIRST shares its value with LETTER, and LAST with the final
		/// rotated size. USER lies outside the numbered range and is what iPaperSize and
		/// FindPaperSize return when no standard code applies.
		/// </summary>
		public enum DevModePaperSize : short
		{
			CUSTOM = 0,
			FIRST = 1,
			LETTER = 1,
			LETTERSMALL = 2,
			TABLOID = 3,
			LEDGER = 4,
			LEGAL = 5,
			STATEMENT = 6,
			EXECUTIVE = 7,
			A3 = 8,
			A4 = 9,
			A4SMALL = 10,
			A5 = 11,
			B4 = 12,
			B5 = 13,
			FOLIO = 14,
			QUARTO = 15,
			N10X14 = 16,
			N11X17 = 17,
			NOTE = 18,
			ENV_9 = 19,
			ENV_10 = 20,
			ENV_11 = 21,
			ENV_12 = 22,
			ENV_14 = 23,
			CSHEET = 24,
			DSHEET = 25,
			ESHEET = 26,
			ENV_DL = 27,
			ENV_C5 = 28,
			ENV_C3 = 29,
			ENV_C4 = 30,
			ENV_C6 = 31,
			ENV_C65 = 32,
			ENV_B4 = 33,
			ENV_B5 = 34,
			ENV_B6 = 35,
			ENV_ITALY = 36,
			ENV_MONARCH = 37,
			ENV_PERSONAL = 38,
			FANFOLD_US = 39,
			FANFOLD_STD_GERMAN = 40,
			FANFOLD_LGL_GERMAN = 41,
			ISO_B4 = 42,
			JAPANESE_POSTCARD = 43,
			N9X11 = 44,
			N10X11 = 45,
			N15X11 = 46,
			ENV_INVITE = 47,
			RESERVED_48 = 48,
			RESERVED_49 = 49,
			LETTER_EXTRA = 50,
			LEGAL_EXTRA = 51,
			TABLOID_EXTRA = 52,
			A4_EXTRA = 53,
			LETTER_TRANSVERSE = 54,
			A4_TRANSVERSE = 55,
			LETTER_EXTRA_TRANSVERSE = 56,
			A_PLUS = 57,
			B_PLUS = 58,
			LETTER_PLUS = 59,
			A4_PLUS = 60,
			A5_TRANSVERSE = 61,
			B5_TRANSVERSE = 62,
			A3_EXTRA = 63,
			A5_EXTRA = 64,
			B5_EXTRA = 65,
			A2 = 66,
			A3_TRANSVERSE = 67,
			A3_EXTRA_TRANSVERSE = 68,
			DBL_JAPANESE_POSTCARD = 69,
			A6 = 70,
			JENV_KAKU2 = 71,
			JENV_KAKU3 = 72,
			JENV_CHOU3 = 73,
			JENV_CHOU4 = 74,
			LETTER_ROTATED = 75,
			A3_ROTATED = 76,
			A4_ROTATED = 77,
			A5_ROTATED = 78,
			B4_JIS_ROTATED = 79,
			B5_JIS_ROTATED = 80,
			JAPANESE_POSTCARD_ROTATED = 81,
			DBL_JAPANESE_POSTCARD_ROTATED = 82,
			A6_ROTATED = 83,
			JENV_KAKU2_ROTATED = 84,
			JENV_KAKU3_ROTATED = 85,
			JENV_CHOU3_ROTATED = 86,
			JENV_CHOU4_ROTATED = 87,
			B6_JIS = 88,
			B6_JIS_ROTATED = 89,
			N12X11 = 90,
			JENV_YOU4 = 91,
			JENV_YOU4_ROTATED = 92,
			P16K = 93,
			P32K = 94,
			P32KBIG = 95,
			PENV_1 = 96,
			PENV_2 = 97,
			PENV_3 = 98,
			PENV_4 = 99,
			PENV_5 = 100,
			PENV_6 = 101,
			PENV_7 = 102,
			PENV_8 = 103,
			PENV_9 = 104,
			PENV_10 = 105,
			P16K_ROTATED = 106,
			P32K_ROTATED = 107,
			P32KBIG_ROTATED = 108,
			PENV_1_ROTATED = 109,
			PENV_2_ROTATED = 110,
			PENV_3_ROTATED = 111,
			PENV_4_ROTATED = 112,
			PENV_5_ROTATED = 113,
			PENV_6_ROTATED = 114,
			PENV_7_ROTATED = 115,
			PENV_8_ROTATED = 116,
			PENV_9_ROTATED = 117,
			PENV_10_ROTATED = 118,
			LAST = 118,

			USER = 256
		} // end DevModePaperSize

		/// <summary>
		/// Values of dmDefaultSource. Several names share a value, so converting a stored value to
		/// text yields only one of them.
		/// </summary>
		public enum DevModeDefaultSource : short
		{
			DMBIN_FIRST = 1,
			DMBIN_UPPER = 1,
			DMBIN_ONLYONE = 1,
			DMBIN_LOWER = 2,
			DMBIN_MIDDLE = 3,
			DMBIN_MANUAL = 4,
			DMBIN_ENVELOPE = 5,
			DMBIN_ENVMANUAL = 6,
			DMBIN_AUTO = 7,
			DMBIN_TRACTOR = 8,
			DMBIN_SMALLFMT = 9,
			DMBIN_LARGEFMT = 10,
			DMBIN_LARGECAPACITY = 11,
			DMBIN_CASSETTE = 14,
			DMBIN_FORMSOURCE = 15,
			DMBIN_LAST = 15,
			DMBIN_USER = 256
		} // end DevModeDefaultSource

		/// <summary>
		/// Negative quality levels. Positive numbers in the same field are resolutions, which
		/// xResolution writes.
		/// </summary>
		public enum DevModePrintQuality : short
		{
			DMRES_DRAFT = -1,
			DMRES_LOW = -2,
			DMRES_MEDIUM = -3,
			DMRES_HIGH = -4
		} // end DevModePrintQuality


		public enum DevModeColor : short
		{
			MONOCHROME = 1,
			COLOR = 2
		} // end DevModeColor

		public enum DevModeTrueTypeOption : short
		{
			NONE = 0,
			DMTT_BITMAP = 1,
			DMTT_DOWNLOAD = 2,
			DMTT_SUBDEV = 3,
			DMTT_DOWNLOAD_OUTLINE = 4
		} // end DevModeTrueTypeOption

		/// <summary>
		/// Left as 32-bit values, unlike the short-based enums above, to match the 32-bit fields
		/// that lMediaType and lDitherType read and write.
		/// </summary>
		public enum DevModeMediaType
		{
			DMMEDIA_STANDARD = 1,
			DMMEDIA_GLOSSY = 2,
			DMMEDIA_TRANSPARENCY = 3
		}

		public enum DevModeDitherType
		{
			NONE = 1,
			COARSE = 2,
			FINE = 3,
			LINEART = 4,
			ERRORDIFFUSION = 5,
			RESERVED6 = 6,
			RESERVED7 = 7,
			RESERVED8 = 8,
			RESERVED9 = 9,
			GRAYSCALE = 10,
			USER = 256
		}
		#endregion

	} // end DevmodeWrapper
}
