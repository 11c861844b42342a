/*
 * Keeps the paper forms of the printer found by its driver in line with a page list read from an
 * XML file. Synchronize or SynchronizeWithFile reads the desired list through ReadXMLFile, which
 * finds its path with GetXmlPath, and reads the printer's current forms through ReadPtrSizes. It
 * then adds each named desired form the printer lacks and removes each printer form the list
 * lacks, matching by name only through PaperSizeItem.Equals. It writes the outcome under
 * BREWERY_REG_KEY in the current user's hive: a sync time when anything changed, and a failure
 * count on every completed run.
 */
using System; 
using System.Text; 
using System.IO; 
using System.Xml;
using System.Collections;
using System.Drawing.Printing;

using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Microsoft.Win32;

namespace Mirilix.Admin.Library.Brewery
{
    public class PageSizeConfig
    {
        /// <summary>
        /// Full path of the page XML file; it is null until GetXmlPath first resolves it, and every
        /// later call reuses it.
        /// </summary>
        private String m_sFileName; 
        private SystemPrinter m_oPrinter;
        private const string CLASS_NAME = "Printer.PageSizeConfig.";
        private const string PRINTER_NAME_KEY = "Name";
        private const string FILENAME_KEY = "File";
        private const string PRINITER_PAGE_SIZE = "Page";
        private const string PAGE_NAME_KEY = "Name";
        private const string PAGE_HEIGHT_KEY = "Height";
        private const string PAGE_WIDTH_KEY = "Width";

        /// <summary>
        /// The file path is left unresolved here; GetXmlPath fills it on first use, so the registry
        /// is read only when a sync runs.
        /// </summary>
        public PageSizeConfig(SystemPrinter pPrinter)
        {
            m_sFileName = null;
            m_oPrinter = pPrinter;
        }

        /// <summary>
        /// Builds the preset printer from BrewUtilities and syncs it; any exception on the way,
        /// including during setup, is logged and returned as -1.
        /// </summary>
        public static int Synchronize()
        {
            try
            {
                BrewUtilities oBrewery = new BrewUtilities();
                PageSizeConfig oPageSizeConfig = new PageSizeConfig(oBrewery.Printer);
                return oPageSizeConfig.SynchronizeWithFile();
            } catch(Exception e) 
            {
                AdminManager.log.Err(CLASS_NAME + "Synchronize", null, e);
                return -1;
            }
        }

        //Returns the number of changed custom page size
        public int SynchronizeWithFile()
        {
            // Failures decrement ret and successes increment changed, so the result is the change
            // count only when nothing failed, otherwise the negative failure count. For example, 3
            // adds succeed and 1 removal fails: changed is 3 and ret is -1, so the method returns
            // -1 and stores an error count of 1.
            try
            {
                int ret = 0;
                int changed = 0;
                ArrayList oArraySizeFromXML = ReadXMLFile();
                // No resolvable path or no file means there is nothing to sync, which is reported
                // as 0 changes rather than as an error.
                if (oArraySizeFromXML == null)
                    return 0;

                ArrayList oArraySizeFromPrinter = ReadPtrSizes();
                if (oArraySizeFromPrinter == null)
                    return -1;

                foreach (PaperSizeItem pp in oArraySizeFromXML)
                {
                    // ArrayList.Contains uses PaperSizeItem.Equals, so only names are compared; a
                    // form that kept its name but changed size in the XML is neither added nor
                    // removed. Entries with an empty name, such as a Page element without Name,
                    // are never added.
                    if (!oArraySizeFromPrinter.Contains(pp) && pp.Name.Length > 0)
                    {
                        if (m_oPrinter.AddForm(pp.Name, pp.Width, pp.Height))
                            ++changed;
                        else
                            --ret;
                    }
                }

                // Every printer form whose name is missing from the XML list is removed, including
                // forms the driver reports on its own, so the XML must list each form that should
                // stay.
                foreach (PaperSizeItem pp in oArraySizeFromPrinter)
                {
                    if (!oArraySizeFromXML.Contains(pp))
                    {
                        if (m_oPrinter.RemoveForm(pp.Name))
                            ++changed;
                        else
                            --ret;
                    }
                }

                // The sync time is stamped only when at least one add or remove succeeded.
                if (changed > 0)
                    SetSyncronizeTime();

                // The failure count is written on every completed run, so a run with no failures
                // resets it to 0.
                SetSyncronizeErr(Math.Abs(ret));
                if (ret == 0)
                    return changed;
                else
                    return ret;
            } catch (Exception e)
            {
                AdminManager.log.Err(CLASS_NAME + "SynchronizeWithFile", null, e);
                return -1;
            }
        }

