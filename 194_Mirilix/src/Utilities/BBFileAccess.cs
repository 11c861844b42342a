/*
 * Probes files, folders and drives before the program uses them, mostly through static path checks
 * that each catch their own errors. GetFileAccess and IsLikelyAvailable both call IsLocal first,
 * then turn a mapped drive letter into its remote name with WNetGetConnection. GetDriveName and
 * IsLocal share the same rule for finding the drive root, so both give the same answer for a given
 * path. IsEqual stands alone and compares two files byte by byte. It can ignore a three-byte
 * prefix on one side.
 */
using System;
using System.IO;
using System.Text;
using System.Net.NetworkInformation;
using Mirilix.Core.Utilities;
using Mirilix.Utilities.Interop;

namespace Mirilix.Utilities
{
    public class BBFileAccess
    {
        /// <summary>
        /// Proves access by doing the work: it opens, writes or creates a real file and maps each
        /// exception to a BBFileAccessEnum value. A missing parent folder is created as a side
        /// effect, even when the check later fails. Any exception type that is not handled by name
        /// returns UnknownAccess.
        /// </summary>
        public static BBFileAccessEnum GetFileAccess(string pFileName)
        {
            try
            {
                //Network drives need to be testing using their full name otherwise the GetPathRoot function will fail
                //and this will prevent connections using mapped datadrives from working
                if (!IsLocal(pFileName))
                {
                    try
                    {
                        // A relative path makes the Uri constructor throw UriFormatException,
                        // which the empty catch swallows, so the path stays unchanged.
                        var sourceName = new Uri(pFileName);
                        if (!sourceName.IsUnc)
                        {
                            // This length serves as both the buffer size and the size passed by
                            // ref to WNetGetConnection.
                            int nLength = 512;
                            // For "Z:\data\f.bin" the root "Z:\" becomes "Z", which is the device
                            // name passed in and the text later replaced.
                            string pathRoot = Path.GetPathRoot(pFileName).Replace(@":\", "");
                            StringBuilder fullName = new StringBuilder(nLength); 
                            int ret = Mpr.WNetGetConnection(pathRoot, fullName, ref nLength);
                            // When the result is this code, the remote name in the buffer is
                            // substituted into the path, so later checks run against the share
                            // itself.
                            if (ret == Mpr.ERROR_CONNECTION_UNAVAIL)
                            {
                                pFileName = pFileName.Replace(pathRoot, fullName.ToString());
                            }
                        }
                    } catch(UriFormatException){}
                }

                string dirToTest = Path.GetDirectoryName(pFileName);
                if (!Directory.Exists(dirToTest))
                {
                    Directory.CreateDirectory(dirToTest);
                }

                //This block will prove that we canActuallyRead & Write in the folder/share
                if (File.Exists(pFileName))
                {
                    // The file is opened for reading and closed at once; a read failure raises an
                    // exception that the outer handlers map.
                    Stream txStream = File.Open(pFileName, FileMode.Open, FileAccess.Read);
                    txStream.Close();
                    FileInfo fInfo = new FileInfo(pFileName);

                    if ((fInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        return BBFileAccessEnum.FileReadOnly;
                    else
                    {
                        try
                        {
                            // OpenWrite does not truncate an existing file, so this write probe
                            // leaves the content as it is.
                            txStream = fInfo.OpenWrite();
                            txStream.Close();
                        }
                        catch (UnauthorizedAccessException)
                        {
                            return BBFileAccessEnum.FileReadOnly;
                        }
                    }
                }
                else
                {
                    // FileMode.Create creates the file, or overwrites one that appeared after the
                    // Exists check. The probe file is then deleted, and a failed delete does not
                    // change the ReadWrite result.
                    Stream txStream = File.Open(pFileName, FileMode.Create, FileAccess.ReadWrite);
                    txStream.Close();
                    try
                    {
                        File.Delete(pFileName);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
            catch (DirectoryNotFoundException)
            {
                return BBFileAccessEnum.DirNotFound;
            }
            catch (UnauthorizedAccessException)
            {
                return BBFileAccessEnum.FileAccessDeny;
            }
            catch (Exception ex) 
            {
                ex.ToString();
                return BBFileAccessEnum.UnknownAccess;
            }

            return BBFileAccessEnum.FileReadWrite;
        }

        /// <summary>
        /// Returns a resource label followed by the drive letter in brackets, for example the
        /// HardDrive label plus " (C:)" for "C:\temp\a.txt". It returns null when no drive matches
        /// the root, as with most UNC paths, or when any call throws.
        /// </summary>
        public static string GetDriveName(string pPath)
        {
            try
            {
                string rootDir;
                //Is a Full Path Provided (rooted)
                if (Path.IsPathRooted(pPath))
                {
                    rootDir = Path.GetPathRoot(pPath);
                }
                else
                {
                    // A relative path is judged by the drive of the process's current directory.
                    rootDir = Path.GetPathRoot(Directory.GetCurrentDirectory());
                }

                DriveInfo[] diList = DriveInfo.GetDrives();

                foreach (DriveInfo di in diList)
                {
                    // The comparison ignores case, so "c:\" matches the drive whose root is "C:\".
                    if (di.RootDirectory.FullName.Equals(rootDir, StringComparison.OrdinalIgnoreCase))
                    {
                        string ret = "";
                        // DriveType.NoRootDirectory has no case here, so ret stays empty and the
                        // result is just " (X:)".
                        switch (di.DriveType)
                        {
                            case DriveType.CDRom:
                                ret = Properties.Resources.CDRomDrive;
                                break;
                            case DriveType.Fixed:
                                ret = Properties.Resources.HardDrive;
                                break;
                            case DriveType.Network:
                                ret = Properties.Resources.NetwordMappedDrive;
                                break;
                            case DriveType.Ram:
                                ret = Properties.Resources.RamDrive;
                                break;
                            case DriveType.Removable:
                                ret = Properties.Resources.RemovableDrive;
                                break;
                            case DriveType.Unknown:
                                ret = Properties.Resources.UnknownDrive;
                                break;
                        }

                        // Substring(0, 2) takes "C:" from a name such as "C:\".
                        return ret + " (" + di.Name.Substring(0, 2) + ")";
                    }
                }
            }
            catch
            {
                // ignored
            }

            return null;
        }

        /// <summary>
        /// Returns true only for removable, fixed, CD-ROM and RAM drives. Network and unknown
        /// drives return false, as do roots that match no drive (such as UNC shares) and any
        /// exception.
        /// </summary>
        public static bool IsLocal(string pPath)
        {
            try
            {
                string rootDir;
                //Is a Full Path Provided (rooted)
                if (Path.IsPathRooted(pPath))
                {
                    rootDir = Path.GetPathRoot(pPath);
                }
                else
                {
                    rootDir = Path.GetPathRoot(Directory.GetCurrentDirectory());
                }

                DriveInfo[] diList = DriveInfo.GetDrives();

                foreach (DriveInfo di in diList)
                {
                    if (di.RootDirectory.FullName.Equals(rootDir, StringComparison.OrdinalIgnoreCase))
                    {
                        switch (di.DriveType)
                        {
                            case DriveType.Removable:
                            case DriveType.Fixed:
                            case DriveType.CDRom:
                            case DriveType.Ram:
                                {
                                    return true;
                                }
                            default:
                                return false;
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }

            return false;
        }

        /// <summary>
        /// Gives a quick guess without a long wait. Local paths return true at once. Mapped drives
        /// are resolved to their remote name, then the host is pinged, and last an existence check
        /// runs under a timeout. pFullPath holds the path that was actually checked. pTimeout is
        /// used by both the ping and the wait, so the worst case is about twice its value.
        /// </summary>
        public static bool IsLikelyAvailable(string pPath, int pTimeout, out string pFullPath, out bool pIsLocal)
        {
            pIsLocal = false;
            pFullPath = pPath;

            // Do the local check first so we don't do an expensive UNC conversions etc.
            if (IsLocal(pPath))
            {
                pIsLocal = true;
                return true;
            }

            var sourceName = new Uri(pFullPath);
            if (!sourceName.IsUnc)
            {
                int nLength = 512;
                string pathRoot = Path.GetPathRoot(pPath).Replace(@":\", "");
                var fullName = new StringBuilder(nLength);
                int ret = Mpr.WNetGetConnection(pathRoot, fullName, ref nLength);
                switch (ret)
                {
                    // A drive that is already connected counts as available without further
                    // checks, and pFullPath keeps the drive-letter form.
                    case Mpr.NO_ERROR:
                        return true;
                    case Mpr.ERROR_CONNECTION_UNAVAIL:
                        pFullPath = pPath.Replace(pathRoot, fullName.ToString());
                        sourceName = new Uri(pFullPath);
                        break;
                    // Any other result means no usable mapping can be found, so the method gives
                    // up without pinging.
                    default:
                        return false;
                }
            }

            try
            {
                string sourceHost = sourceName.GetComponents(UriComponents.Host, UriFormat.Unescaped);
                using (var ping = new Ping())
                {
                    var reply = ping.Send(sourceHost, pTimeout);
                    // A null reply or a failed status does not end the check; it falls through to
                    // the existence test, because a host may block ping but still serve files.
                    if (reply?.Status == IPStatus.Success)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                // ignored
            }

            try
            {
                // A path with an extension is treated as a file and any other path as a folder, so
                // a folder whose name contains a dot is tested with File.Exists.
                Func<string, bool> exists = Path.HasExtension(pFullPath) ? new Func<string, bool>(File.Exists) : new Func<string, bool>(Directory.Exists);
                var result = exists.BeginInvoke(pFullPath, null, null);
                if (result.AsyncWaitHandle.WaitOne(pTimeout, false))
                {
                    return exists.EndInvoke(result);
                }
                // After a timeout, EndInvoke is still called on a pool thread, so the call is
                // completed and any exception it throws is swallowed while the method returns
                // false.
                System.Threading.ThreadPool.QueueUserWorkItem(_ => { try { exists.EndInvoke(result); } catch { } });
            }
            catch
            {
                return false;
            }
            
            return false;
        }

        /// <summary>
        /// Compares two files for equality
        /// </summary>
        /// <param name="pAccountForUTF8">If True the Unicode header information will be skipped, meaning a bimx created with utf8 and non utf8 are considered equal</param>
        public static bool IsEqual(string pPath1, string pPath2, bool pAccountForUTF8)
        {
            if (!File.Exists(pPath1))
                return false;
            if (!File.Exists(pPath2))
                return false;

            // fs1 is opened before the try, so if opening fs2 throws, the finally block still
            // closes fs1 and the exception reaches the caller.
            FileStream fs1 = new FileStream(pPath1, FileMode.Open, FileAccess.Read, FileShare.Read);
            FileStream fs2 = null;
            try
            {
                fs2 = new FileStream(pPath2, FileMode.Open, FileAccess.Read, FileShare.Read);
                if (!pAccountForUTF8 && fs1.Length != fs2.Length)
                    return false;

                long diff = fs1.Length - fs2.Length;
                switch (diff)
                {
                    case 0:
                        {
                            break;
                        }
                    case 3:
                        {
                            for (int i = 0; i < 3; ++i)
                            {
                                fs1.ReadByte();
                            }
                            break;
                        }
                    case -3:
                        {
                            for (int i = 0; i < 3; ++i)
                            {
                                fs2.ReadByte();
                            }
                            break;
                        }
                    default:
                        return false;
                }

                int i1, i2;

                do
                {
                    i1 = fs1.ReadByte();
                    i2 = fs2.ReadByte();
                }
                while ((i1 == i2) && (i1 >= 0));

                return ( i1 == i2 );
            }
            finally
            {
                fs1.Close();
                fs2?.Close();
            }
        }
    }
}
