/*
 * Converts a DWF file to PostScript by handing the work to an external converter program whose
 * path is read from a registry value under the local machine hive. Convert writes the input and
 * output paths to a temporary file and runs the program with that file's path as its only
 * argument. It then maps a nonzero exit code to a message in job.LastError. On exit code 0 it
 * collects the numbered page files the program left beside the requested output. PreConvert does
 * all the work and stores the result in ret, which DoConvert and PostConvert only read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text; 
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Specialized;

using Mirilix.Brewery ;
using Mirilix.Hydra.Configuration ;
using Mirilix.Hydra.Conversion ;

namespace Mirilix.Hydra.DwfConversion
{
    class DWFConverter : IConverter
    {
        public string ClassName
        {
            get { return "DWFConverter";}
        }

        /// <summary>
        /// Result of the last PreConvert call; it starts as an empty collection, so PostConvert
        /// before any conversion returns an empty list, not null.
        /// </summary>
        private StringCollection ret = new StringCollection();

        #region Constructor / Initializer

        /// <summary>
        /// Constructor
        /// </summary>
         internal DWFConverter()
        {
        }

		#endregion

		#region ConverterPlugin Member
        
        public ArrayList OutputTypes()
        {
            return new ArrayList( new string[] { ".ps" } ) ;
        }

        public ArrayList InputTypes()
        {
            return new ArrayList( new string[] { ".dwf" } ) ;
        }

        public bool SupportsOutputType( string type )
        {
            return ( type == ".ps" ) ;
        }
        public bool SupportsInputType( string type )
        {
            return ( type == ".dwf" ) ;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region IConverter Members

        /// <summary>
        /// Every return in Convert hands back a collection, empty on failure, so this is true
        /// whenever Convert returns without throwing; a failed run shows as an empty PostConvert
        /// list and a set job.LastError.
        /// </summary>
        public bool PreConvert(string inputFileName, string outputFileName, IJob job, int subJobIndex)
        {
            ret = Convert(inputFileName, outputFileName, job, subJobIndex);
            return (ret != null);
        }

        public bool DoConvert()
        {
            return (ret != null);
        }

        public StringCollection PostConvert()
        {
            return ret;
        }

        /// <summary>
        /// No variables are exposed: Get always returns null and Set always returns false.
        /// </summary>
        public string Get(string variable)
        {
            return null;
        }

        public bool Set(string variable, string value)
        {
            return false;
        }

        public string Name
        {
            get { return "DWFConverter"; }
        }

        #endregion


        /// <summary>
        /// Returns the page files found, in page order from 1; the collection is empty when the
        /// program does not start or exits nonzero.
        /// </summary>
        public StringCollection Convert( string inputFileName, string outputFileName, IJob job, int subJobIndex )
        {
            StringCollection retvals = new StringCollection() ;
            
            // The temp file carries the two paths to the external program and is deleted in the
            // finally block whether the conversion succeeds, fails or throws.
            string tmpFileName = Mirilix.Brewery.Utilities.GetTempFile() ;
            try
            {
                // write to a temp file
                using ( Stream s = File.Create( tmpFileName ) ) 
                {
                    // The input path goes on the first line and the output path on the second; the
                    // using block ends before the process starts, so the content is on disk when
                    // the program reads it.
                    StreamWriter sw = new StreamWriter( s );
                    sw.WriteLine( inputFileName ) ;
                    sw.WriteLine( outputFileName ) ;
                    sw.Close() ;
                    s.Close() ;
                }

                using ( Process cp = new Process() )
                {
                // The temp path is quoted so a path with spaces reaches the program as a single
                // argument.
                cp.StartInfo.Arguments = "\"" + tmpFileName + "\"" ;

                // get the converter exe full path via the registry                
                Configuration.IConfiguration d = RegistryConfiguration.Open( @"SOFTWARE\Mirilix Software\Hydra\Mirilix Software\Hydra\Mirilix Software\Hydra\DWF File Format", RegistryConfiguration.RegistryHive.LocalMachine);
                cp.StartInfo.FileName = d.GetString( "DWFConverterFullPath" ) ;
                // if successful run, wait for exit, then remove temp file name
                if( cp.Start() ) 
                {
                    // The wait is required because the exit code and the page files scanned below
                    // exist only after the program finishes.
                    cp.WaitForExit() ;
                    job[subJobIndex].ExeName = Path.GetFileName( cp.StartInfo.FileName );
                    job[subJobIndex].JobOptionFileName = "DWFConverter.cfg" ;
                                

                    // Each nonzero code sets its own job.LastError and returns the still-empty
                    // collection; case 0 is listed last but case order has no effect in C#, and
                    // its break leads to the page scan.
                    switch ( cp.ExitCode )
                    {
                        case -1 : 
                            // some other problem that we don't care to check for
                            job.LastError = "Conversion Failed in DWFConverter." 
                                + " Reason: Unknown. Contact software provider." ;
                            return ( retvals ) ;
                        case 2 : 
                            // invalid sourceFile 
                            job.LastError = "Conversion Failed in DWFConverter."
                                + "Reason: Invalid source file. Check command-line " 
                                + "parameters and ensure your source file name is correct." ;
                            return ( retvals ) ;
                        case 3 : 
                            // invalid DWF driver
                            job.LastError = "Conversion Failed in DWFConverter."
                                + "Reason: Invalid DWF driver. Contact software provider." ;
                            return ( retvals ) ;
                        case 4 : 
                            // invalid destinationFile
                            job.LastError = "Conversion Failed in DWFConverter."
                                    + " Reason: Invalid destination file. Check command-line "
                                    + "parameters and ensure you destination folder exists." ;
                            return ( retvals ) ;
                        case 5 : 
                            // destination file write failure
                            job.LastError = "Conversion Failed in DWFConverter."
                                + ( "Reason: Unable to write to destination file. " )
                                +  "Check your command-line parameters and ensure you destination folder exists." ;
                            return ( retvals ) ;
                        default :
                            job.LastError = "Conversion Failed in DWFConverter. "
                                + "Reason: Unknown. Troubleshooting tip: Try rebooting machine" ;
                            return ( retvals ) ;
                        
                        // conversion was successful
                        case 0: break ;
                    }

                    // Page numbering starts at 1 and the scan stops at the first number with no
                    // matching file, so a gap in the numbers ends the list.
                    int pageCount = 1;
                    // dir is the output path minus its extension, e.g. C:\out\plan.ps gives
                    // C:\out\plan and ext .ps; page 1 is then looked for as
                    // C:\out\plan^^^^1^^^^.ps first, then C:\out\plan^^^^1--.ps.
                    string dir = Path.GetDirectoryName( outputFileName ) + "\\" + Path.GetFileNameWithoutExtension( outputFileName );
                    string ext = Path.GetExtension( outputFileName );
                    bool found;
                    do
                    {
                        found = false ;
                        string newFile;
                        string newFile2;

                        // handle 1, 2, and 3-char pagecounts
                        newFile = dir + "^^^^" + pageCount + "^^^^" +  ext ;
                        newFile2 = dir + "^^^^" + pageCount + "--" +  ext ;
                        if ( File.Exists( newFile ) )
                        {
                            // Found pages also go into job.TempFileNames, so the job tracks them
                            // alongside the returned list.
                            retvals.Add( newFile ) ;
                            job.TempFileNames.Add( newFile ) ;
                            pageCount++;
                            found = true ;
                        }
						else 
						if ( File.Exists( newFile2 ) )
						{
							retvals.Add( newFile2 ) ;
							job.TempFileNames.Add( newFile2 ) ;
							pageCount++;
							found = true ;
						}
                    } while ( found ) ;

                }
                }
            }
            finally
            {
                // make sure every bit of the temp-file is removed
                if ( File.Exists( tmpFileName ) )
                    File.Delete( tmpFileName ) ;
            }

            
            return ( retvals ) ;
        }


        /// <summary>
        /// Multi-file input is not supported and always throws NotSupportedException.
        /// </summary>
        public StringCollection Convert( StringCollection inputFileNames, string outputFileName, IJob job, int subJobIndex )
        {
            throw new NotSupportedException() ;
        }

    }
}
