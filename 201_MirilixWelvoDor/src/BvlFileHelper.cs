using System;
using System.Data;
using System.Security;
using System.IO;
using System.Threading;

using Autodesk.Revit.DB;
using System.Linq;
using System.Collections.Generic;



namespace Mirilix.WelvoDor
{
  public static class BvlFileHelper
  {
    #region Constants

    private static readonly string BVL_FOLDER_PATH = Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mirilix", "Bvl");
    /// <summary>
    /// TABLE_NAME is a const, so it is already set when this static initializer runs, even though
    /// it is declared later.
    /// </summary>
    private static readonly string BVL_FILE_TABLE = Path.Combine(BVL_FOLDER_PATH, Path.ChangeExtension(TABLE_NAME, "xml"));

    private const string TABLE_NAME = "BvlFileTable";
    private const string RVT_FILE_COLUMN = "RevitFile";
    private const string BVL_FILE_COLUMN = "BvlFile";

    #endregion Constants

    #region Private Static Fields
    private static DataTable _BvlTable = null;

    /// <summary>
    /// A named mutex is shared by every process that opens the same name, so the index file is
    /// locked across processes, not just threads.
    /// </summary>
    private static Mutex mutex = new Mutex(false, "BvlTableLockMutex");

    #endregion Private Static Fields

    #region Private Static Methods

    //create the table 
    private static void CreateBvlTable()
    {
      _BvlTable = new DataTable(TABLE_NAME);

      _BvlTable.Columns.AddRange(new DataColumn[]
        {
          new DataColumn(RVT_FILE_COLUMN, typeof(string)),
          new DataColumn(BVL_FILE_COLUMN, typeof(string))
        });
     
      _BvlTable.PrimaryKey = new DataColumn[] { _BvlTable.Columns[RVT_FILE_COLUMN] };
    }


    //read the data back into the active file
    private static DataTable GetBvlTable()
    {
      //check and create a new database table
      if (_BvlTable == null)
      {
        CreateBvlTable();
      }

      //cleanup the work table.
      _BvlTable.Clear();

      //check if the XML path exists in the file system
      if (File.Exists(BVL_FILE_TABLE))
      {
        //load database from XML file path
        _BvlTable.ReadXml(BVL_FILE_TABLE);
      }

      return _BvlTable;
    }

    //add a record to the table and add it to the XML file; the caller holds the lock
    private static void AddRecordToBvlTable(string revitFileName, string bvlFileName)
    {   
      // The table is reloaded from disk while locked, so entries other processes wrote are kept
      // when the file is rewritten. A second row with the same model path breaks the primary key
      // and throws.
      GetBvlTable().Rows.Add(new object[] {
          SecurityElement.Escape(revitFileName),
          bvlFileName } );

      _BvlTable.AcceptChanges();
      _BvlTable.WriteXml(BvlTableFileName);
    }

    private static void AcquireLock()
    {
      try
      {
        mutex.WaitOne();
      }
      catch (AbandonedMutexException)
      {
        // An abandoned mutex is still acquired by this thread.
      }
    }

    private static string UnescapeRevitFileName(string value)
    {
      if (value == null)
      {
        return null;
      }
      return value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
    }

    private static string BvlTableFileName
    {
      get 
      {  
        //check if the XML path exists in the file system
        if(!Directory.Exists(BVL_FOLDER_PATH))
        {
          Directory.CreateDirectory(BVL_FOLDER_PATH);
        }
        return BVL_FILE_TABLE; 
      }
    }

    private static string GetRevitFileName(Autodesk.Revit.DB.Document revitDocument)
    {
      string result = revitDocument.PathName;
      if(revitDocument.IsWorkshared)
      {          
        // For cloud-hosted workshared models, the key becomes the local collaboration-cache .rvt
        // path, built from the version, login user, project GUID and central GUID.
        if (result.StartsWith("BIM 360://") || result.ToUpper().StartsWith("A360://") || result.StartsWith("Autodesk Docs://"))
        {
          result = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                                          "Autodesk","Revit", revitDocument.Application.VersionName,"CollaborationCache",
                                          revitDocument.Application.LoginUserId, 
                                          revitDocument.GetWorksharingCentralModelPath().GetProjectGUID().ToString(),
                                          revitDocument.WorksharingCentralGUID.ToString() + ".rvt");                
        }
      }
      return result;
    }

