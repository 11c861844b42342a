using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Utilities.Interop;

namespace DradeZa.PDFPrinting
{
    /// <summary>
    /// Holds an open printer handle together with an unmanaged buffer of the printer's settings
    /// structure, and reads or writes fields at fixed byte offsets. Instances must be disposed to
    /// release both the buffer and the handle.
    /// </summary>
    internal class DevmodeWrapper : IDisposable
    {
        #region paper sizes

        /// <summary>
        /// Each row holds a paper size constant, a width and a height. Some rows are written as int
        /// literals and others as double, and every reader checks each cell's boxed type before
        /// unboxing, so new rows may use either form.
        /// </summary>
        private static List<object[]> paperSizes = new List<object[]>
        {
            new object[] { DevModePaperSize.FIRST, 2159d, 2794d },
            new object[] { DevModePaperSize.LETTERSMALL, 2159d, 2794d },
            new object[] { DevModePaperSize.TABLOID, 2794d, 4318d },
            new object[] { DevModePaperSize.LEDGER, 4318d, 2794d },
            new object[] { DevModePaperSize.LEGAL, 2159d, 3556d },
            new object[] { DevModePaperSize.STATEMENT, 1397d, 2159d },
            new object[] { DevModePaperSize.EXECUTIVE, 1841.5, 2667d },
            new object[] { DevModePaperSize.A3, 29700, 42000 },
            new object[] { DevModePaperSize.A4, 21000, 29700 },
            new object[] { DevModePaperSize.A4SMALL, 21000, 29700 },
            new object[] { DevModePaperSize.A5, 14800, 21000 },
            new object[] { DevModePaperSize.B4, 25000, 35400 },
            new object[] { DevModePaperSize.B5, 18200, 25700 },
            new object[] { DevModePaperSize.FOLIO, 2159d, 3302.0000000000005 },
            new object[] { DevModePaperSize.QUARTO, 21500, 27500 },
            new object[] { DevModePaperSize.N10X14, 2540d, 3556d },
            new object[] { DevModePaperSize.N11X17, 2794d, 4318d },
            new object[] { DevModePaperSize.NOTE, 2159d, 2794d },
            new object[] { DevModePaperSize.ENV_9, 984.25, 2254.25 },
            new object[] { DevModePaperSize.ENV_10, 1047.75, 2413d },
            new object[] { DevModePaperSize.ENV_11, 1143d, 2635.25 },
            new object[] { DevModePaperSize.ENV_14, 1270d, 2921d },
            new object[] { DevModePaperSize.CSHEET, 4318d, 5588d },
            new object[] { DevModePaperSize.DSHEET, 5588d, 8636d },
            new object[] { DevModePaperSize.ENV_DL, 11000, 22000 },
            new object[] { DevModePaperSize.ENV_C5, 16200, 22900 },
            new object[] { DevModePaperSize.ENV_C3, 32400, 45800 },
            new object[] { DevModePaperSize.ENV_C4, 22900, 32400 },
            new object[] { DevModePaperSize.ENV_C6, 11400, 16200 },
            new object[] { DevModePaperSize.ENV_C65, 11400, 22900 },
            new object[] { DevModePaperSize.ENV_B4, 25000, 35300 },
            new object[] { DevModePaperSize.ENV_B5, 17600, 25000 },
            new object[] { DevModePaperSize.ENV_B6, 17600, 12500 },
            new object[] { DevModePaperSize.ENV_ITALY, 11000, 23000 },
            new object[] { DevModePaperSize.ENV_MONARCH, 982.98, 1905d },
            new object[] { DevModePaperSize.ENV_PERSONAL, 625d, 650d },
            new object[] { DevModePaperSize.FANFOLD_US, 3778.25, 2794d },
            new object[] { DevModePaperSize.FANFOLD_STD_GERMAN, 2159d, 3048d },
            new object[] { DevModePaperSize.FANFOLD_LGL_GERMAN, 2159d, 3302.0000000000005 },
            new object[] { DevModePaperSize.ISO_B4, 25000, 35300 },
            new object[] { DevModePaperSize.JAPANESE_POSTCARD, 10000, 14800 },
            new object[] { DevModePaperSize.N9X11, 2286d, 2794d },
            new object[] { DevModePaperSize.N10X11, 2540d, 2794d },
            new object[] { DevModePaperSize.N15X11, 3810d, 2794d },
            new object[] { DevModePaperSize.ENV_INVITE, 22000, 22000 },
            new object[] { DevModePaperSize.TABLOID_EXTRA, 2969.2599999999998, 4572d },
            new object[] { DevModePaperSize.A4_EXTRA, 2354.58, 3223.2599999999998 },
            new object[] { DevModePaperSize.A4_TRANSVERSE, 21000, 29700 },
            new object[] { DevModePaperSize.A_PLUS, 22700, 35600 },
            new object[] { DevModePaperSize.B_PLUS, 30500, 48700 },
            new object[] { DevModePaperSize.LETTER_PLUS, 850d, 1269d },
            new object[] { DevModePaperSize.A4_PLUS, 21000, 33000 },
            new object[] { DevModePaperSize.A5_TRANSVERSE, 14800, 21000 },
            new object[] { DevModePaperSize.B5_TRANSVERSE, 18200, 25700 },
            new object[] { DevModePaperSize.A3_EXTRA, 32200, 44500 },
            new object[] { DevModePaperSize.A5_EXTRA, 17400, 23500 },
            new object[] { DevModePaperSize.B5_EXTRA, 20100, 27600 },
            new object[] { DevModePaperSize.A2, 42000, 59400 },
            new object[] { DevModePaperSize.A3_TRANSVERSE, 29700, 42000 },
            new object[] { DevModePaperSize.A3_EXTRA_TRANSVERSE, 32200, 44500 },
            new object[] { DevModePaperSize.DBL_JAPANESE_POSTCARD, 20000, 14800 },
            new object[] { DevModePaperSize.A6, 10500, 14800 }
        };

        #endregion

        #region Internal Structure

        /// <summary>
        /// Internal representation of devmode structure required to print from this plugin.
        /// </summary>
        internal IntPtr PDEVMODE;
        /// <summary>
        /// The printer handle is owned by this instance and is released in Dispose.
        /// </summary>
        internal IntPtr HandlePrinter;
        internal string PrinterName;
        /// <summary>
        /// The cached margins are filled lazily by the Margins property.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1001", Justification = "Dispose is handled with the IDisposable interface.")]
        private MarginsF margins;

        #endregion

        /// <summary>
        /// Used only by Clone, which opens its own printer handle and allocates its own buffer.
        /// </summary>
        private DevmodeWrapper()
        {
        }

        /// <summary>
        /// Creates the wrapper class
        /// </summary>
        /// <param name="PrinterName">name of valid printer to use for this instance</param>
        /// <exception cref="System.ArgumentException">If the printer was not found in the machines list of available printers.</exception>
        public DevmodeWrapper(string PrinterName)
        {
            // The printer handle opened here is owned by this instance and is closed only in
            // Dispose. An unknown printer name fails before any memory is allocated.
            if (!WinSpool.OpenPrinter(PrinterName, out HandlePrinter, IntPtr.Zero))
            {
                throw new ArgumentException(string.Concat(PrinterName, " ", Resources.ErrMsgCouldNotOpenPrinterMsg, Marshal.GetLastWin32Error()));
            }

            // Calling with no output buffer and mode 0 returns the full size of the settings
            // structure including driver private data, which is larger than the public fields
            // alone.
            int size = WinSpool.DocumentProperties(IntPtr.Zero, HandlePrinter, PrinterName, IntPtr.Zero, IntPtr.Zero, 0);

            // The buffer is unmanaged and owned by this instance. It must be released through
            // Dispose, because there is no finalizer.
            PDEVMODE = Marshal.AllocHGlobal(size);

            this.PrinterName = PrinterName;

            // Get the default printer settings
            size = WinSpool.DocumentProperties(IntPtr.Zero, HandlePrinter, PrinterName, PDEVMODE, IntPtr.Zero, WinSpool.DocumentPropertiesMode.DM_OUT_BUFFER);
        }

        #region Get/Set

