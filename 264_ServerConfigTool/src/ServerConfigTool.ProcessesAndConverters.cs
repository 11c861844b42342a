/*
 * Supports the process view and the converter settings of the configuration form. On the process
 * tab, a timer tick rebuilds m_oServerProcesses from running processes whose lowercase names
 * appear in m_oMatchingProcessNames. Helpers turn each process into display text: a CPU percentage
 * from the per-process times kept in m_oProcTimes, a document name parsed from a window title, and
 * an owner account name chosen by m_bWin2k. The converter handlers copy checkbox and spinner
 * values into m_oBbServiceCount and set bDirty. RefreshConvertersDisplay writes stored values back
 * with m_bRefreshing set, so those handlers leave the dirty flag alone.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using IWshRuntimeLibrary;

using Mirilix.Utilities;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.Server;
using AdvApi32 = Mirilix.Core.Utilities.Interop.AdvApi32;
using Kernel32 = Mirilix.Hydra.Job.WindowHandler.Kernel32;

namespace Server_Config_Tool
{
    /// <summary>
    /// The Server Configuration Tool is used to view and changes options that are associated
    /// with BbAdminService and Pdf Converters.  It allows a user to view what processes are
    /// running on a server, find out what files they are opening, and allows for killing
    /// runaway processes.  It also allows the managing different conversion factors used by
    /// BbAdminService to throttle the number of files converted by a particular process type.
    /// </summary>
    public partial class ServerConfigTool : System.Windows.Forms.Form
    {
        /// <summary>
        /// This method iterates over the service and gets a % CPU usage for a process.
        /// This is done by keeping a history of the CPU time since the last call API call.
        /// This can appear to be wrong if the timer is slow.
        /// </summary>
        /// <param name="pProcId"></param>
        /// <param name="pProcTimeTotal"></param>
        /// <returns></returns>
        private string GetCpuUsage(int pProcId, TimeSpan pProcTimeTotal)
        {
            int percentCpuTime;
            TimeSpan prevTime;

            // The first sight of a process stores its current total, so the difference below is
            // zero and the result is "00". Later calls measure against the total saved on the
            // previous call.
            if(m_oProcTimes.ContainsKey(pProcId) == true)
            {
                prevTime = (TimeSpan)m_oProcTimes[pProcId];
            }
            else
            {
                prevTime = pProcTimeTotal;
                m_oProcTimes.Add(pProcId, pProcTimeTotal);
            }

            TimeSpan timeSinceLast = pProcTimeTotal.Subtract(prevTime);
            // The new total is stored before the percentage is worked out, so the next tick
            // measures only the time used after this one.
            m_oProcTimes[pProcId] = pProcTimeTotal;

            // This is an approximation to the actual %CPU usage since we do not
            // know the exact amount of time between calls.
            percentCpuTime = (int)(timeSinceLast.TotalMilliseconds) / (timerProcessRefresh.Interval / 100);

            // A gap between ticks longer than the interval, or CPU time from several cores, can
            // push the figure past 100. Such values are shown as "--" rather than as a number.
            if(percentCpuTime > 100)
            {
                return "--";
            }

            // The "00" format pads single digits, so 7 is shown as "07".
            return percentCpuTime.ToString("00");
        }


        /// <summary>
        /// This method translates the title of the main Office windows in to the document
        /// name.  Since a conversion server always runs a single file at a time this heuristic
        /// works well.
        /// </summary>
        /// <param name="pApp"></param>
        /// <param name="pTitle"></param>
        /// <returns></returns>
        private string ParseDocumentName(string pApp, string pTitle)
        {
            // "N/A" is returned for an application not listed below and for a title that has no
            // "-".
            string val = "N/A";
            int endIndx;

            switch (pApp.ToLower())
            {
                case "winword":
                    // The text before the last "-" is kept, less the space in front of it. For
                    // "Report.docx - App" the last "-" is at 12, so endIndx is 11 and the result
                    // is "Report.docx".
                    if (pTitle.Contains("-") == true)
                    {
                        endIndx = pTitle.LastIndexOf("-") - 1;
                        val = pTitle.Substring(0, endIndx);
                    }
                    break;
                case "excel":
                    // The text after the first "-" and its following space is kept. For "App -
                    // Book1.xlsx" the "-" is at 4, so endIndx is 6 and the result is "Book1.xlsx".
                    if (pTitle.Contains("-") == true)
                    {
                        endIndx = pTitle.IndexOf("-") + 2;
                        val = pTitle.Substring(endIndx, pTitle.Length - endIndx);
                    }
                    break;
                case "powerpnt":
                    // The start skips the "-", a space and one more character, and the last
                    // character is dropped. For "App - [Deck.pptx]" the start is 7 and the length
                    // is 17 - 7 - 1 = 9, giving "Deck.pptx".
                    if (pTitle.Contains("-") == true)
                    {
                        endIndx = (pTitle.IndexOf("-") + 3);
                        val = pTitle.Substring(endIndx, pTitle.Length - endIndx - 1);
                    }
                    break;
                case "acad":
                    // A "-" is required, but the slice starts after the first "[" and drops the
                    // final character. The result is then reduced to a bare file name, so "App -
                    // [C:\dwg\Plan.dwg]" gives "Plan.dwg". Without a "[", IndexOf gives -1, so the
                    // slice starts at index 0.
                    if (pTitle.Contains("-") == true)
                    {
                        endIndx = pTitle.IndexOf("[") + 1;
                        val = pTitle.Substring(endIndx, pTitle.Length - endIndx - 1);
                        val = Path.GetFileName(val);
                    }
                    break;
                case "sldworks":
                    // The same slicing as the powerpnt case is used: it skips three characters
                    // from the first "-" and drops the trailing character.
                    if (pTitle.Contains("-") == true)
                    {
                        endIndx = pTitle.IndexOf("-") + 3;
                        val = pTitle.Substring(endIndx, pTitle.Length - endIndx - 1);
                    }
                    break;
            }
            return val;
        }

        /// <summary>
        /// This method determines if a process is running as GUEST, SYSTEM, or
        /// NETWORK_SERVICE.  These are the three user accounts that we expect
        /// BbAdminService and its children processes server to run as.
        /// 
        /// There are two ways of getting the user name, and the method used
        /// depends upon the running OS.
        /// </summary>
        /// <param name="pProcId"></param>
        /// <returns></returns>
        private string GetProcessUsername(int pProcId)
        {
            IntPtr hProcess = IntPtr.Zero;
            IntPtr hProcToken = IntPtr.Zero;
            IntPtr pBuffer = IntPtr.Zero;
            IntPtr pSid = IntPtr.Zero;

            // 256 bytes is the buffer size offered to GetTokenInformation. The call also writes
            // the needed length back into bufLength.
            int bufLength = 256;

            int szName = 0;
            int szDomain = 0;
            int eUse = 0;

            StringBuilder name = null;
            StringBuilder domain = null;

            AdvApi32.TOKEN_USER tkUser;


            try
            {
                // On this path the owner is read from the process token. The Sid pointer taken
                // from TOKEN_USER points inside pBuffer, so pBuffer must stay allocated until
                // LookupAccountSid has finished. The finally block frees it only after that point.
                if(m_bWin2k == true)
                {
                    hProcess = Kernel32.OpenProcess(Kernel32.OpenProcessEnum.PROCESS_QUERY_INFORMATION,
                                                       false, (uint)pProcId);

                    // Each failure returns "_unknown_" from inside the try, and the finally block
                    // still closes the handles and frees the buffer.
                    if (AdvApi32.OpenProcessToken(hProcess,
                                                 AdvApi32.TOKEN_DESIRED_ACCESS.TOKEN_QUERY,
                                                 ref hProcToken) == 0)
                    {
                        Marshal.GetLastWin32Error();
                        return "_unknown_";
                    }

                    pBuffer = Marshal.AllocHGlobal(bufLength);
                    if (AdvApi32.GetTokenInformation(hProcToken,
                                                    AdvApi32.TOKEN_INFORMATION_CLASS.TokenUser,
                                                    pBuffer, bufLength, ref bufLength) == 0)
                    {
                        Marshal.GetLastWin32Error();
                        return "_unknown_";
                    }

                    tkUser = (AdvApi32.TOKEN_USER)Marshal.PtrToStructure(pBuffer, typeof(AdvApi32.TOKEN_USER));
                    pSid = tkUser.User.Sid;
                }
                else
                {
                    // WinXPGetSid returns its own HGlobal copy of the Sid, or IntPtr.Zero. The
                    // pointer is stored in pBuffer as well so that the finally block frees it.
                    pBuffer = pSid = WinXPGetSid(pProcId);
                }

                // Get the lengths the first time to size the buffers
                AdvApi32.LookupAccountSid(null, pSid, name, ref szName, domain, ref szDomain, ref eUse);

                // The first LookupAccountSid call, made with null builders, only reports the
                // required sizes in szName and szDomain. Those sizes are used here to allocate the
                // builders for the second call.
                name = new StringBuilder(szName);
                domain = new StringBuilder(szDomain);

                // The domain is looked up as well, but only the account name is returned.
                if (AdvApi32.LookupAccountSid(null, pSid, name, ref szName, domain, ref szDomain, ref eUse) == 0)
                {
                    Marshal.GetLastWin32Error();
                    return "_unknown_";
                }
            }
            catch { }
            finally
            {
                // Clean up any memory allocated
                try
                {
                    // On the non-Win2k path, hProcess and hProcToken stay IntPtr.Zero, and pBuffer
                    // holds the copied Sid.
                    // The inner catch keeps a cleanup failure from replacing the result.
                    Kernel32.CloseHandle(hProcess);
                    Kernel32.CloseHandle(hProcToken);
                    Marshal.FreeHGlobal(pBuffer);
                }
                catch { }
            }

            // name is still null when an exception was swallowed before the builders were created.
            // In that case the result is the same "_unknown_" text that the early returns give.
            if (name == null)
            {
                return "_unknown_";
            }

            return name.ToString();
        }


        /// <summary>
        /// Outside of Win2K the process owner is not read from the process token.
        /// Instead this method gets the Sid of a process from the terminal services
        /// process list.
        /// </summary>
        /// <param name="pProcID"></param>
        /// <returns></returns>
        private IntPtr WinXPGetSid(int pProcID)
        {
            // pHoldPtr is advanced through the array while pHoldPtr2 keeps its start. The finally
            // block passes pHoldPtr2 to WTSFreeMemory because that is the address the array was
            // returned at.
            IntPtr hWtsSvr = IntPtr.Zero;
            IntPtr pHoldPtr = IntPtr.Zero;
            IntPtr pHoldPtr2 = IntPtr.Zero;

            try
            {
                WtsApi32.WTSProcessInfo info;

                uint iCount = 0;
                int structSize = 0;

                // The server handle is opened on the local machine's own name, so only processes
                // on this machine are listed.
                hWtsSvr = WtsApi32.WTSOpenServer(Environment.MachineName);

                if (hWtsSvr == IntPtr.Zero)
                {
                    Console.WriteLine(Marshal.GetLastWin32Error());
                    return IntPtr.Zero;
                }

                // On success, pHoldPtr points to iCount WTSProcessInfo records laid out one after
                // another. The loop reads each record and then steps forward by its marshalled
                // size.
                if (WtsApi32.WTSEnumerateProcesses(hWtsSvr, 0, 1, ref pHoldPtr, ref iCount))
                {
                    pHoldPtr2 = pHoldPtr;

                    for (int i = 0; i < iCount; i++)
                    {
                        info = (WtsApi32.WTSProcessInfo)Marshal.PtrToStructure(pHoldPtr,
                                                            typeof(WtsApi32.WTSProcessInfo));

                        structSize = Marshal.SizeOf(info);
                        pHoldPtr = new IntPtr(pHoldPtr.ToInt64() + structSize);

                        if (info.ProcessId == pProcID)
                        {
                            // A Sid is 8 bytes of header, with its sub-authority count in byte 1,
                            // followed by 4 bytes per sub-authority. A count of 5 gives 28 bytes.
                            int sidLength = 8 + 4 * Marshal.ReadByte(info.pUserSid, 1);
                            byte[] sidBytes = new byte[sidLength];
                            // pUserSid points into the array that the finally block frees. The
                            // bytes are therefore copied into a new HGlobal, which the caller must
                            // free.
                            Marshal.Copy(info.pUserSid, sidBytes, 0, sidLength);
                            IntPtr pSidCopy = Marshal.AllocHGlobal(sidLength);
                            Marshal.Copy(sidBytes, 0, pSidCopy, sidLength);
                            return pSidCopy;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                WtsApi32.WTSFreeMemory(pHoldPtr2);
                WtsApi32.WTSCloseServer(hWtsSvr);
            }

            // A failed enumeration, an exception, or a process id missing from the list all end
            // here with IntPtr.Zero.
            return IntPtr.Zero;
        }

        /// <summary>
        /// This is the method that gets call the timer.  It returns all of the "important"
        /// processes that are running for us to display.
        /// </summary>
        private void GetProcesses()
        {
            try
            {
                // The list is cleared first, so any process that has exited since the last tick
                // drops out of it. An exception during the scan is swallowed and can leave only
                // part of the list filled.
                m_oServerProcesses.Clear();
                Process[] tmpSvaeProcs = Process.GetProcesses();

                foreach (Process proc in tmpSvaeProcs)
                {
                    // ProcessName has no ".exe" extension. After lowering, it must match an entry
                    // in m_oMatchingProcessNames exactly.
                    string procName = proc.ProcessName.ToLower();
                    if (m_oMatchingProcessNames.Contains(procName) == true)
                    {
                        m_oServerProcesses.Add(proc);
                    }
                }
            }
            catch
            {
            }
        }

        private void timerProcessRefresh_Tick(object sender, EventArgs e)
        {
            // Process scanning runs only while the process tab is visible. The list is rebuilt
            // before RefreshProcessList reads it.
            if (tabControlConfig.SelectedTab == tabPageProcesses)
            {
                GetProcesses();
                RefreshProcessList();
            }
        }

        #region Checkbox/NumericUpDown changes
        /// <summary>
        /// m_bRefreshing is true while RefreshConvertersDisplay sets Checked, so only user clicks
        /// mark m_oBbServiceCount dirty. Unchecking stores 0, and RefreshConvertersDisplay reads a
        /// count of 0 back as unchecked. The Enabled line sits outside the guard so that the
        /// spinner follows the box during a refresh too.
        /// </summary>
        private void checkBoxBbServiceAcad_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                if (checkBoxBbServiceAcad.Checked == true)
                {
                    m_oBbServiceCount.AutoCAD = (int)this.numericUpDownBbServiceAcad.Value;
                }
                else
                {
                    m_oBbServiceCount.AutoCAD = 0;
                }
            }

            numericUpDownBbServiceAcad.Enabled = this.checkBoxBbServiceAcad.Checked;
        }

        /// <summary>
        /// Follows the same pattern as the AutoCAD checkbox, applied to the Solidworks count.
        /// </summary>
        private void checkBoxBbServiceSolidworks_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                if (checkBoxBbServiceSolidworks.Checked == true)
                {
                    m_oBbServiceCount.Solidworks = (int)this.numericUpDownBbServiceSolidWorks.Value;
                }
                else
                {
                    m_oBbServiceCount.Solidworks = 0;
                }
            }

            numericUpDownBbServiceSolidWorks.Enabled = this.checkBoxBbServiceSolidworks.Checked;
        }

        private void checkBoxBbServiceWord_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                if (checkBoxBbServiceWord.Checked == true)
                {
                    m_oBbServiceCount.Word = (int)this.numericUpDownBbServiceWord.Value;
                }
                else
                {
                    m_oBbServiceCount.Word = 0;
                }
            }

            numericUpDownBbServiceWord.Enabled = this.checkBoxBbServiceWord.Checked;
        }

        private void checkBoxBbServiceExcel_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                if (checkBoxBbServiceExcel.Checked == true)
                {
                    m_oBbServiceCount.Excel = (int)this.numericUpDownBbServiceExcel.Value;
                }
                else
                {
                    m_oBbServiceCount.Excel = 0;
                }
            }

            numericUpDownBbServiceExcel.Enabled = this.checkBoxBbServiceExcel.Checked;
        }

        private void checkBoxBbServicePowerpoint_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                if (checkBoxBbServicePowerpoint.Checked == true)
                {
                    m_oBbServiceCount.Powerpoint = (int)this.numericUpDownBbServicePowerpoint.Value;
                }
                else
                {
                    m_oBbServiceCount.Powerpoint = 0;
                }
            }

            numericUpDownBbServicePowerpoint.Enabled = this.checkBoxBbServicePowerpoint.Checked;
        }

        private void checkBoxBbServiceDwf_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                if (checkBoxBbServiceDwf.Checked == true)
                {
                    m_oBbServiceCount.Dwf = (int)this.numericUpDownBbServiceDwf.Value;
                }
                else
                {
                    m_oBbServiceCount.Dwf = 0;
                }
            }

            numericUpDownBbServiceDwf.Enabled = this.checkBoxBbServiceDwf.Checked;
        }

        private void checkBoxBbServiceImage_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                if (checkBoxBbServiceImage.Checked == true)
                {
                    m_oBbServiceCount.Image = (int)this.numericUpDownBbServiceImage.Value;
                }
                else
                {
                    m_oBbServiceCount.Image = 0;
                }
            }

            numericUpDownBbServiceImage.Enabled = this.checkBoxBbServiceImage.Checked;
        }

        /// <summary>
        /// The Postscript count pairs with the spinner named numericUpDownBbServicePs.
        /// </summary>
        private void checkBoxBbServicePostscript_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                if (checkBoxBbServicePostscript.Checked == true)
                {
                    m_oBbServiceCount.Postscript = (int)this.numericUpDownBbServicePs.Value;
                }
                else
                {
                    m_oBbServiceCount.Postscript = 0;
                }
            }

            numericUpDownBbServicePs.Enabled = this.checkBoxBbServicePostscript.Checked;
        }

        private void checkBoxBbServiceMime_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                if (checkBoxBbServiceMime.Checked == true)
                {
                    m_oBbServiceCount.Mime = (int)this.numericUpDownBbServiceMime.Value;
                }
                else
                {
                    m_oBbServiceCount.Mime = 0;
                }
            }

            numericUpDownBbServiceMime.Enabled = this.checkBoxBbServiceMime.Checked;
        }

        /// <summary>
        /// A spinner is disabled while its checkbox is clear, so user changes arrive only for
        /// checked types. A value of 0 written here will show as unchecked on the next refresh.
        /// </summary>
        private void numericUpDownBbServiceAcad_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                m_oBbServiceCount.AutoCAD = (int)numericUpDownBbServiceAcad.Value;
            }
        }

        private void numericUpDownBbServiceSolidWorks_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                m_oBbServiceCount.Solidworks = (int)numericUpDownBbServiceSolidWorks.Value;
            }
        }

        private void numericUpDownBbServiceWord_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                m_oBbServiceCount.Word = (int)numericUpDownBbServiceWord.Value;
            }
        }

        private void numericUpDownBbServiceExcel_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                m_oBbServiceCount.Excel = (int)numericUpDownBbServiceExcel.Value;
            }
        }

        private void numericUpDownBbServicePowerpoint_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                m_oBbServiceCount.Powerpoint = (int)numericUpDownBbServicePowerpoint.Value;
            }
        }

        private void numericUpDownBbServiceDwf_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                m_oBbServiceCount.Dwf = (int)numericUpDownBbServiceDwf.Value;
            }
        }

        private void numericUpDownBbServiceImage_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                m_oBbServiceCount.Image = (int)numericUpDownBbServiceImage.Value;
            }
        }

        private void numericUpDownBbServicePs_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                m_oBbServiceCount.Postscript = (int)numericUpDownBbServicePs.Value;
            }
        }

        /// <summary>
        /// Follows the same guard and dirty marking as the other spinner handlers, applied to the
        /// Mime count.
        /// </summary>
        private void numericUpDownBbServiceMime_ValueChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing == false)
            {
                m_oBbServiceCount.bDirty = true;
                m_oBbServiceCount.Mime = (int)numericUpDownBbServiceMime.Value;
            }
        }
        #endregion Checkbox/NumericUpDown changes

        /// <summary>
        /// This method reads in the configuration options specific to the Converter tab, and then
        /// updates the UI with the appropriate values.
        /// </summary>
        private void RefreshConvertersDisplay()
        {
            // The flag stays set while every control below is assigned. This stops the
            // CheckedChanged and ValueChanged handlers from marking m_oBbServiceCount dirty or
            // overwriting its counts.
            m_bRefreshing = true;

            // Refresh the kill application settings
            checkBoxKillAcad.Checked = acadConfig.killApp;
            checkBoxKillSw.Checked = sldworksConfig.killApp;
            checkBoxKillWord.Checked = winwordConfig.killApp;
            checkBoxKillExcel.Checked = excelConfig.killApp;
            checkBoxKillPpt.Checked = powerpntConfig.killApp;

            // The checkboxes are set before the spinners, so their handlers have already updated
            // Enabled by the time the values are assigned.
            checkBoxBbServiceAcad.Checked = (m_oBbServiceCount.AutoCAD != 0);
            checkBoxBbServiceSolidworks.Checked = (m_oBbServiceCount.Solidworks != 0);
            checkBoxBbServiceWord.Checked = (m_oBbServiceCount.Word != 0);
            checkBoxBbServiceExcel.Checked = (m_oBbServiceCount.Excel != 0);
            checkBoxBbServicePowerpoint.Checked = (m_oBbServiceCount.Powerpoint != 0);
            checkBoxBbServiceDwf.Checked = (m_oBbServiceCount.Dwf != 0);
            checkBoxBbServiceImage.Checked = (m_oBbServiceCount.Image != 0);
            checkBoxBbServicePostscript.Checked = (m_oBbServiceCount.Postscript != 0);
            checkBoxBbServiceMime.Checked = (m_oBbServiceCount.Mime != 0);

            // These reload spinners take their values from the per-application configs, not from
            // m_oBbServiceCount.
            numericUpDownAutoCAD.Value = acadConfig.conversionBeforeReload;
            numericUpDownSolidWorks.Value = sldworksConfig.conversionBeforeReload;
            numericUpDownWord.Value = winwordConfig.conversionBeforeReload;
            numericUpDownExcel.Value = excelConfig.conversionBeforeReload;
            numericUpDownPowerpoint.Value = powerpntConfig.conversionBeforeReload;

            // A spinner is loaded only when its type is checked. An unchecked type keeps whatever
            // value its spinner already showed, because the stored count is 0.
            if (checkBoxBbServiceAcad.Checked == true)
            {
                numericUpDownBbServiceAcad.Value = m_oBbServiceCount.AutoCAD;
            }

            if (checkBoxBbServiceSolidworks.Checked == true)
            {
                numericUpDownBbServiceSolidWorks.Value = m_oBbServiceCount.Solidworks;
            }

            if (checkBoxBbServiceWord.Checked == true)
            {
                numericUpDownBbServiceWord.Value = m_oBbServiceCount.Word;
            }

            if (checkBoxBbServiceExcel.Checked == true)
            {
                numericUpDownBbServiceExcel.Value = m_oBbServiceCount.Excel;
            }

            if (checkBoxBbServicePowerpoint.Checked == true)
            {
                numericUpDownBbServicePowerpoint.Value = m_oBbServiceCount.Powerpoint;
            }

            if (checkBoxBbServiceDwf.Checked == true)
            {
                numericUpDownBbServiceDwf.Value = m_oBbServiceCount.Dwf;
            }

            if (checkBoxBbServiceImage.Checked == true)
            {
                numericUpDownBbServiceImage.Value = m_oBbServiceCount.Image;
            }

            if (checkBoxBbServicePostscript.Checked == true)
            {
                numericUpDownBbServicePs.Value = m_oBbServiceCount.Postscript;
            }

            if (checkBoxBbServiceMime.Checked == true)
            {
                numericUpDownBbServiceMime.Value = m_oBbServiceCount.Mime;
            }

            // The flag is cleared only when the method reaches its end, so every control
            // assignment above runs with it set.
            m_bRefreshing = false;
        }

        #region Win Form Controls
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only on an explicit dispose. After that, the
            // base form disposes its own controls.
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }
        #endregion Win Form Controls
    }
}
