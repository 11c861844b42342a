/*
 * Resets a ListView's columns for one of four views: projects, a folder's contents, an item's
 * history, or file review. Each method clears the existing columns before adding four new
 * left-aligned headers from the Resources strings, so calling one after another replaces the
 * layout instead of adding to it.
 */
using System.Windows.Forms;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    public static class ListViewExtensions
    {
        /// <summary>
        /// The column order Name, PublicID, Created, Type matches the subitem order built by
        /// ToListViewItem for IProject.
        /// </summary>
        public static void SwitchToProjectViewContext(this ListView pListView)
        {
            pListView.Columns.Clear();

            // Widths are in pixels.
            pListView.Columns.Add(Resources.StrName, 256, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrPublicID, 96, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrCreatedDate, 160, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrType, 96, HorizontalAlignment.Left);
        }

        /// <summary>
        /// Name, Status, Created, FileSize is the order used by ToListViewItem for both
        /// IProjectFile and IProjectFolder, so files and folders can share this view.
        /// </summary>
        public static void SwitchToProjectFolderViewContext(this ListView pListView)
        {
            pListView.Columns.Clear();

            pListView.Columns.Add(Resources.StrName, 256, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrStatus, 64, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrCreatedDate, 160, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrFileSize, 96, HorizontalAlignment.Left);
        }

        /// <summary>
        /// Four columns for history records: date, operation, email and comment.
        /// </summary>
        public static void SwitchToProjectItemHistoryRecordContext(this ListView pListView)
        {
            pListView.Columns.Clear();

            pListView.Columns.Add(Resources.StrDate, 160, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrOperation, 80, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrEmail, 192, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrComment, 256, HorizontalAlignment.Left);
        }

        /// <summary>
        /// Four equal 128-pixel columns for reviewing files: path, checked out by, session name and
        /// session ID.
        /// </summary>
        public static void SwitchToProjectFileReviewContext(this ListView pListView)
        {
            pListView.Columns.Clear();

            pListView.Columns.Add(Resources.StrProjectPath, 128, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrCheckedOutBy, 128, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrSessionName, 128, HorizontalAlignment.Left);
            pListView.Columns.Add(Resources.StrSessionID, 128, HorizontalAlignment.Left);
        }
    }
}
