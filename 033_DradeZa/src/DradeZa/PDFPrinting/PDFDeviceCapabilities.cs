using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DradeZa.Util;
using Mirilix.Utilities.Interop;

namespace DradeZa.PDFPrinting
{
	/// <summary>
	/// Device Capabilities of the current page
	/// </summary>
	internal class PDFDeviceCapabilities
	{
		/// <summary>
		/// The print setup in question.
		/// </summary>
		readonly PDFPrintSetup printSetup;
		private string portName;

		private object lockObject = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFDeviceCapabilities" /> class.
		/// </summary>
		/// <param name="pPrintSetup">The print setup.</param>
		public PDFDeviceCapabilities(PDFPrintSetup pPrintSetup)
		{
			printSetup = pPrintSetup;
		}

		private static string GetPortName(string pPrinterName)
		{
			PRINTER_INFO_2 aInfo_2 = DevmodeWrapper.ᐁ(pPrinterName);
			return aInfo_2.pPortName;
		}

		/// <summary>
		/// Gets the port name for the printer.
		/// </summary>
		/// <value>The port name.</value>
		public string PortName
		{
			get
			{
				if (portName == null)
				{
					// The port name is looked up once and cached; call ClearPortName after the
					// printer changes.
					portName = GetPortName(printSetup.PrinterName);
				}
				return portName;
			}
		}

		/// <summary>
		/// Clears the port name cache so it has to be fetched again.
		/// </summary>
		public void ClearPortName()
		{
			portName = null;
		}

		/// <summary>
		/// Find out what page sizes the page supports
		/// NOTE: This function always refreshes the page sizes
		/// </summary>
		public List<PageSize> FilterPageSizes()
		{
			List<PageSize> li = GetPaperSizes();
			return li;
		}

		/// <summary>
		/// Find out what paper sizes this page supports. Does not require apage to be able to query.
		/// The paper sizes are queried from the printer on every call.
		/// </summary>
		/// <returns>Paper sizes this page supports.</returns>
		private List<PageSize> GetPaperSizes()
		{
			List<PageSize> paperSize;
			var ptrPaper = IntPtr.Zero;
			string pName = printSetup.PrinterName;

			// The lock serializes use of the single unmanaged buffer and of the cached port name
			// across threads.
			lock (lockObject)
			{
				// repeat operation twice, one to get the count, and a second time to save the output in an array
				int numSizes = WinSpool.DeviceCapabilities(printSetup.PrinterName, PortName,
					WinSpool.DeviceCapibilitiesFlag.PaperSize, IntPtr.Zero, printSetup.jac.iyz);
				if (numSizes < 0)
				{
					return new List<PageSize>();
				}
				// Each paper name entry takes 64 bytes, which is also more than the 2-byte numbers
				// and 8-byte size pairs need, so one buffer serves all three queries.
				ptrPaper = Marshal.AllocHGlobal(numSizes*64);
				try
				{
					numSizes = WinSpool.DeviceCapabilities(printSetup.PrinterName, PortName,
						WinSpool.DeviceCapibilitiesFlag.PaperSize, ptrPaper, printSetup.jac.iyz);

					paperSize = new List<PageSize>(numSizes);
					for (var counter = 0; counter < numSizes; counter++)
					{
						Int16 np = Marshal.ReadInt16(ptrPaper, counter*2);
						// Paper numbers 0 and 256 are treated as custom sizes.
						paperSize.Add(new PageSize(np == 0 || np == 256));
						paperSize[counter].paperNumber = np;
					}
					const WinSpool.DeviceCapibilitiesFlag flag = WinSpool.DeviceCapibilitiesFlag.PaperNames;
					WinSpool.DeviceCapabilities(printSetup.PrinterName, PortName, flag,
						IntPtr.Zero, printSetup.jac.iyz);
					WinSpool.DeviceCapabilities(printSetup.PrinterName, PortName, flag,
						ptrPaper, printSetup.jac.iyz);
					for (var counter = 0; counter < numSizes; counter++)
					{
						var pp = Marshal.PtrToStringAnsi(
							new IntPtr(ptrPaper.ToInt64() + 64*counter), 64);
						int q = pp.IndexOf('\0');
						if (q > -1)
						{
							pp = pp.Substring(0, q);
						}
						paperSize[counter].paperName = pp;
					}

					int sizes = 0;
					sizes = WinSpool.DeviceCapabilities(printSetup.PrinterName, PortName,
						WinSpool.DeviceCapibilitiesFlag.PaperSizeNumbers, IntPtr.Zero, printSetup.jac.iyz);
					sizes = WinSpool.DeviceCapabilities(printSetup.PrinterName, PortName,
						WinSpool.DeviceCapibilitiesFlag.PaperSizeNumbers, ptrPaper, printSetup.jac.iyz);
					// Sizes are copied only when the count of size pairs matches the count of
					// paper numbers; otherwise the lists would not line up by index.
					if (sizes == numSizes)
					{
						for (var counter = 0; counter < numSizes*2; counter += 2)
						{
							// Each entry is a pair of Int32 values in tenths of a millimetre;
							// counter steps by 2 so counter/2 indexes the paper and counter*4 is
							// the byte offset.
							paperSize[counter/2].paperWidth = (int) (Marshal.ReadInt32(ptrPaper, counter*4)/2.54f + 0.5f) ;
							paperSize[counter/2].paperHeight = (int) (Marshal.ReadInt32(ptrPaper, (counter + 1)*4)/2.54f + 0.5f);
						}
					}
					else
					{
						int dwErr = Marshal.GetLastWin32Error();
						var exc = new Win32Exception(dwErr);
						PDFUtil.Report.MsgSilent(pName,
							" PageSizeNumbers:" + sizes + " | " + dwErr + ":" + exc.Message);
						for (var counter = 0; counter < numSizes*2; counter += 2)
						{
							// When the sizes cannot be read, every paper falls back to 8.5 x 11
							// inches.
							paperSize[counter/2].paperWidth = 850;
							paperSize[counter/2].paperHeight = 1100;
						}
					}
				}
				finally
				{
					Marshal.FreeHGlobal(ptrPaper);
				}
			}
			return paperSize;
		}

		/// <summary>
		/// The maximum number of copies the printer will print. This could change with changing printer states.
		/// </summary>
		/// <value>The maximum number of copies.</value>
		public int MaxCopies
		{
			get
			{
				int maxCopies = WinSpool.DeviceCapabilities(printSetup.PrinterName, PortName,
					WinSpool.DeviceCapibilitiesFlag.MaxCopies, IntPtr.Zero, printSetup.jac.iyz);
				return maxCopies;
			}
		}

		/// <summary>
		/// Whether the printer can collate outside of the PDL.
		/// </summary>
		/// <value><c>true</c> if this instance can collate; otherwise, <c>false</c>.</value>
		public bool CanCollate
		{
			get
			{
				int canCollate = WinSpool.DeviceCapabilities(printSetup.PrinterName, PortName,
					WinSpool.DeviceCapibilitiesFlag.Collate, IntPtr.Zero, printSetup.jac.iyz);
				// Only a return value of exactly 1 counts as supporting collation; errors such as
				// -1 read as false.
				return (canCollate == 1);
			}
		}
	}
}
