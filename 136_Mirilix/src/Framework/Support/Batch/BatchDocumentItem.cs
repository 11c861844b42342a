/*
 * Wraps a Document as a list-view row whose columns are file name, folder and file size in KB, and
 * makes rows sortable through IComparable. The sort key is read from the static SortBy field at
 * each comparison, so one setting governs every instance. Size is read once from the local copy
 * when the row is built, while the Date key reads the file's last-write time from disk on every
 * comparison. Ties fall back to path and finally to creation order, so two distinct rows never
 * compare equal under a listed key.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Mirilix.Framework;
using DradeZa;

namespace Mirilix.Framework.Support.Batch
{
    public class BatchDocumentItem : ListViewItem, IComparable
    {
        public enum SortByEnum { Name, Path, Date, Size };
        /// <summary>
        /// Shared by all instances and pre-incremented in the constructor, so the first item gets 1
        /// and each later one a higher number.
        /// </summary>
        static private Int32 gCreateIndex = 0;
        /// <summary>
        /// Static, so changing it reorders every list of these items at its next sort, not just one
        /// list.
        /// </summary>
        static public BatchDocumentItem.SortByEnum SortBy = BatchDocumentItem.SortByEnum.Name;

        /// <summary>
        /// Creation order, used as the last tie-breaker in CompareTo.
        /// </summary>
        readonly Int32 pCreateIndex;
        readonly Document pDoc;

        /// <summary>
        /// Byte length of the local copy, or 0 when that file does not exist.
        /// </summary>
        readonly Int64 pFileSize = 0;

        public BatchDocumentItem(Document pDoc)
        {
            pCreateIndex = ++BatchDocumentItem.gCreateIndex;
            this.pDoc = pDoc;

            // Name and folder columns come from FileName, but the size below comes from
            // LocalFileName.
            this.Text = Path.GetFileName(pDoc.FileName);
            this.SubItems.Add(Path.GetDirectoryName(pDoc.FileName));

            if (File.Exists(pDoc.LocalFileName))
            {
                FileInfo lFileInfo = new FileInfo(pDoc.LocalFileName);
                pFileSize = lFileInfo.Length;
            }
            else
            {
                pFileSize = 0;
            }
            // Subitems are added in column order: folder, then size.
            this.SubItems.Add(FormatFileSize(pFileSize));
        }

        private String FormatFileSize(Int64 pFileSize)
        {
            // Anything under 1024 bytes, including 0, shows as 1 KB. Larger sizes truncate:
            // 2,500,000 bytes gives 2441 KB.
            Int64 lSize = (pFileSize < 1024L) ? 1024L : pFileSize;
            System.Text.StringBuilder lSb = new StringBuilder();
            lSb.AppendFormat("{0:N0} KB", lSize / 1024L);
            return lSb.ToString();
        }

        public DradeZa.Document Document
        {
            get { return pDoc; }
        }

        public String FileName
        {
            get { return pDoc.FileName; }
        }

        public long Size
        {
            get { return pFileSize; }
        }

        private Int32 CompareName(BatchDocumentItem pOther)
        {
            String lName = Path.GetFileName(pDoc.FileName);
            String lOtherName = Path.GetFileName(pOther.pDoc.FileName);
            // String.CompareTo is culture-sensitive and case-aware, not ordinal.
            return lName.CompareTo(lOtherName);
        }
        private Int32 ComparePath(BatchDocumentItem pOther)
        {
            String lName = pDoc.FileName;
            String lOtherName = pOther.pDoc.FileName;
            return lName.CompareTo(lOtherName);
        }
        private Int32 CompareDate(BatchDocumentItem pOther)
        {
            // Uses FileName, not LocalFileName, and hits the file system on each comparison. A
            // missing file gets FileInfo's placeholder time and so sorts as the oldest.
            FileInfo lFileInfo = new FileInfo(pDoc.FileName);
            FileInfo lOtherFileInfo = new FileInfo(pOther.pDoc.FileName);
            return lFileInfo.LastWriteTime.Ticks.CompareTo(lOtherFileInfo.LastWriteTime.Ticks);
        }
        private Int32 CompareSize(BatchDocumentItem pOther)
        {
            // Negated so larger files sort first.
            return -(this.Size.CompareTo(pOther.Size));
        }

        #region IComparable Members

        public Int32 CompareTo(Object obj)
        {
            // A null or foreign object fails this test and throws.
            if (obj is BatchDocumentItem)
            {
                BatchDocumentItem other = obj as BatchDocumentItem;
                Int32 result = 0;
                switch (BatchDocumentItem.SortBy)
                {
                    case BatchDocumentItem.SortByEnum.Name:
                        result = CompareName(other);
                        if (0 == result)
                        {
                            // Equal names fall straight to creation order, skipping the path.
                            return pCreateIndex.CompareTo(other.pCreateIndex);

                        }
                        else
                        {
                            return result;
                        }
                    case BatchDocumentItem.SortByEnum.Path:
                        result = ComparePath(other);
                        if (0 == result) 
                        {
                            return pCreateIndex.CompareTo(other.pCreateIndex);
                        }
                        else
                        {
                            return result;
                        }

                    case BatchDocumentItem.SortByEnum.Date:
                        result = CompareDate(other);
                        if (0 == result)
                        {
                            // Equal dates fall back to full path, then to creation order.
                            result = ComparePath(other);
                            if (0 == result)
                            {
                                return pCreateIndex.CompareTo(other.pCreateIndex);
                            }
                        }
                        return result;

                    case BatchDocumentItem.SortByEnum.Size:
                        result = CompareSize(other);
                        if (0 == result)
                        {
                            result = ComparePath(other);
                            if (0 == result)
                            {
                                return pCreateIndex.CompareTo(other.pCreateIndex);
                            }
                        }
                        return result;
                    default:
                        // Unreachable for the four defined keys.
                        return 0;
                }
            }
            else
            {
                throw new ArgumentException();
            }
        }

        #endregion
    }
}
