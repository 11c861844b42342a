using System;
using System.Drawing.Imaging;
using System.Text;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.SharedUtilities.IO;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
  /// <summary>
  /// A single process-wide instance, built on first access to Instance. Its constructor creates the
  /// cache folder and removes files that neither carry this run's prefix nor belong to a running process.
  /// </summary>
  public class LargeBitmapDiskCache : DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.ILargeBitmapDiskCache
  {
    #region Fields
    private static int DRAW_IMAGE_LARGE_INDEX;
    private static string CACHED_FILE_PREFIX;
    private const string CACHED_FILE_SUFIX = ".tdl";
    private const string CACHED_FILE_SUFIX2 = ".tdl2";
    private static LargeBitmapDiskCache _instance;
    private static readonly object _instanceLock = new object();

    #endregion
    #region Methods
    
    #region Constructor
    private LargeBitmapDiskCache()
    {
      string strLargeImageDir = System.IO.Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.AppData), "LargeImageCache");
      if (!System.IO.Directory.Exists(strLargeImageDir))
        System.IO.Directory.CreateDirectory(strLargeImageDir);

      // Make sure we pick a unique prefix for this run of the application so screen2 never picks up images from other processes that is not exited yet.
      CACHED_FILE_PREFIX= System.IO.Path.Combine(strLargeImageDir, DateTime.Now.ToString("yyMMddHHmmss"));

      // Clean up last run's useless drafting cache file. although we have the mechanism to keep nubmer of tempdata folder mostly within where we can control
      // there is causaes when app crash under yellow TSD run where that drafting cache created and not cleaned up through our existing mechanism. instead of 
      // bloating even more we will clean it up here.
      try
      {
        string[] arrFiles= BBDirectory.GetFilesSafe(strLargeImageDir, "*" + CACHED_FILE_SUFIX);
        int cnt=0;
        foreach (string fn in arrFiles)
        {
          ++cnt;
          // If we did the prefix right , we don't even have to delete them and just leave them there for drafting cache pickup
          if (!fn.StartsWith(CACHED_FILE_PREFIX) && !IsOwnerProcessRunning(fn))
            System.IO.File.Delete(fn);
          // At most 101 files are examined per start, whether they are deleted or kept.
          if (cnt>100) // yeah , i know, hardcoded but figures if someone go past 100 cached large image they need to take a break and investigate why.
            break;
        }
      }
      catch // Happy to be greedy, Problems only cleaning up old stuff, will not effect current functionality at all.
      {
      }
    }

    public static LargeBitmapDiskCache Instance
    {
      get
      {
        lock (_instanceLock)
        { return _instance ?? (_instance = new LargeBitmapDiskCache()); }
      }
    }

    #endregion
  #region Private Methods
    /// <summary>
    /// Yields 0 when the process id cannot be read, so names can still be built.
    /// </summary>
    private int GetProcessID()
    {
      try
      {
        return System.Diagnostics.Process.GetCurrentProcess().Id;
      }
      catch (Exception)
      {
      }

      return 0;
    }

    /// <summary>
    /// True when the process id embedded in a cached file name belongs to a running process.
    /// </summary>
    private static bool IsOwnerProcessRunning(string pFileName)
    {
      string[] parts = System.IO.Path.GetFileNameWithoutExtension(pFileName).Split('-');
      int pid;
      if (parts.Length < 3 || !int.TryParse(parts[1], out pid) || pid == 0)
        return false;
      try
      {
        using (System.Diagnostics.Process.GetProcessById(pid))
          return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Interlocked keeps image indexes distinct when threads ask at the same time. The counter is
    /// static and shared by the whole process.
    /// </summary>
    public int IncrementCount()
    {
      return System.Threading.Interlocked.Increment(ref DRAW_IMAGE_LARGE_INDEX);
    }

     #region Workflow Management
    public IFileSource GetFileSource(int pImageIndex, int pStripeIndex, bool pIsIndexed)
    {
      // The name is run prefix + image index + '-' + process id + '-' + stripe index + suffix. For
      // example, image 7, process 4120, stripe 3 gives prefix + "7-4120-3.tdl". The process id
      // separates runs that share the second-based prefix.
      int iProcessID = GetProcessID();
      StringBuilder sb = new StringBuilder();
      sb.Append(CACHED_FILE_PREFIX);
      sb.Append(pImageIndex);
      sb.Append('-');
      sb.Append(iProcessID);
      sb.Append('-');
      sb.Append(pStripeIndex);
      if (pIsIndexed)
        sb.Append(CACHED_FILE_SUFIX2);        //If PNG, then use .tdl2
      else
        sb.Append(CACHED_FILE_SUFIX);
      return UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sb.ToString(), false);
    }
    #endregion
    #endregion
   #endregion
  }
}