    private static string GetBvlFileNameFromBvlTable(string revitFileName)
    {
      // The path is escaped the same way it was stored, so a quote in it becomes an entity and the
      // filter literal stays well formed and matches the stored key.
      var filter = RVT_FILE_COLUMN + " = '" + SecurityElement.Escape(revitFileName) + "'";
      AcquireLock();
      try
      {
        var rows = GetBvlTable().Select(filter);
        if (rows.Length > 0)
        {
          // The second column holds only the bare file name. The folder is joined on here.
          return Path.Combine(BVL_FOLDER_PATH, rows[0][1].ToString());
        }
      }
      finally
      {
        mutex.ReleaseMutex();
      }
      return string.Empty;
    }

    private static string GetBvlFileName()
    {
      string result = string.Empty;
      do
      {
        // Sixteen GUID bytes give 24 Base64 characters ending in "==", so names have 22
        // characters. '/' is replaced because it cannot appear in a file name.
        result = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Replace('/', '_').Replace("==", "");
        result += ".bvl";
      }
      while(File.Exists(Path.Combine(BVL_FOLDER_PATH, result)));
      return result;
    }

    #endregion Private Static Methods

    #region Public Static Methods

    //Get BVLFilePath Given the Revit Document Path
    //if not found then return the Revit file Name with the BVL extension
    public static string GetBvlFilePath(Autodesk.Revit.DB.Document revitDocument)
    {
      var rvtFileName = GetRevitFileName(revitDocument);
      string result = GetBvlFileNameFromBvlTable(rvtFileName);
      
      if(!String.IsNullOrEmpty(result))
      {
        return result; //BVL File path from the table
      }

      //this is the "leagcy" BVL file.    
      if (!String.IsNullOrEmpty(rvtFileName))
      {
        // If there is no table entry, the companion file sits beside the model file.
        return rvtFileName + ".bvl"; //Use the BVL File path from the Revit File Name
      }

      return string.Empty;
    }

    public static string AddToBvlTable(Autodesk.Revit.DB.Document revitDocument)
    {
      var rvtFileName = GetRevitFileName(revitDocument);
      string result;
      AcquireLock();
      try
      {
        result = GetBvlFileNameFromBvlTable(rvtFileName);
        if (string.IsNullOrEmpty(result))
        {
          result = GetBvlFileName();
          AddRecordToBvlTable(rvtFileName, result);
        }
      }
      finally
      {
        mutex.ReleaseMutex();
      }
      // The returned path always lies under the Bvl folder, whether the name is new or already
      // stored.
      return Path.Combine(BVL_FOLDER_PATH, result);
    }

    public static void SanitizeBvlTable()
    {
      AcquireLock();
      try
      {
        //Get Rows where the Revit File doesn't exist
        var invalidRows = new List<Tuple<DataRow, string>>();
        // Scans the table as reread from disk while the lock is held.
        foreach (DataRow row in GetBvlTable().Rows)
        {
          var rvtFile = UnescapeRevitFileName(row[0] as string);
          if (!System.IO.File.Exists(rvtFile))
          {
            invalidRows.Add(new Tuple<DataRow, string>(row, row[1] as string));
          }
        }

        
        foreach(var item in invalidRows)
        {
          // Rows with no companion name are only removed from the table. No file is deleted.
          if (!string.IsNullOrEmpty(item.Item2))
          {
            var bvlFileName = Path.Combine(BVL_FOLDER_PATH, item.Item2);
            //Delete the BVL File
            if (File.Exists(bvlFileName))
            {
              File.Delete(bvlFileName);
            }
          }
          // The row is looked up again by its primary key before it is deleted.
          var beginRow = _BvlTable.Rows.Find(item.Item1[0]);
          if (beginRow != null)
          {
            beginRow.Delete();
          }
        }
        _BvlTable.AcceptChanges();
        _BvlTable.WriteXml(BvlTableFileName);
      }
      finally
      {
        mutex.ReleaseMutex();
      }
    }

    #endregion Public Static Methods
  }
}
