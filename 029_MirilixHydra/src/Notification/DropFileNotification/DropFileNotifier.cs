using System;
using System.IO;
using Mirilix.Configuration;
using Mirilix.Converters;
using Mirilix.Hydra.Conversion;
using ConversionJobEventHandler = Mirilix.Converters.ConversionJobEventHandler; // 181's delegate

namespace Mirilix.Hydra.Notification.DropFileNotification
{
    /**
     * DropFileNotifier is used to drop completed jobs
     * into a pre-determined directory
     */
    internal class DropFileNotifier : INotifier
    {
        //Members
        string m_sTargetPath;
        string m_sLastError;
        public bool overwrite = false;
        /// <summary>
        /// Static, so a configuration with REVERTTOSAMETYPE set to YES turns this on for every
        /// instance, and nothing ever sets it back to false.
        /// </summary>
        public static bool reconvertSameType = false;

        public string Name
        {
            get { return "DropFileNotifier"; }
        }

        //Constructor
        public DropFileNotifier()
        {
            m_sTargetPath = "";
            m_sLastError = "NoError";
        }

        /// <summary>
        /// Each output file that exists is copied, never moved, so the source stays in place. Stops
        /// at the first directory it cannot create, skipping the remaining outputs.
        /// </summary>
        public void Notify( IJob job )
        {
            string destPath = "";
            //Foreach destination path (aside from the working dir, which we ignore)

            //Iterate over all output names - legacy had it always saving all files, so to keep throughput
            //we keep this approach here
            foreach ( string outputPath in job.OutputFileName )
            {
                //If the destination exists right now
                if ( File.Exists(outputPath) )
                {
                    //Start with the target path

                    //Is the output directory in the configured subdirectory (a rooted path) if not (where it usually is/should)
                    if ( job.OutputDir != null && job.OutputDir.Length > 0 )
                    {
                        //Need to be careful if it is rooted
                        if ( Path.IsPathRooted(job.OutputDir) )
                        {
                            // A rooted OutputDir ignores the configured target path entirely.
                            destPath = job.OutputDir;
                        }
                        else
                        {
                            try
                            {
                                // Path.Combine throws on illegal path characters; the fallback
                                // joins the parts with a backslash so the copy can still be tried.
                                destPath = Path.Combine(m_sTargetPath, job.OutputDir);
                            }
                            catch
                            {
                                destPath = m_sTargetPath + '\\' + job.OutputDir;
                            }
                        }
                    }
                    else
                    {
                        destPath = m_sTargetPath;
                    }
                    if ( destPath.Length == 0 )
                    {
                        // An empty target with no OutputDir falls back to the current working
                        // directory.
                        destPath = ".";
                    }

                    //Get the name of the file in the correct dir
                    string destFileName = "";
                    try
                    {
                        destFileName = Path.Combine(destPath, Path.GetFileName(outputPath));
                    }
                    catch
                    {
                        destFileName = destPath + '\\' + Path.GetFileName(outputPath);
                    }

                    //If the directory to drop it in does not exist though
                    if ( !Directory.Exists(Path.GetDirectoryName(destFileName)) )
                    {
                        //Consider this a Notifier error
                        //Make it!

                        try
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(destFileName));
                        }
                        catch ( Exception )
                        {
                            job.LastError = "Unable to save job to " + Path.GetDirectoryName(destFileName);

                            //if we can't do this, we can't continue
                            return;
                        }
                    }

                    //If we want to overwrite an existing file
                    if ( job.Overwrite == 1 || ( job.Overwrite == -1 && overwrite ) )
                    {
                        //We are told to overwrite, so
                        //perform the file copy (move)
                        File.Copy(outputPath, destFileName, true);
                    }
                    else
                    {
                        //assume we want unique names (default)
                        //This is our original implementation (pre-overwrite param)

                        //See what we already have to avoid overwriting that
                        //    ***        This was HighlyAccurateRenaming.        ***    //

                        //((file exists)? append number to path : use it!
                        //where number searches for first occurence of avaliable name!
                        int fileAppendNumber = 0;
                        // A numbered suffix goes before the extension: with a.pdf and a-0.pdf
                        // already present, the copy is named a-1.pdf. The first name tried keeps
                        // the original file name with no suffix.
                        while ( File.Exists(destFileName) )
                        {
                            try
                            {
                                destFileName = Path.Combine(destPath, Path.GetFileNameWithoutExtension(outputPath) + "-" + fileAppendNumber + Path.GetExtension(outputPath));
                            }
                            catch
                            {
                                destFileName = destPath + '\\' + Path.GetFileNameWithoutExtension(outputPath) + "-" + fileAppendNumber + Path.GetExtension(outputPath);
                            }
                            fileAppendNumber++;
                        }

                        //with a file name that doesn't exist, perform the file copy (move)
                        File.Copy(outputPath, destFileName, false);
                    }
                }
                else
                {
                    // Only the last missing output's message survives, since each later failure
                    // overwrites LastError.
                    job.LastError = "output file doesn't exist";
                }
            }
        }


        public void Dispose()
        {
            //There really isn't anything to do here.
        }

        //Abstract Overrides
        public string LastError
        {
            get { return m_sLastError; }
        }

        public bool Configure(IConfiguration iConfig)
        {
            // Only the exact upper-case string "YES" enables a flag; "yes" or a missing value
            // leaves it unchanged.
            string sOverwrite = iConfig.GetString("OVERWRITE");
            string sRevertType = iConfig.GetString("REVERTTOSAMETYPE");

            if ( sRevertType != "YES" )
            {
                sRevertType = "NO";
            }

            string sPath = iConfig.GetString("FILENAME");
            // A missing FILENAME means the process's working directory at the time of each copy.
            if ( sPath == null || sPath.Length == 0 )
            {
                sPath = ".";
            }

            //Not particularly funky to allow specifying things that don't exist...nice
            //but we should ensure at this point we actually are able to do what we want to do
            if ( !Directory.Exists(sPath) )
            {
                //Make it
                try
                {
                    // The target directory is created up front so a bad path fails configuration
                    // instead of failing on every job.
                    Directory.CreateDirectory(sPath);
                }
                catch ( Exception e )
                {
                    Logger.SysLog.Error("DropFileNotifier", "Configure", "Unable to create target directory, so abandoning configuration: " + sPath);
                    Logger.SysLog.Error("DropFileNotifier", "Configure", e);
                    return false;
                }
            }

            m_sTargetPath = sPath;

            if ( sOverwrite == "YES" )
            {
                // Never reset to false here, so reconfiguring an instance cannot turn overwriting
                // off again.
                overwrite = true;
            }

            if ( sRevertType == "YES" )
            {
                reconvertSameType = true;
            }

            return true;
        }

        public ConversionJobEventHandler ConversionEventHandler
        {
            get
            {
                return new ConversionJobEventHandler( Notify );
            }
        }
    }
}