        /// <summary>
        /// Returns null when the path can't be resolved or the file doesn't exist, otherwise the
        /// list of desired forms, which may be empty; the default page size read first decides how
        /// Letter is handled.
        /// </summary>
        private ArrayList ReadXMLFile()
        {
            string pageSizeName = SystemPrinter.GetDefaultPageSize();

            ArrayList ret = new ArrayList();

            if (GetXmlPath() == null)
                return null;

            if (File.Exists(m_sFileName))
            {
                TextReader oXmlReader = new StreamReader(m_sFileName, Encoding.UTF8);
                XmlTextReader oXMLTextReader = new XmlTextReader(oXmlReader);
                // With no resolver, DTDs and external entities that the file references are not
                // fetched.
                oXMLTextReader.XmlResolver = null;
                XmlDocument oXmlDoc = new XmlDocument();
                try
                {
                    oXmlDoc.Load(oXMLTextReader);

                    XmlNode oRoot = oXmlDoc.DocumentElement;
                    XmlNode oNameNode = oRoot.SelectSingleNode(PRINTER_NAME_KEY + "/text()");
                    string sName = oNameNode != null ? oNameNode.Value : "";
                    XmlNode oFileNode = oRoot.SelectSingleNode(FILENAME_KEY + "/text()");
                    string sFile = oFileNode != null ? oFileNode.Value : "";


                    // Only direct Page children of the root are read, and each one becomes one
                    // item.
                    XmlNodeList oPages = oRoot.SelectNodes(PRINITER_PAGE_SIZE);

                    bool hasLetter = false;
                    foreach(XmlNode node in oPages)
                    {
                        PaperSizeItem newitem = new PaperSizeItem(node);
                        // The comparison is case-sensitive, so only an entry named exactly Letter
                        // is handled here. When the default is A4, this entry is left out of the
                        // desired list, and SynchronizeWithFile then removes a Letter form it
                        // finds on the printer.
                        if(newitem.Name == SystemPrinter.FORM_NAME_LETTER)
                        {
                            //We need to make sure we dont add Letter twice, as driver and PDFRevu both already add letter
                            hasLetter = true;
                            //if the current default is A4 we skip the config version of it
                            if (pageSizeName == "A4")
                                continue;
                        }

                        if (newitem != null)
                            ret.Add(newitem);
                    }

                    // When the default is Letter and the XML has no Letter entry, one is added at
                    // 850 by 1100 hundredths of an inch, which PaperSizeItem turns into 8.5 by 11,
                    // so the removal loop keeps the printer's Letter form.
                    if (pageSizeName == SystemPrinter.FORM_NAME_LETTER && !hasLetter)
                        ret.Add(new PaperSizeItem(new PaperSize(SystemPrinter.FORM_NAME_LETTER, 850, 1100)));
                }
                finally
                {
                    // The reader is closed even when Load or a number parse throws; the exception
                    // still reaches SynchronizeWithFile, which logs it and returns -1.
                    oXMLTextReader.Close();
                }
            }
            else
                return null;

            return ret;
        }

        /// <summary>
        /// Returns the folder that holds the page file, not the file itself, and on its first call
        /// sets m_sFileName as a side effect. On any exception it logs and returns null, which
        /// ReadXMLFile treats as nothing to sync.
        /// </summary>
        public string GetXmlPath()
        {
            try
            {
                if (m_sFileName == null)
                {
                    string path = System.IO.Path.Combine(Win32Util.ProgramDataProductFolder, "Brewery\\V45\\Printer Support");
                    RegistryKey oKey = Registry.CurrentUser.OpenSubKey(BreweryConst.BREWERY_REG_KEY);
                    if (oKey != null)
                    {
                        // The PageSizeConfigFile value supplies a folder, since the file name is
                        // appended below; a non-string value makes the cast throw and the method
                        // return null.
                        path = (string)oKey.GetValue("PageSizeConfigFile", path);
                        oKey.Close();
                    }

                    m_sFileName = System.IO.Path.Combine(path, BreweryConst.FILENAME_PTR_PAGE);

                    return (path);
                }
                else
                    return (Path.GetDirectoryName(m_sFileName));
            }
            catch (Exception e)
            {
                AdminManager.log.Err(CLASS_NAME + "GetXmlPath", null, e);
                return (null);
            }
        }

