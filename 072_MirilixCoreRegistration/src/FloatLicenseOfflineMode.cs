/*
 * Keeps a machine-wide file, FLData.bin in a Mirilix folder under application data, holding a
 * timeout header of OfflineTimeoutData.Size bytes followed by length-prefixed floating-license log
 * records queued while offline. SetupFLDataFile has to run first: it recreates the file with only
 * the header, and the append and send methods return early when the file is missing.
 * WriteOfflineData appends records and ReadAndSendOfflineData replays them to a Provider and cuts
 * the file back to the header, both on background tasks. Every method takes the same named BBMutex
 * around its file access and does nothing if the wait fails; exceptions are logged, not thrown.
 */
using System;
using System.IO;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Licensing.Client;
using Mirilix.Licensing.Client.Responses;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Mirilix.Core.Registration
{
  class FloatLicenseOfflineMode
	{
    private const string CLASS_NAME = "FloatLicenseOfflineMode ";
    #region Data
    /// <summary>
    /// Both paths are built in the static initializer from UtilitiesFactory.Worker, so that worker
    /// has to be set before this class is first touched.
    /// </summary>
    private static IDirectorySource s_szLocalFolderName = UtilitiesFactory.Worker.CreateDirectorySourceFactory()
                                                              .Create(Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.ApplicationData), "Mirilix"));
    private static IFileSource s_szFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory()
                                                      .Create(s_szLocalFolderName.DirectoryPath, "FLData.bin");

    /// <summary>
    /// Whole days: a default of 3, a lower bound of 1 and an upper bound of 99; these are mutable
    /// public statics, not constants.
    /// </summary>
    public static TimeSpan OfflineTimeoutPeriod_Default = new TimeSpan(3, 0, 0, 0);
    public static TimeSpan OfflineTimeoutPeriod_Min = new TimeSpan(1, 0, 0, 0);
    public static TimeSpan OfflineTimeoutPeriod_Max = new TimeSpan(99, 0, 0, 0);

    private const string cszFileName = "FLData.bin";
    #endregion

    public FloatLicenseOfflineMode() {}

    /// <summary>
    /// Returns at once; the write happens on a Task, and its outcome shows only in the debug log.
    /// </summary>
    static public void WriteOfflineData(List<FLOfflineData> pDataList)
    {
      // Copying the list lets the caller clear or reuse its own list while the task is still
      // writing; the elements themselves are shared.
      List<FLOfflineData> dataList = new List<FLOfflineData>(pDataList);
      Task task = new Task(() => WriteOfflineDataToFile(dataList));
      task.Start();
    }

    static private void WriteOfflineDataToFile(List<FLOfflineData> dataList)
    {
      Stream oStrm = null;
      IBBMutex mtx = new Mirilix.Core.Utilities.BBMutex(Mirilix.Core.Utilities.BBMutex.FLDataStoreMutexKey, true);	// Locks other processes on this machine
      // The try is the body of the if, so the finally and ReleaseMutex run only when the mutex was
      // acquired; otherwise the records are dropped without a log entry.
      if (mtx.WaitOne())
        try
        {
          // Without a file there is no header, so records are not written until SetupFLDataFile
          // has created it.
          if (s_szFileSource.FileExists() == false)
            return;

          oStrm = s_szFileSource.OpenFile(BBFileMode.Append, BBFileAccess.Write, BBFileShare.None);
          foreach (FLOfflineData data in dataList)
          {
            byte[] array = data.ToBytes();
            // Each record is stored as a 4-byte length in the machine's byte order followed by its
            // bytes, so a 120-byte record takes 124 bytes in the file.
            byte[] blobSize = BitConverter.GetBytes(array.Length);
            oStrm.Write(blobSize, 0, blobSize.Length);
            oStrm.Write(array, 0, array.Length);
          }

          oStrm.Dispose();
          oStrm = null;
        }
        catch (Exception ex)
        {
          RegistrationModel.log.Debug(CLASS_NAME + "WriteOfflineDataToFile", ex.Message + "\n" + ex.StackTrace);
        }
        finally
        {
          if (oStrm != null)
            oStrm.Dispose();
          mtx.ReleaseMutex();
        }
    }

    static public void ReadAndSendOfflineData(Provider provider)
    {
      Task task = new Task(() => ReadAndSendData(provider));
      task.Start();
    }

    static private void ReadAndSendData(Provider provider)
    {
      Stream oStrm = null;
      IBBMutex mtx = new Mirilix.Core.Utilities.BBMutex(Mirilix.Core.Utilities.BBMutex.FLDataStoreMutexKey, true);	// Locks other processes on this machine
      if (mtx.WaitOne())
        try
        {
          if (s_szFileSource.FileExists() == false)
            return;

          oStrm = s_szFileSource.OpenFile(BBFileMode.Open, BBFileAccess.ReadWrite, BBFileShare.None);

          int count = 0;
          oStrm.Seek(0, SeekOrigin.Begin);				//  Seek operation
          // Records begin right after the timeout header, which this method never changes.
          oStrm.Seek(OfflineTimeoutData.Size, SeekOrigin.Current);				//  Seek operation
          byte[] blobSize = new byte[4];
          count = oStrm.Read(blobSize, 0, blobSize.Length);
          // A read of zero bytes marks the end of the file and stops the loop.
          while (count != 0)
          {
            // The prefix gives the size of the next record; reading that many bytes leaves the
            // stream at the following prefix.
            int arrayLen = BitConverter.ToInt32(blobSize, 0);
            byte[] array = new byte[arrayLen];
            count = oStrm.Read(array, 0, arrayLen);
            if (count != 0)
            {
              // The inner catch keeps one bad record or failed call from stopping the replay of
              // the records after it.
              try
              {
                FLOfflineData data = new FLOfflineData();
                data.ToStruct(array);

                ProviderResponseMessage<Log> resultLog = provider.Log(
                  data.m_SerialNumber,
                  data.m_ProductKey,
                  data.m_ProductVersion,
                  data.m_ComputerID,
                  data.m_UserName,
                  data.m_ActionType,
                  data.m_ActionTimestamp,
                  data.m_AppName,
                  data.m_AppType,
                  data.m_ActionData);

                // A non-success status is only logged, as the status code followed by the error
                // message and stack trace when present.
                if (resultLog.IsSuccessStatusCode == false)
                {
                  string msg = resultLog.StatusCode.ToString();
                  if (resultLog.HttpError != null)
                  {
                    if (resultLog.HttpError.Message != null)
                      msg += " - " + resultLog.HttpError.Message;
                    if (resultLog.HttpError.StackTrace != null)
                      msg += "\n" + resultLog.HttpError.StackTrace;
                  }
                  RegistrationModel.log.Debug(CLASS_NAME + "ReadAndSendData", msg);
                }
              }
              catch (Exception ex)
              {
                RegistrationModel.log.Debug(CLASS_NAME + "ReadAndSendData", ex.Message + "\n" + ex.StackTrace);
              }
            }
            count = oStrm.Read(blobSize, 0, blobSize.Length);
          }

          // Remove read data from the file
          oStrm.Seek(0, SeekOrigin.Begin);				//  Seek operation
          oStrm.Seek(OfflineTimeoutData.Size, SeekOrigin.Current);        // Skip timeout data
          // Truncating at the end of the header removes every record read in the loop, whether or
          // not its send succeeded.
          oStrm.SetLength(oStrm.Position);
          oStrm.Dispose();
          oStrm = null;
        }
        catch (Exception ex)
        {
          RegistrationModel.log.Debug("FloatLicenseOfflineMode ReadAndSendData", ex.Message + "\n" + ex.StackTrace);
        }
        finally
        {
          if (oStrm != null)
            oStrm.Dispose();
          mtx.ReleaseMutex();
        }
    }

    /// <summary>
    /// Returns the first OfflineTimeoutData.Size bytes of the file, or null when the file is
    /// shorter, the mutex wait fails, or opening or reading throws.
    /// </summary>
    static public byte[] GetFLDataFile()
    {
      byte[] array = null;
      Stream oStrm = null;
      IBBMutex mtx = new Mirilix.Core.Utilities.BBMutex(Mirilix.Core.Utilities.BBMutex.FLDataStoreMutexKey, true);	// Locks other processes on this machine
      if (mtx.WaitOne())
        try
        {
          oStrm = s_szFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.None);
          oStrm.Seek(0, SeekOrigin.Begin);
          if (oStrm.Length >= OfflineTimeoutData.Size)
          {
            array = new byte[OfflineTimeoutData.Size];
            oStrm.Read(array, 0, OfflineTimeoutData.Size);
          }

          oStrm.Dispose();
          oStrm = null;
        }
        catch (Exception ex)
        {
          RegistrationModel.log.Debug("FloatLicenseOfflineMode WriteOfflineDataToFile", ex.Message + "\n" + ex.StackTrace);
        }
        finally
        {
          if (oStrm != null)
            oStrm.Dispose();
          mtx.ReleaseMutex();
        }

      return array;
    }

    /// <summary>
    /// Overwrites the header at offset 0 with the factory's FLOfflineData and leaves the records
    /// after it in place; a null value writes nothing. The file is opened in Open mode, so it must
    /// already exist.
    /// </summary>
    static public void UpdateFLDataFile()
    {
      Stream oStrm = null;
      IBBMutex mtx = new Mirilix.Core.Utilities.BBMutex(Mirilix.Core.Utilities.BBMutex.FLDataStoreMutexKey, true);	// Locks other processes on this machine
      if (mtx.WaitOne())
        try
        {
          byte[] array = RegistrationFactory.Worker.FLOfflineData;
          oStrm = s_szFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Write, BBFileShare.None);
          oStrm.Seek(0, SeekOrigin.Begin);
          if (array != null)
            oStrm.Write(array, 0, array.Length);

          oStrm.Dispose();
          oStrm = null;
        }
        catch (Exception ex)
        {
          RegistrationModel.log.Debug("FloatLicenseOfflineMode WriteOfflineDataToFile", ex.Message + "\n" + ex.StackTrace);
        }
        finally
        {
          if (oStrm != null)
            oStrm.Dispose();
          mtx.ReleaseMutex();
        }
    }

    /// <summary>
    /// Setup of FL offline mode content. 
    /// </summary>
    static public void SetupFLDataFile()
    {
      Stream oStrm = null;
      IBBMutex mtx = new Mirilix.Core.Utilities.BBMutex(Mirilix.Core.Utilities.BBMutex.FLDataStoreMutexKey, true);	// Locks other processes on this machine
      if (mtx.WaitOne())
        try
        {
          byte[] array = RegistrationFactory.Worker.FLOfflineData;
          // The timeout is built from the stored bytes, which may be null; in that case its
          // default is serialized and stored back on the factory so later calls read the same
          // header.
          OfflineTimeoutData timeout = new OfflineTimeoutData(array, RegistrationModel.log);  // Return default timeout
          if (array == null)
          {
            array = timeout.ToBytes();
            RegistrationFactory.Worker.FLOfflineData = array;
          }

          // In case if any plugin updated timeout value - save it
          s_szLocalFolderName.CreateDirectory();
          // The directory is created first because Create mode needs it; Create also truncates an
          // existing file, so any queued records are discarded and only the header remains.
          oStrm = s_szFileSource.OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.None);
          oStrm.Write(array, 0, array.Length);

          oStrm.Dispose();
          oStrm = null;
        }
        catch (Exception ex)
        {
          RegistrationModel.log.Debug("FloatLicenseOfflineMode CleanupFLDataFile", ex.Message + " " + ex.InnerException + "\n" + ex.StackTrace);
        }
        finally
        {
          if (oStrm != null)
            oStrm.Dispose();
          mtx.ReleaseMutex();
        }
    }

    /// <summary>
    /// Deletes the file under the same mutex; afterwards WriteOfflineData and
    /// ReadAndSendOfflineData do nothing until SetupFLDataFile runs again.
    /// </summary>
    static public void CleanupFLDataFile()
    {
      IBBMutex mtx = new Mirilix.Core.Utilities.BBMutex(Mirilix.Core.Utilities.BBMutex.FLDataStoreMutexKey, true);	// Locks other processes on this machine
      if (mtx.WaitOne())
        try
        {
          if (s_szFileSource.FileExists() == true)
          {
            s_szFileSource.DeleteFile();
          }
        }
        catch (Exception ex)
        {
          RegistrationModel.log.Debug("FloatLicenseOfflineMode CleanupFLDataFile", ex.Message + " " + ex.InnerException + "\n" + ex.StackTrace);
        }
        finally
        {
          mtx.ReleaseMutex();
        }
    }
  }
}