        /// <summary>
        /// Device name identifying your printer driver.
        /// </summary>
        public string lpzDeviceName
        {
            get { return PrinterName; }
            set
            {
                // The stored name also changes which printer name Clone and Margins pass to the
                // spooler and GDI.
                PrinterName = value;

                IntPtr ptr = Marshal.StringToHGlobalAnsi(value);

                // The device name field is a fixed 32-byte block at the start of the structure,
                // and at most 32 bytes, including the terminator, are copied into it.
                memcopy(ptr, new IntPtr(PDEVMODE.ToInt64()), Math.Min((value?.Length ?? 0) + 1, 32));

                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// Specification version (specify version of the driver supply).
        /// </summary>
        public short iSpecVersion
        {
            // The offsets used in this region follow the ANSI layout of the standard Win32 DEVMODE
            // structure, with a 32-byte device name followed by 16-bit fields.
            get { return Marshal.ReadInt16(PDEVMODE, 32); }

            set { Marshal.WriteInt16(PDEVMODE, 32, value); }
        }

        /// <summary>
        /// Driver version number.
        /// </summary>
        /// <value>short application driver version number; assigned by device manufacturer</value>
        public short iDriverVersion
        {
            get { return Marshal.ReadInt16(PDEVMODE, 34); }

            set { Marshal.WriteInt16(PDEVMODE, 34, value); }
        }

        /// <summary>
        /// Size of the structure including all private driver data. Always set to the size of the devmode structure.
        /// </summary>
        public short iSize
        {
            get { return Marshal.ReadInt16(PDEVMODE, 36); }

            set { Marshal.WriteInt16(PDEVMODE, 36, value); }
        }

        /// <summary>
        /// Number of bytes of private driver data following this structure.
        /// Ensure this is set to the number of bytes following this structure's length minus the driver version which is 4 bytes from the end of the structure
        /// and the size of the devmode structure.
        /// If this structure has been cleared, the driver data must be wiped as well.
        /// </summary>
        /// <value>short</value>
        /// <remarks>This is a good place to store custom information.</remarks>
        public short iDriverExtra
        {
            get { return Marshal.ReadInt16(PDEVMODE, 38); }

            set { Marshal.WriteInt16(PDEVMODE, 38, value); }
        }

        /// <summary>
        /// Specifies which fields have been set to true for this instance of the structure. This is a required field.
        /// </summary>
        public DevModeFields iFields
        {
            // The field flags tell the driver which members to honour. Each setter below turns on
            // its own flag before writing, so a value written here is not ignored.
            get { return (DevModeFields)Marshal.ReadInt32(PDEVMODE, 40); }

            set { Marshal.WriteInt32(PDEVMODE, 40, (int)value); }
        }

        /// <summary>
        /// Portrait or landscape orientation.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_ORIENTATION is not set.</exception>
        public DevModeOrientation iOrientation
        {
            get
            {
                // A value whose flag is clear is not meaningful, so most getters throw rather than
                // return whatever bytes are present.
                if ((iFields & DevModeFields.DM_ORIENTATION) == 0)
                {
                    throw new InvalidOperationException("DM_ORIENTATION flag not set");
                }

                return (DevModeOrientation)Marshal.ReadInt16(PDEVMODE, 44);
            }

            set
            {
                iFields |= DevModeFields.DM_ORIENTATION;
                Marshal.WriteInt16(PDEVMODE, 44, (short)value);
            }
        }

        /// <summary>
        /// Predefined size constant of the paper.
        /// </summary>
        /// <remarks>
        /// If you select a custom size, the DM_PAPERWIDTH and DM_PAPERLENGTH fields in the dmFields member must also be specified,
        /// and the dmPaperWidth and dmPaperLength members must indicate the custom page dimensions
        /// </remarks>
        public DevModePaperSize iPaperSize
        {
            get
            {
                if ((iFields & DevModeFields.DM_PAPERSIZE) == 0)
                {
                    // A clear paper size flag is reported as USER instead of throwing, so callers
                    // can read the paper size without a try block.
                    return DevModePaperSize.USER;
                }

                return (DevModePaperSize)Marshal.ReadInt16(PDEVMODE, 46);
            }

            set
            {
                iFields |= DevModeFields.DM_PAPERSIZE;
                Marshal.WriteInt16(PDEVMODE, 46, (short)value);
            }
        }

        /// <summary>
        /// Paper length, in tenths of a millimeter
        /// </summary>
        /// <remarks>
        /// If you specify a custom page size it must be within the limits reported for the printer in the PAPERSIZE table.
        /// Ensure you specify the paper size before the paper length, width, size, and offset, otherwise the paper size will reset the paper size to the paper size constant.
        /// If width and height need to be swapped the paperSize should be set first to an equivalent size to land in the right direction(portrait/landscape).
        /// </remarks>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_PAPERLENGTH is not set.</exception>
        public short iPaperLength
        {
            get
            {
                if ((iFields & DevModeFields.DM_PAPERLENGTH) == 0)
                {
                    throw new InvalidOperationException("DM_PAPERLENGTH flag not set");
                }

                return Marshal.ReadInt16(PDEVMODE, 48);
            }

            set
            {
                iFields |= DevModeFields.DM_PAPERLENGTH;

                // A zero length clears the flag that was set just above, because XOR removes a bit
                // that is known to be set. Zero therefore means "use the paper size constant's
                // length", while the raw field is still written as 0.
                if (value == 0)
                {
                    iFields ^= DevModeFields.DM_PAPERLENGTH;
                }

                Marshal.WriteInt16(PDEVMODE, 48, value);
            }
        }

        /// <summary>
        /// Paper width, in tenths of a millimeter
        /// </summary>
        /// <remarks>
        /// If you specify a custom page size it must be within the limits reported for the printer in the PAPERSIZE table.
        /// Ensure you specify the paper size before the paper length, width, size, and offset, otherwise the paper size will reset the paper size to the paper size constant.
        /// If width and height need to be swapped the paperSize should be set first to an equivalent size to land in the right direction(portrait/landscape).
        /// </remarks>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_PAPERWIDTH is not set.</exception>
        public short iPaperWidth
        {
            get
            {
                if ((iFields & DevModeFields.DM_PAPERWIDTH) == 0)
                {
                    throw new InvalidOperationException("DM_PAPERWIDTH flag not set");
                }

                return Marshal.ReadInt16(PDEVMODE, 50);
            }

            set
            {
                iFields |= DevModeFields.DM_PAPERWIDTH;

                // Zero clears the width flag in the same way as the length setter, falling back to
                // the width of the paper size constant.
                if (value == 0)
                {
                    iFields ^= DevModeFields.DM_PAPERWIDTH;
                }

                Marshal.WriteInt16(PDEVMODE, 50, value);
            }
        }

        /// <summary>
        /// Percent of actual page size that should be used to print the PDF.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_SCALE flag is not set.</exception>
        public short iScale
        {
            get
            {
                if ((iFields & DevModeFields.DM_SCALE) == 0)
                {
                    throw new InvalidOperationException("DM_SCALE flag not set");
                }

                return Marshal.ReadInt16(PDEVMODE, 52);
            }

            set
            {
                iFields |= DevModeFields.DM_SCALE;

                Marshal.WriteInt16(PDEVMODE, 52, value);
            }
        }

        /// <summary>
        /// If dynamic paper copies is not supported by the printer changing this value will not be honored.
        /// This value can be ignored safely as copies is not part of the devmode container of settings, it is handled independently.
        /// Changing this setting here has no meaningful effect.
        /// </summary>
        public short iCopies
        {
            get
            {
                if ((iFields & DevModeFields.DM_COPIES) == 0)
                {
                    // With the copies flag clear, a default of one copy is returned instead of
                    // throwing.
                    return 1;
                }

                return Marshal.ReadInt16(PDEVMODE, 54);
            }

            set
            {
                iFields |= DevModeFields.DM_COPIES;

                Marshal.WriteInt16(PDEVMODE, 54, value);
            }
        }

        /// <summary>
        /// Default bin from which to draw paper for printer.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_DEFAULTSOURCE flag is not set.</exception>
        public DevModeDefaultSource iDefaultSource
        {
            get
            {
                if ((iFields & DevModeFields.DM_DEFAULTSOURCE) == 0)
                {
                    throw new InvalidOperationException("DM_DEFAULTSOURCE flag not set");
                }

                return (DevModeDefaultSource)Marshal.ReadInt16(PDEVMODE, 56);
            }

            set
            {
                iFields |= DevModeFields.DM_DEFAULTSOURCE;
                Marshal.WriteInt16(PDEVMODE, 56, (short)value);
            }
        }

        /// <summary>
        /// Predefined constant that describes the printer resolution capability along the x-axis.
        /// </summary>
        /// <exception cref = "System.InvalidOperationException" > If the DevModeFields.DM_PRINTQUALITY flag is not set.</exception>
        public DevModePrintQuality iPrintQuality
        {
            get
            {
                if ((iFields & DevModeFields.DM_PRINTQUALITY) == 0)
                {
                    throw new InvalidOperationException("DM_PRINTQUALITY flag not set");
                }

                return (DevModePrintQuality)Marshal.ReadInt16(PDEVMODE, 58);
            }

            set
            {
                iFields |= DevModeFields.DM_PRINTQUALITY;

                Marshal.WriteInt16(PDEVMODE, 58, (short)value);
            }
        }

        /// <summary>
        /// Xresolution
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_PRINTQUALITY flag is not set.</exception>
        public short xResolution
        {
            get
            {
                if ((iFields & DevModeFields.DM_PRINTQUALITY) == 0)
                {
                    throw new InvalidOperationException("DM_PRINTQUALITY flag not set");
                }

                // This shares offset 58 with the print quality property. Writing a positive
                // resolution here replaces any quality constant stored there, and the reverse also
                // holds.
                return Marshal.ReadInt16(PDEVMODE, 58);
            }

            set
            {
                iFields |= DevModeFields.DM_PRINTQUALITY;

                Marshal.WriteInt16(PDEVMODE, 58, value);
            }
        }

        /// <summary>
        /// Color or monochrome.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_COLOR is not set.</exception>
        public DevModeColor iColor
        {
            get
            {
                if ((iFields & DevModeFields.DM_COLOR) == 0)
                {
                    throw new InvalidOperationException("DM_COLOR flag not set");
                }

                return (DevModeColor)Marshal.ReadInt16(PDEVMODE, 60);
            }

            set
            {
                iFields |= DevModeFields.DM_COLOR;

                Marshal.WriteInt16(PDEVMODE, 60, (short)value);
            }
        }

        /// <summary>
        /// Duplex options.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_DUPLEX is not set.</exception>
        public short iDuplex
        {
            get
            {
                if ((iFields & DevModeFields.DM_DUPLEX) == 0)
                {
                    throw new InvalidOperationException("DM_DUPLEX flag not set");
                }

                return Marshal.ReadInt16(PDEVMODE, 62);
            }

            set
            {
                iFields |= DevModeFields.DM_DUPLEX;

                Marshal.WriteInt16(PDEVMODE, 62, value);
            }
        }

        /// <summary>
        /// Y Resolution.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_YRESOLUTION is not set.</exception>
        public short iYRes
        {
            get
            {
                if ((iFields & DevModeFields.DM_YRESOLUTION) == 0)
                {
                    throw new InvalidOperationException("DM_YRESOLUTION flag not set");
                }

                return Marshal.ReadInt16(PDEVMODE, 64);
            }

            set
            {
                iFields |= DevModeFields.DM_YRESOLUTION;

                Marshal.WriteInt16(PDEVMODE, 64, value);
            }
        }

        /// <summary>
        /// TrueType option. Unable to find documentation on this setting.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_TTOPTION is not set.</exception>
        public DevModeTrueTypeOption iTTOption
        {
            get
            {
                if ((iFields & DevModeFields.DM_TTOPTION) == 0)
                {
                    throw new InvalidOperationException("DM_TTOPTION flag not set");
                }

                return (DevModeTrueTypeOption)Marshal.ReadInt16(PDEVMODE, 66);
            }

            set
            {
                iFields |= DevModeFields.DM_TTOPTION;

                Marshal.WriteInt16(PDEVMODE, 66, (short)value);
            }
        }

        /// <summary>
        /// Whether collation should be used when printing multiple copies.
        /// Obsolete, use the collate option from the driver which is available prior to printing.
        /// </summary>
        public bool iCollate
        {
            get
            {
                if ((iFields & DevModeFields.DM_COLLATE) == 0)
                {
                    // With the collate flag clear, collation is reported as off instead of
                    // throwing.
                    return false;
                }

                return Marshal.ReadInt16(PDEVMODE, 68) != 0;
            }

            set
            {
                iFields |= DevModeFields.DM_COLLATE;

                Marshal.WriteInt16(PDEVMODE, 68, value ? (short)1 : (short)0);
            }
        }

        /// <summary>
        /// Name of the form to use for printing.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_FORMNAME is not set.</exception>
        public string lpszFormName
        {
            get
            {
                if ((iFields & DevModeFields.DM_FORMNAME) == 0)
                {
                    throw new InvalidOperationException("DM_FORMNAME flag not set");
                }

                // The form name is a fixed 32-byte ANSI field at offset 70. It is not necessarily
                // terminated when the name fills all 32 bytes, so it is read at full width and
                // then cut at the first null.
                string name = Marshal.PtrToStringAnsi(new IntPtr(PDEVMODE.ToInt64() + 70), 32);
                int index = name.IndexOf("\0");

                if (index != -1)
                {
                    name = name.Substring(0, index);
                }

                return name;
            }

            set
            {
                iFields |= DevModeFields.DM_FORMNAME;

                IntPtr ptr = Marshal.StringToHGlobalAnsi(value);

                // At most 32 bytes are copied, including the terminator when the new name is
                // shorter than 32 characters.
                memcopy(ptr, new IntPtr(PDEVMODE.ToInt64() + 70), Math.Min(value.Length + 1, 32));

                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// Custom form index matching the Form name.
        /// </summary>
        /// <param name="name">name of form to look for</param>
        /// <param name="info">structure containing info about the form</param>
        /// <returns>index</returns>
        internal int GetFormIndex(string name, out FORM_INFO_1 info)
        {
            IntPtr buffer = IntPtr.Zero;
            info = new FORM_INFO_1();

            int cbNeeded = 0;
            int pcReturned = 0;
            // The first call passes an empty buffer only to learn the required byte count in
            // cbNeeded. Its return value is not used.
            WinSpool.EnumForms(HandlePrinter, 1, buffer, 0, ref cbNeeded, ref pcReturned);
            buffer = Marshal.AllocHGlobal(cbNeeded);

            try
            {
                if (!WinSpool.EnumForms(HandlePrinter, 1, buffer, cbNeeded, ref cbNeeded, ref pcReturned))
                {
                    int error = Marshal.GetLastWin32Error();
                }

                // Records are laid out back to back in the buffer, each the marshalled size of the
                // form record. The name string each record points to lives elsewhere in the same
                // buffer, which is why it is only read before the buffer is freed.
                for (int i = 0; i < pcReturned; i++)
                {
                    IntPtr pt = new IntPtr(buffer.ToInt64() + (i * Marshal.SizeOf(typeof(FORM_INFO_1))));
                    Marshal.PtrToStructure(pt, info);

                    if (name == info.pName)
                    {
                        // Matching forms yield the position plus 256 when the flags equal 2, and
                        // the position plus 1 otherwise. The returned number therefore depends on
                        // the form's enumeration order, not on a fixed identifier.
                        if (info.Flags == 2)
                        {
                            return i + 256;
                        }
                        else
                        {
                            return i + 1;
                        }
                    }
                }

                // 256 is returned when no form has the given name. The out parameter then holds
                // whatever the last record read contained, or an empty record if there were none.
                return 256;
            }
            finally
            {
                // The buffer is always freed. Strings already marshalled into the record are
                // managed copies and remain valid afterwards.
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Value representing the number of pixels per logical inch.
        /// Obsolete: This member is ignored by Windows 95/98/NT 4.0/Me and is replaced by the dmLogPixels member on Windows 2000/XP and later.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_LOGPIXELS is not set.</exception>
        public short iLogPixels
        {
            get
            {
                if ((iFields & DevModeFields.DM_LOGPIXELS) == 0)
                {
                    throw new InvalidOperationException("DM_LOGPIXELS flag not set");
                }

                // The fields from offset 102 onward are the later, display-oriented part of the
                // structure. The driver's reported size must extend this far for these reads to
                // stay inside the buffer.
                return Marshal.ReadInt16(PDEVMODE, 102);
            }

            set
            {
                iFields |= DevModeFields.DM_LOGPIXELS;

                Marshal.WriteInt16(PDEVMODE, 102, value);
            }
        }

        /// <summary>
        /// Bits per pixel.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_BITSPERPEL is not set.</exception>
        public int iBitsPerPixel
        {
            get
            {
                if ((iFields & DevModeFields.DM_BITSPERPEL) == 0)
                {
                    throw new InvalidOperationException("DM_BITSPERPEL flag not set");
                }

                // From this point the fields are 32-bit, matching the wider members of the
                // structure.
                return Marshal.ReadInt32(PDEVMODE, 104);
            }

            set
            {
                iFields |= DevModeFields.DM_BITSPERPEL;

                Marshal.WriteInt32(PDEVMODE, 104, value);
            }
        }

        /// <summary>
        /// Pixels in width.
        /// Obsolete:  Windows NT 4.0 and later ignores the dmPelsWidth member, but supports it for Microsoft Win32 driver compatibility.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_PELSWIDTH is not set.</exception>
        public int lPelsWidth
        {
            get
            {
                if ((iFields & DevModeFields.DM_PELSWIDTH) == 0)
                {
                    throw new InvalidOperationException("DM_PELSWIDTH flag not set");
                }

                return Marshal.ReadInt32(PDEVMODE, 108);
            }

            set
            {
                iFields |= DevModeFields.DM_PELSWIDTH;

                Marshal.WriteInt32(PDEVMODE, 108, value);
            }
        }

        /// <summary>
        /// Pixels in height.
        /// Obsolete: Windows NT 4.0 and later ignores the dmPelsHeight member, but supports it for Microsoft Win32 driver compatibility.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_PELSHEIGHT is not set.</exception>
        public int lPelsHeight
        {
            get
            {
                if ((iFields & DevModeFields.DM_PELSHEIGHT) == 0)
                {
                    throw new InvalidOperationException("DM_PELSHEIGHT flag not set");
                }

                return Marshal.ReadInt32(PDEVMODE, 112);
            }

            set
            {
                iFields |= DevModeFields.DM_PELSHEIGHT;

                Marshal.WriteInt32(PDEVMODE, 112, value);
            }
        }

        /// <summary>
        /// Specifies the device's ICM method.
        /// This member is ignored by Windows 95/98/NT 4.0/Me and is replaced by dmICMMethod on Windows 2000/XP and later.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_ICMMETHOD is not set.</exception>
        public int lICMMethod
        {
            get
            {
                if ((iFields & DevModeFields.DM_ICMMETHOD) == 0)
                {
                    throw new InvalidOperationException("DM_ICMMETHOD flag not set");
                }

                // Offsets 116 to 123 hold display fields that have no property here, so the ICM
                // fields start at 124.
                return Marshal.ReadInt32(PDEVMODE, 124);
            }

            set
            {
                iFields |= DevModeFields.DM_ICMMETHOD;

                Marshal.WriteInt32(PDEVMODE, 124, value);
            }
        }

        /// <summary>
        /// Specifies how ICM is handled.
        /// This member is ignored by Windows 95/98/NT 4.0/Me and is replaced by dmICMIntent on Windows 2000/XP and later.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_ICMINTENT is not set.</exception>
        public int lICMIntent
        {
            get
            {
                if ((iFields & DevModeFields.DM_ICMINTENT) == 0)
                {
                    throw new InvalidOperationException("DM_ICMINTENT flag not set");
                }

                return Marshal.ReadInt32(PDEVMODE, 128);
            }

            set
            {
                iFields |= DevModeFields.DM_ICMINTENT;

                Marshal.WriteInt32(PDEVMODE, 128, value);
            }
        }

        /// <summary>
        /// Media Type.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_MEDIATYPE flag is not set.</exception>
        public DevModeMediaType lMediaType
        {
            get
            {
                if ((iFields & DevModeFields.DM_MEDIATYPE) == 0)
                {
                    throw new InvalidOperationException("DM_MEDIATYPE flag not set");
                }

                return (DevModeMediaType)Marshal.ReadInt32(PDEVMODE, 132);
            }

            set
            {
                iFields |= DevModeFields.DM_MEDIATYPE;

                Marshal.WriteInt32(PDEVMODE, 132, (int)value);
            }
        }

        /// <summary>
        /// Printer's current dither type.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the DevModeFields.DM_DITHERTYPE is not set.</exception>
        public DevModeDitherType lDitherType
        {
            get
            {
                if ((iFields & DevModeFields.DM_DITHERTYPE) == 0)
                {
                    throw new InvalidOperationException("DM_DITHERTYPE flag not set");
                }

                return (DevModeDitherType)Marshal.ReadInt32(PDEVMODE, 136);
            }

            set
            {
                iFields |= DevModeFields.DM_DITHERTYPE;

                Marshal.WriteInt32(PDEVMODE, 136, (int)value);
            }
        }

        #endregion

        #region Enums

        /// <summary>
        /// Identifies the standard paper sizes or might identify a custom paper size.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1712", Justification = "This is not an enum but a structure so the flags attribute should not be used")]
        [SuppressMessage("Microsoft.Design", "CA1028", Justification = "This is not an enum but a structure so the Flags attribute should not be used")]
        public enum DevModePaperSize : short
        {
            /// <summary>Custom paper</summary>
            CUSTOM = 0,

            /// <summary>Letter 8 1/2 x 11 in</summary>
            FIRST = 1,

            /// <summary>Letter 8 1/2 x 11 in</summary>
            LETTER = 1,

            /// <summary>Letter Small 8 1/2 x 11 in</summary>
            LETTERSMALL = 2,

            /// <summary>Tabloid 11 x 17 in</summary>
            TABLOID = 3,

            /// <summary>Ledger 17 x 11 in</summary>
            LEDGER = 4,

            /// <summary>Legal 8 1/2 x 14 in</summary>
            LEGAL = 5,

            /// <summary>Statement 5 1/2 x 8 1/2 in</summary>
            STATEMENT = 6,

            /// <summary>Executive 7 1/4 x 10 1/2 in</summary>
            EXECUTIVE = 7,

            /// <summary>A3 297 x 420 mm</summary>
            A3 = 8,

            /// <summary>A4 210 x 297 mm</summary>
            A4 = 9,

            /// <summary>A4 Small 210 x 297 mm</summary>
            A4SMALL = 10,

            /// <summary>A5 148 x 210 mm</summary>
            A5 = 11,

            /// <summary>B4 250 x 354 mm</summary>
            B4 = 12,

            /// <summary>B5 182 x 257 mm</summary>
            B5 = 13,

            /// <summary>Folio 8 1/2 x 13 in</summary>
            FOLIO = 14,

            /// <summary>Quarto 215 x 275 mm</summary>
            QUARTO = 15,

            /// <summary>10x14 in</summary>
            N10X14 = 16,

            /// <summary>11x17 in</summary>
            N11X17 = 17,

            /// <summary>Note 8 1/2 x 11 in</summary>
            NOTE = 18,

            /// <summary>Envelope #9 3 7/8 x 8 7/8 </summary>
            ENV_9 = 19,

            /// <summary>Envelope #10 4 1/8 x 9 1/2 </summary>
            ENV_10 = 20,

            /// <summary>Envelope #11 4 1/2 x 10 3/8 </summary>
            ENV_11 = 21,

            /// <summary>Envelope #12 4 \276 x 11 </summary>
            ENV_12 = 22,

            /// <summary>Envelope #14 5 x 11 1/2 </summary>
            ENV_14 = 23,

            /// <summary>C size sheet</summary>
            CSHEET = 24,

            /// <summary>D size sheet</summary>
            DSHEET = 25,

            /// <summary>E size sheet</summary>
            ESHEET = 26,

            /// <summary>Envelope DL 110 x 220mm</summary>
            ENV_DL = 27,

            /// <summary>Envelope C5 162 x 229 mm</summary>
            ENV_C5 = 28,

            /// <summary>Envelope C3 324 x 458 mm</summary>
            ENV_C3 = 29,

            /// <summary>Envelope C4 229 x 324 mm</summary>
            ENV_C4 = 30,

            /// <summary>Envelope C6 114 x 162 mm</summary>
            ENV_C6 = 31,

            /// <summary>Envelope C65 114 x 229 mm</summary>
            ENV_C65 = 32,

            /// <summary>Envelope B4 250 x 353 mm</summary>
            ENV_B4 = 33,

            /// <summary>Envelope B5 176 x 250 mm</summary>
            ENV_B5 = 34,

            /// <summary>Envelope B6 176 x 125 mm</summary>
            ENV_B6 = 35,

            /// <summary>Envelope 110 x 230 mm</summary>
            ENV_ITALY = 36,

            /// <summary>Envelope Monarch 3.875 x 7.5 in</summary>
            ENV_MONARCH = 37,

            /// <summary>Envelope 3 5/8 x 6 1/2 in</summary>
            ENV_PERSONAL = 38,

            /// <summary>US Std Fanfold 14 7/8 x 11 in</summary>
            FANFOLD_US = 39,

            /// <summary>German Std Fanfold 8 1/2 x 12 in</summary>
            FANFOLD_STD_GERMAN = 40,

            /// <summary>German Legal Fanfold 8 1/2 x 13 in</summary>
            FANFOLD_LGL_GERMAN = 41,

            /// <summary>B4 (ISO) 250 x 353 mm </summary>
            ISO_B4 = 42,

            /// <summary>Japanese Postcard 100 x 148 mm</summary>
            JAPANESE_POSTCARD = 43,

            /// <summary>9 x 11 in</summary>
            N9X11 = 44,

            /// <summary>10 x 11 in</summary>
            N10X11 = 45,

            /// <summary>15 x 11 in</summary>
            N15X11 = 46,

            /// <summary>Envelope Invite 220 x 220 mm</summary>
            ENV_INVITE = 47,

            /// <summary>RESERVED--DO NOT USE</summary>
            RESERVED_48 = 48,

            /// <summary>RESERVED--DO NOT USE</summary>
            RESERVED_49 = 49,

            /// <summary>Letter Extra 9 \275 x 12 in</summary>
            LETTER_EXTRA = 50,

            /// <summary>Legal Extra 9 \275 x 15 in</summary>
            LEGAL_EXTRA = 51,

            /// <summary>Tabloid Extra 11.69 x 18 in</summary>
            TABLOID_EXTRA = 52,

            /// <summary>A4 Extra 9.27 x 12.69 in</summary>
            A4_EXTRA = 53,

            /// <summary>Letter Transverse 8 \275 x 11 in</summary>
            LETTER_TRANSVERSE = 54,

            /// <summary>A4 Transverse 210 x 297 mm</summary>
            A4_TRANSVERSE = 55,

            /// <summary>Letter Extra Transverse 9\275 in x 12 in</summary>
            LETTER_EXTRA_TRANSVERSE = 56,

            /// <summary>SuperA/SuperA/A4 227 x 356 mm</summary>
            A_PLUS = 57,

            /// <summary>SuperB/SuperB/A3 305 x 487 mm</summary>
            B_PLUS = 58,

            /// <summary>Letter Plus 8.5 x 12.69 in</summary>
            LETTER_PLUS = 59,

            /// <summary>A4 Plus 210 x 330 mm</summary>
            A4_PLUS = 60,

            /// <summary>A5 Transverse 148 x 210 mm</summary>
            A5_TRANSVERSE = 61,

            /// <summary>B5 (JIS) Transverse 182 x 257 mm</summary>
            B5_TRANSVERSE = 62,

            /// <summary>A3 Extra 322 x 445 mm</summary>
            A3_EXTRA = 63,

            /// <summary>A5 Extra 174 x 235 mm</summary>
            A5_EXTRA = 64,

            /// <summary>B5 (ISO) Extra 201 x 276 mm</summary>
            B5_EXTRA = 65,

            /// <summary>A2 420 x 594 mm</summary>
            A2 = 66,

            /// <summary>A3 Transverse 297 x 420 mm</summary>
            A3_TRANSVERSE = 67,

            /// <summary>A3 Extra Transverse 322 x 445 mm</summary>
            A3_EXTRA_TRANSVERSE = 68,

            /// <summary>Japanese Double Postcard 200 x 148 mm</summary>
            DBL_JAPANESE_POSTCARD = 69,

            /// <summary>A6 105 x 148 mm</summary>
            A6 = 70,

            /// <summary>Japanese Envelope Kaku 235:Kaku #2</summary>
            JENV_KAKU2 = 71,

            /// <summary>Japanese Envelope Kaku 240:Kaku #3</summary>
            JENV_KAKU3 = 72,

            /// <summary>Japanese Envelope Chou 120</summary>
            JENV_CHOU3 = 73,

            /// <summary>Japanese Envelope Chou 123:Chou #4</summary>
            JENV_CHOU4 = 74,

            /// <summary>Letter Rotated 11 x 8 1/2 11 in</summary>
            LETTER_ROTATED = 75,

            /// <summary>A3 Rotated 420 x 297 mm</summary>
            A3_ROTATED = 76,

            /// <summary>A4 Rotated 297 x 210 mm</summary>
            A4_ROTATED = 77,

            /// <summary>A5 Rotated 210 x 148 mm</summary>
            A5_ROTATED = 78,

            /// <summary>B4 (JIS) Rotated 364 x 257 mm</summary>
            B4_JIS_ROTATED = 79,

            /// <summary>B5 (JIS) Rotated 257 x 182 mm</summary>
            B5_JIS_ROTATED = 80,

            /// <summary>Japanese Postcard Rotated 148 x 100 mm</summary>
            JAPANESE_POSTCARD_ROTATED = 81,

            /// <summary>Double Japanese Postcard Rotated 148 x 200 mm</summary>
            DBL_JAPANESE_POSTCARD_ROTATED = 82,

            /// <summary>A6 Rotated 148 x 105 mm</summary>
            A6_ROTATED = 83,

            /// <summary>Japanese Envelope Kaku 240:Kaku #2 Rotated</summary>
            JENV_KAKU2_ROTATED = 84,

            /// <summary>Japanese Envelope Kaku 240:Kaku #3 Rotated</summary>
            JENV_KAKU3_ROTATED = 85,

            /// <summary>Japanese Envelope Chou 120 Rotated</summary>
            JENV_CHOU3_ROTATED = 86,

            /// <summary>Japanese Envelope Chou 123:Chou #4 Rotated</summary>
            JENV_CHOU4_ROTATED = 87,

            /// <summary>B6 (JIS) 128 x 182 mm</summary>
            B6_JIS = 88,

            /// <summary>B6 (JIS) Rotated 182 x 128 mm</summary>
            B6_JIS_ROTATED = 89,

            /// <summary>12 x 11 in</summary>
            N12X11 = 90,

            /// <summary>Japanese Envelope You 3:You #3</summary>
            JENV_YOU4 = 91,

            /// <summary>Japanese Envelope You 3:You #3 Rotated</summary>
            JENV_YOU4_ROTATED = 92,

            /// <summary>PRC 16K 146 x 215 mm</summary>
            P16K = 93,

            /// <summary>PRC 32K 97 x 151 mm</summary>
            P32K = 94,

            /// <summary>PRC 32K(Big) 97 x 151 mm</summary>
            P32KBIG = 95,

            /// <summary>PRC Envelope Number 1 102 x 165 mm</summary>
            PENV_1 = 96,

            /// <summary>PRC Envelope Number 2 102 x 176 mm</summary>
            PENV_2 = 97,

            /// <summary>PRC Envelope Number 3 125 x 176 mm</summary>
            PENV_3 = 98,

            /// <summary>PRC Envelope Number 4 110 x 208 mm</summary>
            PENV_4 = 99,

            /// <summary>PRC Envelope Number 5 110 x 220 mm</summary>
            PENV_5 = 100,

            /// <summary>PRC Envelope Number 6 120 x 230 mm</summary>
            PENV_6 = 101,

            /// <summary>PRC Envelope Number 7 160 x 230 mm</summary>
            PENV_7 = 102,

            /// <summary>PRC Envelope Number 8 120 x 309 mm</summary>
            PENV_8 = 103,

            /// <summary>PRC Envelope Number 9 229 x 324 mm</summary>
            PENV_9 = 104,

            /// <summary>PRC Envelope Number 10 324 x 458 mm</summary>
            PENV_10 = 105,

            /// <summary>PRC 16K Rotated</summary>
            P16K_ROTATED = 106,

            /// <summary>PRC 32K Rotated</summary>
            P32K_ROTATED = 107,

            /// <summary>PRC 32K(Big) Rotated</summary>
            P32KBIG_ROTATED = 108,

            /// <summary>PRC Envelope #1 Rotated 165 x 102 mm</summary>
            PENV_1_ROTATED = 109,

            /// <summary>PRC Envelope #2 Rotated 176 x 102 mm</summary>
            PENV_2_ROTATED = 110,

            /// <summary>PRC Envelope #3 Rotated 176 x 125 mm</summary>
            PENV_3_ROTATED = 111,

            /// <summary>PRC Envelope #4 Rotated 208 x 110 mm</summary>
            PENV_4_ROTATED = 112,

            /// <summary>PRC Envelope #5 Rotated 220 x 110 mm</summary>
            PENV_5_ROTATED = 113,

            /// <summary>PRC Envelope #6 Rotated 230 x 120 mm</summary>
            PENV_6_ROTATED = 114,

            /// <summary>PRC Envelope #7 Rotated 230 x 160 mm</summary>
            PENV_7_ROTATED = 115,

            /// <summary>PRC Envelope #8 Rotated 309 x 120 mm</summary>
            PENV_8_ROTATED = 116,

            /// <summary>PRC Envelope #9 Rotated 324 x 229 mm</summary>
            PENV_9_ROTATED = 117,

            /// <summary>PRC Envelope #10 Rotated 458 x 324 mm</summary>
            PENV_10_ROTATED = 118,

            /// <summary>Last predefined size.</summary>
            LAST = PENV_10_ROTATED,

            /// <summary>User defined paper size</summary>
            USER = 256
        }

        /// <summary>
        /// Used to set which fields are populated in the devmode structure.
        /// </summary>
        [Flags]
        [SuppressMessage("Microsoft.Naming", "CA1712", Justification = "This is not an enum but a structure so the flags attribute should not be used")]
        [SuppressMessage("Microsoft.Design", "CA1028", Justification = "This is not an enum but a structure so the Flags attribute should not be used")]
        public enum DevModeFields
        {
            /// <summary>No fields</summary>
            DM_NONE = 0,

            /// <summary>The dmOrientation field is used instead.</summary>
            DM_ORIENTATION = 0x00000001,

            /// <summary>
            /// Specifies a predefined size constant (see <see cref="DevModePaperSize"/>). If the DM_FORMNAME flag is set, dmPaperSize is
            /// set to zero and the paper size name is specified by the lpszFormName member. This is useful when a custom paper size is not described by one of the predefined size constants.
            /// </summary>
            /// <remarks>
            /// If you specify a custom size, you must also set the DM_PAPERWIDTH and DM_PAPERLENGTH fields and specify the page dimensions in the appropriate dmPaperWidth and dmPaperLength members.
            /// </remarks>
            DM_PAPERSIZE = 0x00000002,

            /// <summary>
            /// Paper length, in printer's paper units. An application can specify the paper length to override the printer default value.
            /// </summary>
            DM_PAPERLENGTH = 0x00000004,

            /// <summary>
            /// Paper width, in printer's paper units. An application can specify the paper width to override the printer default value.
            /// </summary>
            DM_PAPERWIDTH = 0x00000008,

            /// <summary>
            /// Scaling factor, in percent, for a raster printer.
            /// </summary>
            DM_SCALE = 0x00000010,

            /// <summary>
            /// Starting position, in printer units, for a device that supports cut-sheet printing.
            /// For most printers this value will always be 0. For printers such as lasers that
            /// print onto roll paper, the device might support cut-sheet printing (e.g. by means of a sheet feeder)
            /// and thus require the positioning above to be specified.
            /// </summary>
            DM_POSITION = 0x00000020,

            /// <summary>
            /// Number of pages printed per sheet.
            /// </summary>
            DM_NUP = 0x00000040,

            /// <summary>
            /// Display orientation
            /// </summary>
            DM_DISPLAYORIENTATION = 0x00000080,

            /// <summary>
            /// Number of copies printed if the device supports multiple-page copies. This is the printer's default value and is not a physical paper copy count.
            /// </summary>
            DM_COPIES = 0x00000100,

            /// <summary>
            /// Default paper bin from which the paper is fed.
            ///     a) paper trays
            ///     b) feeders
            ///     c) manual feeders
            /// </summary>
            /// <remarks>If the device has only one bin, this value should be DMBIN_ONLYONE. </remarks>
            DM_DEFAULTSOURCE = 0x00000200,

            /// <summary>
            /// Maximum resolution that a printer can achieve.
            /// The resolution associated with the best quality output as defined by the driver writer.
            /// </summary>
            DM_PRINTQUALITY = 0x00000400,

            /// <summary>
            /// Color or monochrome printing.
            /// </summary>
            DM_COLOR = 0x00000800,

            /// <summary>
            /// Double-sided printing for duplex printers.
            /// For non-duplex printers, this member is ignored.
            /// </summary>
            DM_DUPLEX = 0x00001000,

            /// <summary>
            /// Y resolution. If this member contains a nonzero value, this member contains the Y resolution of the printer device,
            /// and <see cref="DM_PRINTQUALITY"/> contains the X resolution of the printer device.
            /// </summary>
            DM_YRESOLUTION = 0x00002000,

            /// <summary>
            /// How to print TrueType fonts.
            /// </summary>
            DM_TTOPTION = 0x00004000,

            /// <summary>
            /// Collating multiple copies.
            /// </summary>
            /// <remarks>
            /// If the page count print option of the driver is not active, then collation of multiple copies is handled by the print spooler.
            /// The dmCollate member is device independent. This is used at the driver's user interface to determine if multiple copies are to be collated, and can be called before <see cref="System.Drawing.Printing.PrintDocument.PrintController"/> is assigned.
            /// </remarks>
            DM_COLLATE = 0x00008000,

            /// <summary>
            /// Form name
            /// </summary>
            /// <remarks>
            /// dmPaperSize must be set to zero when lpszFormName is set
            /// </remarks>
            DM_FORMNAME = 0x00010000,

            /// <summary>
            /// Number of pixels per logical inch.
            /// </summary>
            DM_LOGPIXELS = 0x00020000,

            /// <summary>
            /// Color resolution, in bits per pixel.
            /// </summary>
            DM_BITSPERPEL = 0x00040000,

            /// <summary>
            /// Pixel width of the display
            /// </summary>
            DM_PELSWIDTH = 0x00080000,

            /// <summary>
            /// Pixel height of the display
            /// </summary>
            DM_PELSHEIGHT = 0x00100000,

            /// <summary>
            /// Flags for display settings
            /// </summary>
            DM_DISPLAYFLAGS = 0x00200000,

            /// <summary>
            /// Refresh rate of the display device for monitors.
            /// </summary>
            DM_DISPLAYFREQUENCY = 0x00400000,

            /// <summary>
            /// Specifies how ICM is handled, this method type is not used.
            /// </summary>
            DM_ICMMETHOD = 0x00800000,

            /// <summary>
            /// Specifies how to match the ICM color to the printing device, this is not used.
            /// </summary>
            DM_ICMINTENT = 0x01000000,

            /// <summary>
            /// The media type that a printer's media unit will hold the output paper in, might be transparent, labels,...
            /// </summary>
            DM_MEDIATYPE = 0x02000000,

            /// <summary>
            /// Printer's dither type to use this is rarely ever used.
            /// </summary>
            DM_DITHERTYPE = 0x04000000,

            /// <summary>
            /// Display width, in pixels
            /// </summary>
            DM_PANNINGWIDTH = 0x08000000,

            /// <summary>
            /// Display height, in pixels
            /// </summary>
            DM_PANNINGHEIGHT = 0x10000000,

            /// <summary>
            /// Display fixed output flags(DMDFO_CENTER, DMDFO_STRETCH, ...)
            /// </summary>
            DM_DISPLAYFIXEDOUTPUT = 0x20000000
        }

        /// <summary>
        /// Select Printer Color.
        /// </summary>
        public enum DevModeColor : short
        {
            /// <summary>
            /// Print in Monochrome
            /// </summary>
            MONOCHROME = 0x0001,

            /// <summary>
            /// Print in Color. This is used for color printers
            /// </summary>
            COLOR = 0x0002
        }

        /// <summary>
        /// Default Bin.
        /// </summary>
        public enum DevModeDefaultSource : short
        {
            /// <summary>First paper source</summary>
            DMBIN_FIRST = 0x0001,

            /// <summary>Upper paper source</summary>
            DMBIN_UPPER = 0x0001,

            /// <summary>Only Bin</summary>
            DMBIN_ONLYONE = 0x0001,

            /// <summary>lower paper source</summary>
            DMBIN_LOWER = 0x0002,

            /// <summary>Middle paper source</summary>
            DMBIN_MIDDLE = 0x0003,

            /// <summary>manual feed</summary>
            DMBIN_MANUAL = 0x0004,

            /// <summary>Envelope only</summary>
            DMBIN_ENVELOPE = 0x0005,

            /// <summary>manual feeding envelope only</summary>
            DMBIN_ENVMANUAL = 0x0006,

            /// <summary>Auto detect source</summary>
            DMBIN_AUTO = 0x0007,

            /// <summary>Press bin. Not used now.</summary>
            DMBIN_TRACTOR = 0x0008,

            /// <summary>Small paper source only. Not used now.</summary>
            DMBIN_SMALLFMT = 0x0009,

            /// <summary>Large paper source only. Not used now.</summary>
            DMBIN_LARGEFMT = 0x000A,

            /// <summary>Large capacity source</summary>
            DMBIN_LARGECAPACITY = 0x000B,

            /// <summary>Cassette Source</summary>
            DMBIN_CASSETTE = 0x000E,

            /// <summary>Custom paper source</summary>
            DMBIN_FORMSOURCE = 0x000F,

            /// <summary>Last valid value that can be set</summary>
            DMBIN_LAST = DMBIN_FORMSOURCE,

            /// <summary>The source is an external feeder.</summary>
            DMBIN_USER = 0x0100
        }

        /// <summary>
        /// Dither (printer halftoning) type of the printer.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1712", Justification = "This is not an enum but a structure so the flags attribute should not be used")]
        [SuppressMessage("Microsoft.Design", "CA1028", Justification = "This is not an enum but a structure so the Flags attribute should not be used")]
        public enum DevModeDitherType : int
        {
            /// <summary>
            /// No dithering.
            /// </summary>
            NONE = 1,

            /// <summary>
            /// Dithering with coarse brush.
            /// </summary>
            COARSE = 2,

            /// <summary>
            /// Dithering with fine brush.
            /// </summary>
            FINE = 3,

            /// <summary>
            /// Line art dithering,  a special dithering method that produces well defined borders between
            /// black, white, and grayscaled areas.
            /// </summary>
            LINEART = 4,

            /// <summary>
            /// Device does grayscaling.
            /// </summary>
            ERRORDIFFUSION = 5,

            /// <summary>
            /// Application should do the halftoning.
            /// </summary>
            RESERVED6 = 6,

            /// <summary>
            /// Application should do the halftoning.
            /// </summary>
            RESERVED7 = 7,

            /// <summary>
            /// Application should do the halftoning.
            /// </summary>
            RESERVED8 = 8,

            /// <summary>
            /// Application should do the halftoning.
            /// </summary>
            RESERVED9 = 9,

            /// <summary>
            /// Device does grayscaling.
            /// </summary>
            GRAYSCALE = 10,

            /// <summary>
            /// Not used (reserved).
            /// </summary>
            USER = 256
        }

        /// <summary>
        /// Printer paper transfer type.
        /// This is hints to a driver to adapt the printers behavior for different media types. This property is rarely ever used.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1712", Justification = "This is not an enum but a structure so the flags attribute should not be used")]
        [SuppressMessage("Microsoft.Design", "CA1028", Justification = "This is not an enum but a structure so the Flags attribute should not be used")]
        public enum DevModeMediaType : int
        {
            /// <summary>
            /// Regular paper
            /// </summary>
            DMMEDIA_STANDARD = 0x0001,

            /// <summary>
            /// Glossy paper
            /// </summary>
            DMMEDIA_GLOSSY = 0x0002,

            /// <summary>
            /// Transparent film
            /// </summary>
            DMMEDIA_TRANSPARENCY = 0x0003
        }

        /// <summary>
        /// Printer orientation
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1712", Justification = "This is not an enum but a structure so the flags attribute should not be used")]
        [SuppressMessage("Microsoft.Design", "CA1028", Justification = "This is not an enum but a structure so the Flags attribute should not be used")]
        public enum DevModeOrientation : short
        {
            /// <summary>
            /// Portrait
            /// </summary>
            DMORIENT_PORTRAIT = 0x0001,

            /// <summary>
            /// Landscape
            /// </summary>
            DMORIENT_LANDSCAPE = 0x0002
        }

        /// <summary>
        /// Print Quality
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1712", Justification = "This is not an enum but a structure so the flags attribute should not be used")]
        [SuppressMessage("Microsoft.Design", "CA1028", Justification = "This is not an enum but a structure so the Flags attribute should not be used")]
        public enum DevModePrintQuality : short
        {
            /// <summary>
            /// Draft
            /// </summary>
            DMRES_DRAFT = -1,

            /// <summary>
            /// Low
            /// </summary>
            DMRES_LOW = -2,

            /// <summary>
            /// Medium
            /// </summary>
            DMRES_MEDIUM = -3,

            /// <summary>
            /// High quality
            /// </summary>
            DMRES_HIGH = -4
        }

        /// <summary>
        /// How to print TrueType fonts
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1712", Justification = "This is not an enum but a structure so the flags attribute should not be used")]
        [SuppressMessage("Microsoft.Design", "CA1028", Justification = "This is not an enum but a structure so the Flags attribute should not be used")]
        public enum DevModeTrueTypeOption : short
        {
            /// <summary>
            /// Not Set
            /// </summary>
            NONE = 0,

            /// <summary>
            /// Print as bitmap
            /// </summary>
            DMTT_BITMAP = 0x0001,

            /// <summary>
            /// Download and print as softfont
            /// </summary>
            DMTT_DOWNLOAD = 0x0002,

            /// <summary>
            /// Substitue device font for TrueType font
            /// </summary>
            DMTT_SUBDEV = 0x0003,

            /// <summary>
            /// Download TrueType font as an outline using PCL unicode format
            /// </summary>
            DMTT_DOWNLOAD_OUTLINE = 0x0004
        }

        #endregion

        /// <summary>
        /// The form information structure
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal class FORM_INFO_1
        {
            /// <summary>
            /// Form features
            /// </summary>
            public int Flags;

            /// <summary>
            /// Pointer to the form name.
            /// </summary>
            public string pName;

            /// <summary>
            /// Width of the form.
            /// </summary>
            public int Width;

            /// <summary>
            /// Length of the form.
            /// </summary>
            public int Length;

            /// <summary>
            /// Left position, in printer coordinates, where the imageable area begins.
            /// </summary>
            public int marginX;

            /// <summary>
            /// Top position, in printer coordinates, where the imageable area begins.
            /// </summary>
            public int marginY;

            /// <summary>
            /// Right position, in printer coordinates, where the imageable area ends.
            /// </summary>
            public int marginWidth;

            /// <summary>
            /// Bottom position, in printer coordinates, where the imageable area ends.
            /// </summary>
            public int marginHeight;
        }

        /// <summary>
        /// Cleanup resources for this class.
        /// </summary>
        public void Dispose()
        {
            // Each resource is released only if it is present, and the field is then reset to
            // zero. This makes Dispose safe to call more than once and lets Equals detect a
            // disposed wrapper.
            if (PDEVMODE != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(PDEVMODE);
                PDEVMODE = IntPtr.Zero;
            }

            // The printer is closed after the buffer is freed. The two resources do not depend on
            // each other, so this order is not required.
            if (HandlePrinter != IntPtr.Zero)
            {
                WinSpool.ClosePrinter(HandlePrinter);
                HandlePrinter = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Compare mix-matched values for devmode structures.
        /// </summary>
        /// <param name="other">the other wrapper to compare to this one</param>
        /// <returns>true if equal false otherwise</returns>
        public unsafe bool Equals(DevmodeWrapper other)
        {
            // Different printers never compare equal, even if their setting bytes match, because
            // driver data from one printer means nothing to another.
            if (other.PrinterName != PrinterName)
            {
                return false;
            }

            byte* struct1 = (byte*)(void*)other.PDEVMODE;
            byte* struct2 = (byte*)(void*)PDEVMODE;

            // A wrapper that has been disposed has a zero pointer, and comparing against it always
            // reports not equal instead of reading through a null pointer.
            if (struct1 == null || struct2 == null)
            {
                return false;
            }

            // Only the first 156 bytes are compared. This covers the fixed fields up to and
            // including the dither type at offset 136 and a few bytes past it, so any private
            // driver data after the public fields is never compared.
            for (int i = 0; i < 156; i++)
            {
                // The device name occupies bytes 0 to 31. If both structures hold a zero byte at
                // the same position, the rest of the name is treated as padding, and the jump to
                // 32 lands on the first byte after the name. That byte is still compared below in
                // this same pass.
                if (i < 32)
                {
                    if (struct1[i] == 0 && struct2[i] == 0)
                    {
                        i = 32;
                    }
                }
                else if (i >= 70 && i < 102)
                {
                    if (struct1[i] == 0 && struct2[i] == 0)
                    {
                        i = 102;
                    }
                }

                // Every byte not skipped above must match exactly. This includes the field flags,
                // so a value set in one structure but not flagged in the other counts as a
                // difference.
                if (struct1[i] != struct2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Make a deep copy of this class. A direct byte copy is used to achieve speed.
        /// </summary>
        /// <returns>a deep copy of this class, or null if the printer could not be opened</returns>
        public DevmodeWrapper Clone()
        {
            // The private constructor leaves the handle and buffer empty, so both are filled here.
            // The clone gets its own printer handle and its own buffer, and disposing one wrapper
            // does not affect the other.
            DevmodeWrapper wrapper = new DevmodeWrapper();

            if (WinSpool.OpenPrinter(lpzDeviceName, out wrapper.HandlePrinter, IntPtr.Zero) == false)
            {
                return null;
            }

            // The size is requested again for the clone's own handle rather than taken from this
            // instance. The copy below assumes this instance's buffer is at least this large,
            // which holds when both come from the same printer driver.
            int size = WinSpool.DocumentProperties(IntPtr.Zero, wrapper.HandlePrinter, lpzDeviceName, IntPtr.Zero, IntPtr.Zero, 0);

            wrapper.PDEVMODE = Marshal.AllocHGlobal(size);
            wrapper.PrinterName = PrinterName;

            // A byte copy keeps the driver's private data as well as the public fields, which
            // copying individual properties would lose.
            memcopy(PDEVMODE, wrapper.PDEVMODE, size);

            return wrapper;
        }

        /// <summary>
        /// Copy memory from one pointer to another.
        /// This serves the same purpose as Microsoft's Marshal.Copy method but is faster.
        /// </summary>
        /// <param name="source">the value to copy from</param>
        /// <param name="dest">the value to copy to</param>
        /// <param name="count">the amount of bytes to copy</param>
        private unsafe void memcopy(IntPtr source, IntPtr dest, int count)
        {
            // A zero pointer or a zero count copies nothing, so a failed allocation or an empty
            // request never dereferences invalid memory.
            if (source == IntPtr.Zero || dest == IntPtr.Zero || count == 0)
            {
                return;
            }

            byte* pSrc = (byte*)(void*)(IntPtr)source;
            byte* pDest = (byte*)(void*)(IntPtr)dest;

            // The copy runs byte by byte with no bounds checks. The caller must ensure both
            // regions are at least count bytes long.
            while (count-- > 0)
            {
                *pDest++ = *pSrc++;
            }
        }

        #region Drawing/Printing Functions

        /// <summary>
        /// Gets the physical margins of the printer, in hundredths of an inch.
        /// </summary>
        public MarginsF Margins
        {
            get
            {
                // The margins are measured once and cached. Later changes to paper size or
                // orientation do not refresh them unless the setter assigns null or a new value.
                if (margins == null)
                {
                    // The device context is created from the current settings, so paper size and
                    // orientation already set on this wrapper affect the offsets measured here.
                    IntPtr hDC = GDI32.CreateDC(null, lpzDeviceName, null, PDEVMODE);
                    try
                    {
                        float offsetX = GDI32.GetDeviceCaps(hDC, GDI32.GetDeviceCapsValues.PHYSICALOFFSETX);
                        int error1 = Marshal.GetLastWin32Error();
                        float offsetY = GDI32.GetDeviceCaps(hDC, GDI32.GetDeviceCapsValues.PHYSICALOFFSETY);
                        int error2 = Marshal.GetLastWin32Error();
                        int dpiX = GDI32.GetDeviceCaps(hDC, GDI32.GetDeviceCapsValues.LOGPIXELSX);
                        int dpiY = GDI32.GetDeviceCaps(hDC, GDI32.GetDeviceCapsValues.LOGPIXELSY);
                        // Physical offsets come back in device pixels and are converted to
                        // hundredths of an inch. For example, an offset of 75 pixels at 600 dpi
                        // gives 75 × 100 / 600 = 12.5.
                        offsetX = (offsetX * 100) / dpiX;
                        offsetY = (offsetY * 100) / dpiY;

                        // The left offset is used for both left and right, and the top offset for
                        // both top and bottom. The result is a symmetric margin taken from the
                        // printable area's origin.
                        margins = new MarginsF(offsetX, offsetX, offsetY, offsetY);
                    }
                    finally
                    {
                        // The device context is always released, even if a capability query
                        // throws, so repeated reads do not leak GDI handles.
                        GDI32.DeleteDC(hDC);
                    }
                }

                return margins;
            }

            set
            {
                margins = value;
            }
        }

        /// <summary>
        /// Sets the dimensions of the paper size on Length and Width. Adjacent values seemed to work best, picking greater sides first.
        /// </summary>
        /// <remarks>
        /// No exceptions are thrown here, if a size is unknown it just does not set.
        /// Paper size should be set before length and width to avoid units getting confused.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1031", Justification = "No issue with catching all exceptions.")]
        public void SetWidthAndHeightFromPaperSize()
        {
            // Without a predefined paper size there is no table entry to look up, so a custom or
            // form-based size keeps whatever width and length it already has.
            if ((iFields & DevModeFields.DM_PAPERSIZE) == 0)
            {
                return;
            }

            // The loop does not stop at the first match. FIRST and LETTER share the value 1, so a
            // Letter size matches the first table row.
            foreach (object[] size in paperSizes)
            {
                if ((short)iPaperSize == (short)size[0])
                {
                    // Table entries are boxed as either int or double depending on how the literal
                    // was written. Unboxing must use the exact stored type, so each cell's type is
                    // checked before casting to short.
                    if (size[1].GetType() == typeof(double))
                    {
                        // Converting from double to short truncates toward zero. For example,
                        // 1841.5 becomes 1841 and 3302.0000000000005 becomes 3302.
                        iPaperWidth = (short)(double)size[1];
                    }
                    else
                    {
                        iPaperWidth = (short)((int)size[1] / 10);
                    }

                    if (size[2].GetType() == typeof(double))
                    {
                        iPaperLength = (short)(double)size[2];
                    }
                    else
                    {
                        iPaperLength = (short)((int)size[2] / 10);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the actual size of the form size
        /// </summary>
        /// <param name="pPaperSize">PaperSize enum for size</param>
        /// <param name="pWidth">width found</param>
        /// <param name="pHeight">height found</param>
        /// <returns>false if not found</returns>
        [SuppressMessage("Microsoft.Design", "CA1031", Justification = "No possible exceptions that would cause difficulty here.")]
        public bool FindFormSize(short pPaperSize, out int pWidth, out int pHeight)
        {
            pWidth = 0;
            pHeight = 0;

            // This checks this wrapper's own paper-size flag, not the argument. A wrapper whose
            // paper size flag is clear reports no form size for any argument.
            if ((iFields & DevModeFields.DM_PAPERSIZE) == 0)
            {
                return false;
            }

            foreach (object[] size in paperSizes)
            {
                if (pPaperSize == (short)size[0])
                {
                    if (size[1].GetType() == typeof(double))
                    {
                        // Values are truncated to short in the same way as when setting the
                        // dimensions, so results from the two methods agree for the same entry.
                        pWidth = (short)(double)size[1];
                    }
                    else
                    {
                        pWidth = (short)((int)size[1] / 10);
                    }

                    if (size[2].GetType() == typeof(double))
                    {
                        pHeight = (short)(double)size[2];
                    }
                    else
                    {
                        pHeight = (short)((int)size[2] / 10);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the actual size of the form size
        /// </summary>
        /// <param name="width">width found</param>
        /// <param name="height">height found</param>
        /// <param name="landscape">wether the size fits in landscape mode</param>
        /// <returns>size if found or if not found USER</returns>
        [SuppressMessage("Microsoft.Design", "CA1031", Justification = "No possible exceptions that would cause difficulty here.")]
        public static DevModePaperSize FindPaperSize(int width, int height, out bool landscape)
        {
            // The first pass looks for an exact portrait match. Only if none is found does the
            // second pass try the dimensions swapped, so a size present in both orientations is
            // always reported as portrait.
            for (int i = 0; i < paperSizes.Count; i++)
            {
                short w;
                short h;

                if (paperSizes[i][1].GetType() == typeof(int))
                {
                    w = (short)((int)paperSizes[i][1] / 10);
                }
                else
                {
                    w = (short)(double)paperSizes[i][1];
                }

                if (paperSizes[i][2].GetType() == typeof(int))
                {
                    h = (short)((int)paperSizes[i][2] / 10);
                }
                else
                {
                    h = (short)(double)paperSizes[i][2];
                }

                // Comparison uses the truncated short values, so callers must pass dimensions in
                // the same units and rounding as the table for a match to occur.
                if (w == width && h == height)
                {
                    landscape = false;
                    return (DevModePaperSize)paperSizes[i][0];
                }
            }

            // The second pass swaps width and height. For example, a width of 2970 and height of
            // 2100 has no portrait row, so this pass finds A4's 2100 × 2970 with the landscape
            // flag set.
            for (int i = 0; i < paperSizes.Count; i++)
            {
                short w;
                short h;

                if (paperSizes[i][1].GetType() == typeof(int))
                {
                    w = (short)((int)paperSizes[i][1] / 10);
                }
                else
                {
                    w = (short)(double)(double)paperSizes[i][1];
                }

                if (paperSizes[i][2].GetType() == typeof(int))
                {
                    h = (short)((int)paperSizes[i][2] / 10);
                }
                else
                {
                    h = (short)(double)paperSizes[i][2];
                }

                if (w == height && h == width)
                {
                    landscape = true;
                    return (DevModePaperSize)paperSizes[i][0];
                }
            }

            landscape = false;
            // USER is returned when no row matches in either orientation, and the landscape flag
            // is false in that case.
            return DevModePaperSize.USER;
        }

        /// <summary>
        /// Reports information about the print job being performed.
        /// </summary>
        /// <param name="mode">devmode structure to print</param>
        /// <param name="info">description of the print job</param>
        /// <param name="doc">document being printed</param>
        internal static void InvokePrintInfo(IntPtr mode, string info, Document doc)
        {
            StringBuilder msg = new StringBuilder("\n--- Print --- \n");
            msg.Append(info);

            // The note is added only when printing is allowed but only at low resolution, so
            // full-permission jobs produce no extra line.
            if (doc.DocSecurityFlags.CanPrint && !doc.DocSecurityFlags.CanPrintHigh)
            {
                msg.Append("\n    PDF security low resolution print");
            }

            msg.Append("\n----------\n");

            // Only print to output window
            PDFUtil.Report.MsgSilent(msg.ToString());
        }

        /// <summary>
        /// Returns a printer info structure.
        /// </summary>
        /// <param name="printerName">Printer Name to retrieve information for</param>
        /// <returns>printer information</returns>
        [SuppressMessage("Microsoft.Design", "CA1031", Justification = "Appropriate exception handling performing here.")]
        internal static PRINTER_INFO_2 GetPrinterInformation(string printerName)
        {
            IntPtr printer = IntPtr.Zero;
            int bufferSize = 0;

            try
            {
                // If the printer cannot be opened, null is returned, and the finally block still
                // runs with a zero handle.
                if (!WinSpool.OpenPrinter(printerName, out printer, IntPtr.Zero))
                {
                    return null;
                }

                // The first call is a size probe with an empty buffer, and it fills bufferSize
                // with the number of bytes needed for level 2 information.
                WinSpool.GetPrinter(printer, 2, IntPtr.Zero, 0, ref bufferSize);

                IntPtr buffer = Marshal.AllocHGlobal(bufferSize);

                try
                {
                    if (!WinSpool.GetPrinter(printer, 2, buffer, bufferSize, ref bufferSize))
                    {
                        return null;
                    }

                    PRINTER_INFO_2 info = new PRINTER_INFO_2();
                    // The record is copied into a managed object before the buffer is freed.
                    // String members become managed copies, so the result stays valid afterwards.
                    Marshal.PtrToStructure(buffer, info);

                    return info;
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
            finally
            {
                // The handle is closed on every path out, including early returns.
                WinSpool.ClosePrinter(printer);
            }
        }

        #endregion
    }
}