        /// <summary>
        /// Lists every paper size the printer reports, looking the printer up by driver name on
        /// each call, with sizes divided by 100 the same way as the XML items.
        /// </summary>
        private ArrayList ReadPtrSizes()
        {
            ArrayList oPapers = new ArrayList(); 

            // Get printer size
            PageSettings oPs = new PageSettings();
            PrintDocument oPD = new PrintDocument();
            PrinterSettings myPrinterSettings = new PrinterSettings();

            myPrinterSettings.PrinterName = m_oPrinter.GetPrinterName();
            foreach (PaperSize oPS1 in myPrinterSettings.PaperSizes)
            {
                oPapers.Add(new PaperSizeItem(oPS1));
            }
            return oPapers;
        }

        private void SetSyncronizeTime()
        {
            try
            {
                RegistryKey oKey = Registry.CurrentUser.CreateSubKey(BreweryConst.BREWERY_REG_KEY);
                if (oKey != null)
                {
                    // Stored as a string holding the tick count of the local time.
                    oKey.SetValue("PageSizeSyncTime", DateTime.Now.Ticks.ToString());
                    oKey.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(CLASS_NAME + "SetXmlPath", null, e);
            }
        }

        private void SetSyncronizeErr(int pErrCount)
        {
            try
            {
                RegistryKey oKey = Registry.CurrentUser.CreateSubKey(BreweryConst.BREWERY_REG_KEY);
                if (oKey != null)
                {
                    // Stored as an integer value; SynchronizeWithFile passes the absolute failure
                    // count.
                    oKey.SetValue("PageSizeSyncErr", pErrCount);
                    oKey.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(CLASS_NAME + "SetXmlPath", null, e);
            }
        }

        /// <summary>
        /// One paper form, held as a name plus a width and height equal to hundredths divided by
        /// 100, so 850 becomes 8.5; equality and hashing use the name alone, compared
        /// case-sensitively.
        /// </summary>
        public class PaperSizeItem
        {
            string m_sName;
            double m_dWidth;
            double m_dHeight;

            internal PaperSizeItem(XmlNode pXmlNode)
            {
                XmlNode oNameNode = pXmlNode.SelectSingleNode("Name/text()");
                this.m_sName = oNameNode != null ? oNameNode.Value : "";

                XmlNode oHeightNode = pXmlNode.SelectSingleNode("Height/text()");
                // Parsed with the en-US number format, so a dot is the decimal separator on any
                // machine; a missing node gives 0 and malformed text throws. For example, 2100
                // becomes 21.0.
                this.m_dHeight = oHeightNode != null ? double.Parse(oHeightNode.Value, BrewUtilities.NFI) / 100.0 : 0.0;

                XmlNode oWidthNode = pXmlNode.SelectSingleNode("Width/text()");
                this.m_dWidth = oWidthNode != null ? double.Parse(oWidthNode.Value, BrewUtilities.NFI) / 100.0 : 0.0;
            }

            public PaperSizeItem(PaperSize pPaperSize)
            {
                m_sName = pPaperSize.PaperName;
                m_dHeight = pPaperSize.Height / 100.0;
                m_dWidth = pPaperSize.Width / 100.0;
            }

            internal string Name
            {
                get { return m_sName; }
            }

            internal double Width
            {
                get { return m_dWidth; }
            }
            
            internal double Height
            {
                get { return m_dHeight; }
            }

            public override bool Equals(Object obj)
            {
                if (obj is PaperSizeItem)
                {
                    PaperSizeItem p =  (PaperSizeItem)obj; 
                    return this.m_sName == p.m_sName;
                }
                return false;
            }

            public override int GetHashCode()
            {
                return (m_sName.GetHashCode()); 
            }

            /// <summary>
            /// Calls Equals on the left operand, so that operand must not be null; a null right
            /// operand yields false.
            /// </summary>
            public static bool operator ==(PaperSizeItem p1, PaperSizeItem p2)
            {
                return p1.Equals(p2);
            }

            public static bool operator !=(PaperSizeItem p1, PaperSizeItem p2)
            {
                return !p1.Equals(p2);
            }
        }
    }
}
