/*
 * Represents a file as a ListView row showing name, folder and size in KB, and orders rows by the
 * shared static SortBy setting. The path constructor gives each item an increasing id and reads
 * size and last-write time from disk, leaving both zero for a missing file. CompareTo picks a
 * comparison from SortBy, breaks Date and Size ties by path, and breaks any remaining tie by id.
 * Equals compares only the full path.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Windows.Support.Batch
{
  using PDF = DradeZa;

  public class BatchItem : ListViewItem, IComparable, IEquatable<BatchItem>
  {
    #region Enums

    public enum SortByEnum
    {
      Name,
      Path,
      Date,
      Size,
    }
    #endregion

    #region Properties

    /// <summary>
    /// Shared id counter; only the path constructor advances it, so items built with the
    /// parameterless constructor keep id 0.
    /// </summary>
    private static int BASEID = 0;
    /// <summary>
    /// Static, so changing it changes every BatchItem comparison at once.
    /// </summary>
    public static SortByEnum SortBy = SortByEnum.Name;

    int _id = 0;
    long _size;
    long _dateMod;
    string _fileName;
    string _filePath;
    /// <summary>
    /// Returns the full path; FileNameShort returns the name part.
    /// </summary>
    public string FileName
    {
      get { return _filePath; }
    }

    public string FileNameShort
    {
      get { return _fileName; }
    }

    public long Size
    {
      get { return _size; }
    }
    public long DateModified
    {
      get { return _dateMod; }
    }
    public virtual PDF.Document Document
    {
      get { return null; }
    }

    public string Extension
    {
      get { return Path.GetExtension(_filePath);}
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="BatchItem"/> class.
    /// </summary>
    public BatchItem()
    {
    }

    public BatchItem(string pFilePath)
    {
      _id = ++BASEID;
      _filePath = pFilePath;

      _fileName = Path.GetFileName(_filePath);

      _size = 0;
      _dateMod = 0;

      if (File.Exists(_filePath))
      {
        var info = new FileInfo(_filePath);
        _size = info.Length;
        // Ticks of the local last-write time, compared as plain numbers when sorting by date.
        _dateMod = info.LastWriteTime.Ticks;
      }

      Text = _fileName;
      SubItems.Add(Path.GetDirectoryName(_filePath));
      SubItems.Add(FormatSizeOfBytes(_size));
    }

    private string FormatSizeOfBytes(long pSize)
    {
      StringBuilder builder = new StringBuilder();

      // Sizes show in whole kilobytes, truncated by integer division. Anything under 1024 bytes,
      // including a missing file's zero, shows as 1 KB: 1536 bytes gives "1 KB" and 1048576 gives
      // "1,024 KB", with the culture's group separator.
      if (pSize < 1024)
        pSize = 1024; // Dont allow less then 1K size

      builder.AppendFormat("{0:N0} KB", pSize / 1024);

      return builder.ToString();
    }

    /// <summary>
    /// Compares to file name.
    /// </summary>
    /// <param name="pOther">The p other.</param>
    private int CompareToFileName(BatchItem pOther)
    {
      // Case-insensitive comparison of the name part only.
      return string.Compare(FileNameShort, pOther.FileNameShort, true);
    }
    /// <summary>
    /// Compares to path.
    /// </summary>
    /// <param name="pOther">The p other.</param>
    private int CompareToPath(BatchItem pOther)
    {
      return string.Compare(FileName, pOther.FileName, true);
    }
    /// <summary>
    /// Compares to date.
    /// </summary>
    /// <param name="pOther">The p other.</param>
    private int CompareToDate(BatchItem pOther)
    {
      return DateModified.CompareTo(pOther.DateModified);
    }
    /// <summary>
    /// Compares to size.
    /// </summary>
    /// <param name="pOther">The p other.</param>
    private int CompareToSize(BatchItem pOther)
    {
      // Negated so larger files sort first.
      return Size.CompareTo(pOther.Size) * -1;
    }
    /// <summary>
    /// Compares this item to another by the current sort order.
    /// </summary>
    /// <param name="obj">The other item.</param>
    public int CompareTo(Object obj)
    {
      // Any object that is not a BatchItem, null included, falls through to the ArgumentException
      // below.
      if (obj is BatchItem)
      {
        BatchItem pOther = (obj as BatchItem);

        var iResult = 0;
        switch (SortBy)
        {
          case SortByEnum.Name:
            iResult = CompareToFileName(pOther);
            break;
          case SortByEnum.Path:
            iResult = CompareToPath(pOther);
            break;
          case SortByEnum.Date:
            iResult = CompareToDate(pOther);

            if (iResult == 0)
              iResult = CompareToPath(pOther);

            break;
          case SortByEnum.Size:
            iResult = CompareToSize(pOther);

            if (iResult == 0)
              iResult = CompareToPath(pOther);

            break;
        }

        // The id tiebreak orders distinct items with equal keys by creation, so CompareTo returns
        // zero only for items that share an id.
        if (iResult == 0)
          iResult = _id.CompareTo(pOther._id);

        return iResult;
      }

      throw new ArgumentException();
    }

    #region IEquatable Members

    public bool Equals(BatchItem pBatchItem)
    {
			// Ordinal case-insensitive match on full paths, so two items for the same file are
			// equal even though their ids make CompareTo non-zero.
			return string.Equals(FileName, pBatchItem.FileName, StringComparison.OrdinalIgnoreCase);
    }
    #endregion
  }
}
