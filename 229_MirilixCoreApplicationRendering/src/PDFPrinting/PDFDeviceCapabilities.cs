/*
 * Queries a printer driver through the Win32 DeviceCapabilities call for its paper sizes and
 * collation support, passing the printer name, port and DEVMODE pointer from the PDFPrintSetup
 * given at construction. The port name comes from PRINTER_INFO_2 and is cached until
 * ClearPortName. The paper list is built from three pairs of calls, for paper numbers, names and
 * dimensions. In each pair the first call passes a null buffer and the second fills one unmanaged
 * buffer that all three queries reuse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Linq;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interop;
using DradeZa.Util;

namespace Mirilix.Core.Application.Rendering.PDFPrinting {
	internal class PDFDeviceCapabilities {
		private PDFPrintSetup m_oPrintSetup;
		private string m_oPortName;
        private object pageSyncObj = new object();

		public PDFDeviceCapabilities(PDFPrintSetup pPrintSetup) {
			m_oPrintSetup = pPrintSetup;
		}

		private static string GetPortName(string pPrinterName) {
			PRINTER_INFO_2 pPrinterInfo2 = DevmodeWrapper.GetPrinterInfo2(pPrinterName);
			return pPrinterInfo2.pPortName;
		}

		public string PortName {
			get {
				if (m_oPortName == null) {
					m_oPortName = GetPortName(m_oPrintSetup.PrinterName);
				}
				return m_oPortName;
			}
		}

		public void ClearPortName() {
			m_oPortName = null;
		}

		public List<PageSize> FilterPageSizes() {
			return this.PageSizes();
		}

		/// <summary>
		/// The attribute lets the AccessViolationException catch below run on .NET Framework, where
		/// corrupted-state exceptions otherwise skip managed catch blocks.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		private List<PageSize> PageSizes() {
			lock (this.pageSyncObj)
			{
                IntPtr ptrPageSizesHGLOBAL = IntPtr.Zero;
                string s = m_oPrintSetup.PrinterName;
				int iPageSizeCount = WinSpool.DeviceCapabilitiesW(
						m_oPrintSetup.PrinterName,
						PortName,
						WinSpool.DeviceCapibilitiesFlag.DC_PAPERS,
						IntPtr.Zero,
						m_oPrintSetup.m_oDevmode.m_pDevModePtr);
				// A negative count means the query failed, so an empty list is returned before any
				// buffer is allocated.
				if (iPageSizeCount < 0) {
					return new List<PageSize>();
				}
				try {
					// 128 bytes per paper fits the largest entry of the three queries: a
					// 64-character UTF-16 name, against 2 bytes for a number and 8 for a
					// width/height pair.
					ptrPageSizesHGLOBAL = Marshal.AllocHGlobal(iPageSizeCount * 128);
					iPageSizeCount = WinSpool.DeviceCapabilitiesW(
							m_oPrintSetup.PrinterName,
							PortName,
							WinSpool.DeviceCapibilitiesFlag.DC_PAPERS,
							ptrPageSizesHGLOBAL,
							m_oPrintSetup.m_oDevmode.m_pDevModePtr);

					List<PageSize> pageSizeArray = new List<PageSize>(iPageSizeCount);

					for (int iIndex = 0; iIndex < iPageSizeCount; iIndex++) {
						//get size capability number
						short paperSizeNum = Marshal.ReadInt16(ptrPageSizesHGLOBAL, (iIndex * 2));
						// A number of 0 or of 256 and above marks the size as custom; for example,
						// 9 gives a standard size and 257 a custom one.
						pageSizeArray.Add(new PageSize((paperSizeNum == 0 || paperSizeNum >= 256 ? true : false)));
						pageSizeArray[iIndex].m_iNumber = paperSizeNum;
					}

					//get the names of the available paper size
					WinSpool.DeviceCapabilitiesW(
						m_oPrintSetup.PrinterName,
						PortName,
						WinSpool.DeviceCapibilitiesFlag.DC_PAPERNAMES,
						IntPtr.Zero,
						m_oPrintSetup.m_oDevmode.m_pDevModePtr);
					WinSpool.DeviceCapabilitiesW(
						m_oPrintSetup.PrinterName,
						PortName,
						WinSpool.DeviceCapibilitiesFlag.DC_PAPERNAMES,
						ptrPageSizesHGLOBAL,
						m_oPrintSetup.m_oDevmode.m_pDevModePtr);

					AccessViolationException e = null;
					for (int iIndex = 0; iIndex < iPageSizeCount; iIndex++) {
						string pageName = string.Empty;
						try {
							// Each name sits in a fixed 64-character slot, so entry i starts at
							// byte 128 * i, and a shorter name is cut at its first null character.
							pageName = Marshal.PtrToStringUni(new IntPtr(ptrPageSizesHGLOBAL.ToInt64() + (128 * iIndex)), 64);
							int index = pageName.IndexOf('\0');
							if (index > -1)
							{
								pageName = pageName.Substring(0, index);
							}
							pageSizeArray[iIndex].m_sName = pageName;
						}
						catch (AccessViolationException ave) {
							e = ave;
							PDFUtil.Report.Err(ave, $"Access Violation occurred while allocating a managed string from page index {iIndex} and copying characters from unmanaged Unicode string into it.");
							pageSizeArray[iIndex].m_sName = string.Empty;
						}
					}

					if (e != null) {
						PDFUtil.Report.Err("Access Violation detected. Printer: " + m_oPrintSetup.PrinterName + "; Page Size Names: " + string.Join(",", pageSizeArray.Select(x => x.m_sName)) + ".");
						Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker?.GetAnalytics()?.HandledException(e, null);
					}

					//get the actual width and height of the page size in 10ths of mm 
					int iResult = 0;
					iResult = WinSpool.DeviceCapabilitiesW(m_oPrintSetup.PrinterName,
									PortName,
									WinSpool.DeviceCapibilitiesFlag.DC_PAPERSIZE,
									IntPtr.Zero,
									m_oPrintSetup.m_oDevmode.m_pDevModePtr);


					iResult = WinSpool.DeviceCapabilitiesW(m_oPrintSetup.PrinterName,
										PortName,
										WinSpool.DeviceCapibilitiesFlag.DC_PAPERSIZE,
										ptrPageSizesHGLOBAL,
										m_oPrintSetup.m_oDevmode.m_pDevModePtr);
					if (iResult == iPageSizeCount) {
						for (int iIndex = 0; iIndex < 2 * iPageSizeCount; iIndex += 2) {
							// Each entry holds two 4-byte values in tenths of a millimetre, at
							// offsets 8 * entry and 8 * entry + 4. They are rounded to hundredths
							// of an inch: 2100 / 2.54 + 0.5 = 827.25, truncated to 827.
							pageSizeArray[iIndex / 2].m_iWidth = (int)(Marshal.ReadInt32(ptrPageSizesHGLOBAL, (iIndex * 4)) / 2.54f + 0.5f);
							pageSizeArray[iIndex / 2].m_iHeight = (int)(Marshal.ReadInt32(ptrPageSizesHGLOBAL, ((iIndex + 1) * 4)) / 2.54f + 0.5f);
						}
					}
					else {
						int err = Marshal.GetLastWin32Error();
						Win32Exception ex = new Win32Exception(err);
						PDFUtil.Report.Msg(s, " PageSizeNumbers:" + iResult + " | " + err + ":" + ex.Message);
						for (int iIndex = 0; iIndex < 2 * iPageSizeCount; iIndex += 2) {
							pageSizeArray[iIndex / 2].m_iWidth = 850;
							pageSizeArray[iIndex / 2].m_iHeight = 1100;
						}
					}
					return pageSizeArray;
				}
				finally {
					Marshal.FreeHGlobal(ptrPageSizesHGLOBAL);
				}
			}
		}

		public int MaxCopies {
			get {
				PrinterSettings ps = new PrinterSettings();
				ps.PrinterName = m_oPrintSetup.PrinterName;
				return ps.MaximumCopies;
			}
		}

		public bool CanCollate {
			get {

				int iCollate = WinSpool.DeviceCapabilitiesW(m_oPrintSetup.PrinterName, PortName, WinSpool.DeviceCapibilitiesFlag.DC_COLLATE, IntPtr.Zero, m_oPrintSetup.m_oDevmode.m_pDevModePtr);
				// Only a return of exactly 1 counts as support; any other value gives false.
				return (iCollate == 1);
			}
		}
	}
}
