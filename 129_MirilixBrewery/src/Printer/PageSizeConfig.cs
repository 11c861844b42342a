/*
 * Keeps a printer's paper forms in step with an XML file named prtPages.xml, comparing sizes by
 * name only. SavePageSizesToFile writes the printer's current paper sizes into that file.
 * SynchronizeWithFile, also reached through the static Synchronize, reads the file, adds forms the
 * printer lacks and removes forms the file lacks. The file's folder comes from a current-user
 * registry value or a ProgramData default and is cached in m_sFileName by GetXmlPath. A sync's
 * last change time and failure count are kept in the registry, and a nonzero failure count blocks
 * saving.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.IO;
using System.Xml;
using Mirilix.Admin.Library.Brewery; // SystemPrinter and BrewUtilities (099_MirilixAdminLibrary, compiled in the core)

namespace Mirilix.Brewery.Printer
{
    public class PageSizeConfig
    {
        /// <summary>
        /// Prefix for the method names written to the log.
        /// </summary>
        private const string CLASS_NAME = "Printer.PageSizeConfig.";
        private string m_sFileName;
        private Mirilix.Admin.Library.Brewery.SystemPrinter m_oPrinter;

        private const string PRINTER_DATA = "Printer";
        private const string PRINTER_NAME_KEY = "Name";
        private const string FILENAME_KEY = "File";

        /// <summary>
        /// Element name of each paper size entry in the XML file.
        /// </summary>
        private const string PRINITER_PAGE_SIZE = "Page";
        private const string PAGE_NAME_KEY = "Name";
        private const string PAGE_HEIGHT_KEY = "Height";
        private const string PAGE_WIDTH_KEY = "Width";

        /// <summary>
        /// One paper size in inches: sizes from the printer and from the file both arrive in
        /// hundredths of an inch and are divided by 100, so Letter's 850 by 1100 becomes 8.5 by 11.
        /// </summary>
        public class PaperSizeItem
        {
            string m_sName;
            double m_dWidth;
            double m_dHeight;
            /// <summary>
            /// Missing child elements give an empty name or a zero size rather than an error;
            /// numbers are parsed with Utilities.NFI, the same format used when the file is
            /// written.
            /// </summary>
            internal PaperSizeItem(XmlNode pXmlNode)
            {
                XmlNode oNode;

                oNode = pXmlNode.SelectSingleNode("Name/text()");
                m_sName = (oNode != null) ? oNode.Value : "";

                oNode = pXmlNode.SelectSingleNode("Height/text()");
                m_dHeight = (oNode != null) ? double.Parse(oNode.Value, Utilities.NFI) / 100.0 : 0.0;

                oNode = pXmlNode.SelectSingleNode("Width/text()");
                m_dWidth = (oNode != null) ? double.Parse(oNode.Value, Utilities.NFI) / 100.0 : 0.0;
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
            /// <summary>
            /// Equality compares names only, case-sensitively, so two sizes with the same name but
            /// different dimensions are equal; the Contains calls in SynchronizeWithFile rely on
            /// this.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is PaperSizeItem)
                {
                    PaperSizeItem o = (PaperSizeItem)obj;
                    return this.m_sName == o.m_sName;
                }
                return false;
            }

            public override int GetHashCode()
            {
                return m_sName.GetHashCode();
            }

		    public static bool operator==(PaperSizeItem p1, PaperSizeItem p2)
		    {
			    return p1.Equals(p2);
		    }
		    public static bool operator!=(PaperSizeItem p1, PaperSizeItem p2)
		    {
			    return !p1.Equals(p2);
		    }
	    }


        /// <summary>
        /// The file name stays null until GetXmlPath or SetXmlPath fills it.
        /// </summary>
        public PageSizeConfig(Mirilix.Admin.Library.Brewery.SystemPrinter pPrinter)
        {
            m_sFileName = null;
            m_oPrinter = pPrinter;
        }
        /// <summary>
        /// Returns the folder, not the file. On the first call the folder is the registry value
        /// PageSizeConfigFile, with the ProgramData default passed as its fallback, and m_sFileName
        /// is set to prtPages.xml inside it. Later calls derive the folder from m_sFileName. Errors
        /// are logged and give null.
        /// </summary>
        public string GetXmlPath()
        {
            try
            {
                if (m_sFileName == null)
                {
                    string sPath = Path.Combine(Core.Utilities.Win32Util.ProgramDataProductFolder, @"Brewery\V45\Printer Support");
                    IBBRegistryKey oBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(BreweryConst.BREWERY_REG_KEY);
                    if (oBBRegistryKey != null)
                    {
                        sPath = (string)oBBRegistryKey.GetValue("PageSizeConfigFile", sPath);			// get our key
                        oBBRegistryKey.Close();
                    }
                    m_sFileName = Path.Combine(sPath, "prtPages.xml");
                    return sPath;
                }
                else
                {
                    return Path.GetDirectoryName(m_sFileName);
                }
            }
            catch (Exception e)
            {
                PsDoc.Log.Err(CLASS_NAME + "GetXmlPath", null, e);
            }
            return null;
        }
        /// <summary>
        /// The registry override is written only when the folder differs from the default by exact
        /// string comparison; the in-memory file name is updated either way.
        /// </summary>
        void SetXmlPath(string pPath)
        {
	        try
	        {
                m_sFileName = Path.Combine(pPath, "prtPages.xml");
                string sPath = Path.Combine(Core.Utilities.Win32Util.ProgramDataProductFolder, @"Brewery\V45\Printer Support");
                if (pPath != sPath)
                {
                    IBBRegistryKey oBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BreweryConst.BREWERY_REG_KEY);
                    if (oBBRegistryKey != null)
                    {
                        oBBRegistryKey.SetValue("PageSizeConfigFile", pPath);
                        oBBRegistryKey.Close();
                    }
                }
	        }
	        catch ( Exception e )
	        {
		        PsDoc.Log.Err( CLASS_NAME + "SetXmlPath", null, e);
	        }
        }

        /// <summary>
        /// Reads the tick string written by SetSyncronizeTime, with "0" as the fallback passed to
        /// GetValue; a missing key gives 0, and any parse or registry failure is logged and also
        /// returns 0.
        /// </summary>
        static public long GetSyncronizeTime()
        {
	        try
	        {
		        long dwTime = 0;
                IBBRegistryKey oBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(BreweryConst.BREWERY_REG_KEY);
                if (oBBRegistryKey != null)
                {
                    dwTime = long.Parse((string)oBBRegistryKey.GetValue("PageSizeSyncTime", "0"));               // get our key
                    oBBRegistryKey.Close();
                }
		        return dwTime;
	        }
	        catch ( Exception e )
	        {
		        PsDoc.Log.Err( CLASS_NAME + "SetXmlPath", null, e);
	        }
	        return 0;
        }
        void SetSyncronizeTime()
        {
	        try
	        {
                IBBRegistryKey oBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BreweryConst.BREWERY_REG_KEY);
                if (oBBRegistryKey != null)
                {
                    oBBRegistryKey.SetValue("PageSizeSyncTime", DateTime.Now.Ticks.ToString());
                    oBBRegistryKey.Close();
                }
	        }
	        catch ( Exception e )
	        {
		        PsDoc.Log.Err( CLASS_NAME + "SetXmlPath", null, e);
	        }
        }
        /// <summary>
        /// Reads the failure count stored by SetSyncronizeErr; the key is closed even when the read
        /// throws, and any failure, including a value that is not a boxed int, is logged and yields
        /// 0.
        /// </summary>
        int GetSyncronizeErr()
        {
	        try
	        {
		        int dwErr = 0;
                IBBRegistryKey oBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(BreweryConst.BREWERY_REG_KEY);
                if (oBBRegistryKey != null)
                {
                    try
                    {
                        dwErr = (int)oBBRegistryKey.GetValue("PageSizeSyncErr");               // get our key
                    }
                    finally
                    {
                        oBBRegistryKey.Close();
                    }
                    return dwErr;
                }
	        }
	        catch ( Exception e )
	        {
		        PsDoc.Log.Err( CLASS_NAME + "SetXmlPath", null, e);
	        }
	        return 0;
        }
        /// <summary>
        /// Stored as an int, matching the cast in GetSyncronizeErr.
        /// </summary>
        void SetSyncronizeErr(int pErrCount)
        {
	        try
	        {
                IBBRegistryKey oBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BreweryConst.BREWERY_REG_KEY);
                if (oBBRegistryKey != null)
                {
                    oBBRegistryKey.SetValue("PageSizeSyncErr", pErrCount);
                    oBBRegistryKey.Close();
                }
	        }
	        catch ( Exception e )
	        {
		        PsDoc.Log.Err( CLASS_NAME + "SetXmlPath", null, e);
	        }
        }

        /// <summary>
        /// Builds a config for the printer BrewUtilities reports and runs SynchronizeWithFile; an
        /// exception becomes -1.
        /// </summary>
        static public int Synchronize()
        {
	        try
	        {
		        // Init our config to the system printer
                BrewUtilities util = new BrewUtilities();
		        PageSizeConfig aConfig = new PageSizeConfig( util.Printer );

		        // Start our sync with the file
		        return aConfig.SynchronizeWithFile();
	        }
	        catch( Exception e )
	        {
                PsDoc.Log.Err(CLASS_NAME + "Synchronize", null, e);
		        return -1;
	        }
        }
        /// <summary>
        /// Only the folder of pFileName is used; the file written is always prtPages.xml inside it.
        /// Saving is refused while a previous sync recorded failures, and returns false if the
        /// printer name is empty or any step throws.
        /// </summary>
        public bool SavePageSizesToFile(string pFileName)
        {
	        try
	        {
		        // If the error count is greater than 0 then we don't save
		        if ( GetSyncronizeErr() > 0 )
			        return false;

                // let's see if something changed and we have a new path.
		        SetXmlPath( Path.GetDirectoryName(pFileName) );

		        // if the file name is empty then we are in trouble.
		        if ( m_sFileName == null || m_sFileName.Length == 0 )
			        return false;

		        // Get the name of the printer we want to save
		        string sPrinter = m_oPrinter.GetPrinterName();
		        if ( sPrinter.Length == 0 )
			        return false;

		        PageSettings pPageSettings = new PageSettings();
		        PrintDocument pPrintDocument = new PrintDocument();
		        PrinterSettings pPrinterSettings = new PrinterSettings();
		        // Naming the printer makes PaperSizes list that printer's sizes.
		        pPrinterSettings.PrinterName = sPrinter;

		        // An existing file is overwritten; the writer is closed in finally even if writing
		        // fails.
		        XmlTextWriter pWriter = new XmlTextWriter( m_sFileName , System.Text.Encoding.UTF8 );
		        try
		        {
        			// This will be a native file so we want it formatted
			        pWriter.Formatting = Formatting.Indented;
			        pWriter.Indentation = 2;
			        pWriter.WriteStartDocument();
			        pWriter.WriteStartElement( PRINTER_DATA );

			        pWriter.WriteElementString( PRINTER_NAME_KEY, sPrinter );
			        pWriter.WriteElementString( FILENAME_KEY, m_sFileName );

                    foreach (PaperSize aSize in pPrinterSettings.PaperSizes)
			        {
				        pWriter.WriteStartElement( PRINITER_PAGE_SIZE );			// the pge element

				        pWriter.WriteElementString( PRINTER_NAME_KEY, aSize.PaperName );
                        // Raw hundredths of an inch are written; PaperSizeItem divides by 100 when
                        // reading them back.
                        pWriter.WriteElementString(PAGE_HEIGHT_KEY, aSize.Height.ToString(Utilities.NFI));
                        pWriter.WriteElementString(PAGE_WIDTH_KEY, aSize.Width.ToString(Utilities.NFI));

        				pWriter.WriteEndElement();						// end the page element
			        }

			        pWriter.WriteEndElement();
			        pWriter.WriteEndDocument();
		        }
		        finally
		        {
			        pWriter.Close();
		        }

		        // We changed the syncronization file
		        SetSyncronizeTime();
		        return true;
	        }
	        catch (Exception e)
	        {
                PsDoc.Log.Err(CLASS_NAME + "Save", null, e);
	        }

	        return false;
        }
        /// <summary>
        /// Returns null when the folder cannot be resolved or the file does not exist, which
        /// SynchronizeWithFile treats as nothing to do. Entries become PaperSizeItem objects with
        /// two adjustments tied to the system default size: with A4, Letter entries are dropped;
        /// with Letter and no Letter entry in the file, an 8.5 by 11 Letter is added.
        /// </summary>
        ArrayList ReadXMLFile()
        {
            string paperSize = Mirilix.Admin.Library.Brewery.SystemPrinter.GetDefaultPageSize();
	        ArrayList oPaperSizeItems = new ArrayList();

	        // read in our XML file
	        if ( GetXmlPath() == null )
		        return null;

	        // We only ever save our printers to the Brewery setting path
	        if ( File.Exists( m_sFileName ) )
	        {
		        TextReader pTextReader = new StreamReader(m_sFileName, System.Text.Encoding.UTF8);
		        XmlTextReader pReader = new XmlTextReader( pTextReader );
		        // With no resolver, external DTDs and entities referenced by the file are not
		        // fetched.
		        pReader.XmlResolver = null;
        		XmlDocument pDoc = new XmlDocument();
		        try
		        {
			        pDoc.Load( pReader );

			        XmlNode oRoot = pDoc.DocumentElement;

			        XmlNode nodeValue = oRoot.SelectSingleNode( PRINTER_NAME_KEY + "/text()" ) as XmlNode;
			        string sPrinterName = (nodeValue != null) ? nodeValue.Value : "";

			        nodeValue = oRoot.SelectSingleNode( FILENAME_KEY + "/text()" ) as XmlNode;
			        string sFileName = (nodeValue != null) ? nodeValue.Value : "";

                    XmlNodeList oXmlNodeList = oRoot.SelectNodes( PRINITER_PAGE_SIZE );
			        bool lLetterExist = false;
			        foreach( XmlNode oChildNode in oXmlNodeList )
			        {
				        PaperSizeItem oItem = new PaperSizeItem( oChildNode );

				            // when the computer default paper size is A4 we 
				            // leave the letter size out
				        if ( oItem.Name == "Letter" )
				        {
					        lLetterExist = true;
					        if( paperSize == "A4" )
						        continue;
				        }
				        if ( oItem != null )
					        oPaperSizeItems.Add( oItem );
			        }

			        // add the required size to make sure it existing
			        if( paperSize == "Letter" && !lLetterExist )
				        oPaperSizeItems.Add( new PaperSizeItem( new PaperSize("Letter", 850, 1100 )));
		        }
		        finally
		        {
			        pReader.Close();
		        }
	        }
	        else
	        {
		        return null;
	        }
	        return oPaperSizeItems;
        }
        ArrayList ReadPtrSizes()
        {
	        ArrayList oPaperSizeItems = new ArrayList();
	        PageSettings pPageSettings = new PageSettings();
	        PrintDocument pPrintDocument = new PrintDocument();
	        PrinterSettings pPrinterSettings = new PrinterSettings();
	        pPrinterSettings.PrinterName = m_oPrinter.GetPrinterName();

            foreach (PaperSize aSize in pPrinterSettings.PaperSizes)
		        oPaperSizeItems.Add( new PaperSizeItem(aSize));

	        return oPaperSizeItems;
        }
        /// <summary>
        /// Returns 0 when there is no file, a positive count of forms added or removed when all
        /// succeed, or minus the number of failed form operations. Three forms added and one
        /// removal failing give dwChanges 3 and dwErr -1, so the time is recorded, 1 is stored as
        /// the error count and -1 is returned. With no file the stored error count is left as it
        /// was.
        /// </summary>
        public int SynchronizeWithFile()
        {
	        try
	        {
		        // if there is not a file then return 0
		        ArrayList oPaperSizeXMLItems = ReadXMLFile();
		        if ( oPaperSizeXMLItems == null )
			        return 0;

		        ArrayList oPaperSizeItems = ReadPtrSizes();
		        if ( oPaperSizeItems == null )
			        return -1;

		        int dwErr = 0;
		        int dwChanges = 0;
		        foreach( PaperSizeItem oPaperSizeItem in oPaperSizeXMLItems)
		        {
			        // Forms in the file but not on the printer are added, skipping nameless
			        // entries; width and height are passed in inches.
			        if( !oPaperSizeItems.Contains( oPaperSizeItem ) && oPaperSizeItem.Name.Length > 0 )
			        {
				        if ( m_oPrinter.AddForm( oPaperSizeItem.Name, oPaperSizeItem.Width, oPaperSizeItem.Height ) )
					        dwChanges++;
				        else
					        dwErr--;
			        }	
		        }
		        foreach( PaperSizeItem oPaperSizeItem in oPaperSizeItems)
		        {
			        // Any printer form absent from the file's list is removed; with an A4 default
			        // this includes a printer's Letter form, since ReadXMLFile drops Letter
			        // entries.
			        if( !oPaperSizeXMLItems.Contains( oPaperSizeItem ) )
			        {
				        if ( m_oPrinter.RemoveForm( oPaperSizeItem.Name ))
					        dwChanges++;
				        else
					        dwErr--;
			        }
		        }

		        // The sync time moves only when at least one form changed.
		        if ( dwChanges > 0 )
			        SetSyncronizeTime();

		        SetSyncronizeErr( Math.Abs( dwErr ));
		        if ( dwErr == 0 )
			        return dwChanges;
		        else
			        return dwErr;
	        }
	        catch(Exception e )
	        {
		        PsDoc.Log.Err( CLASS_NAME + "SynchronizeWithFile" , null, e);
	        }
	        return -1;
        }

    }
}
