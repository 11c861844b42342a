/*
 * Embedded resource paths for general-purpose icons. Paths with <theme> resolve per loader; List,
 * for example, becomes Resources/Misc/list_dark.svg under the dark loader. Paths without the token
 * resolve to one file for both themes. Several constants share a path, and each loader caches by
 * the resolved name, so those constants return the same SKSvg object from that loader.
 */
namespace Mirilix.Core.Image
{
    /// <summary>
    /// The embedded resource path of image files.
    /// </summary>
    public static class MiscImages
    {
        public const string List = "Resources/Misc/list<theme>.svg";
        public const string Add = "Resources/Misc/add<theme>.svg";
        public const string Filter = "Resources/Misc/filter<theme>.svg";
        public const string Manage = "Resources/Misc/manage<theme>.svg";
        public const string Folder = "Resources/Misc/folder<theme>.svg";
        public const string Summary = "Resources/Misc/summary<theme>.svg";
        public const string Calendar = "Resources/Misc/calendar<theme>.svg";
        public const string Checkmark = "Resources/Misc/checkmark<theme>.svg";
        /// <summary>
        /// GreenCheckmark has no token, so it stays one untinted file beside the themed Checkmark.
        /// </summary>
        public const string GreenCheckmark = "Resources/Misc/checkmark_green.svg";

        public const string SortDown = "Resources/Misc/sort_down<theme>.svg";
        public const string SortUp = "Resources/Misc/sort_up<theme>.svg";
        public const string SortAlpha = "Resources/Misc/sort_alpha<theme>.svg";
        /// <summary>
        /// Spinner is untinted, so both theme loaders resolve it to spinner.svg.
        /// </summary>
        public const string Spinner = "Resources/Misc/spinner.svg";
        public const string LeftArrow = "Resources/Misc/left_arrow<theme>.svg";
        public const string RightArrow = "Resources/Misc/right_arrow<theme>.svg";
        public const string Ellipses = "Resources/Misc/ellipses<theme>.svg";
        public const string Connected = "Resources/Misc/connected<theme>.svg";
        public const string Disconnected = "Resources/Misc/disconnected<theme>.svg";
        public const string Download = "Resources/Misc/download<theme>.svg";
        public const string Open = "Resources/Misc/open<theme>.svg";
        public const string More = "Resources/Misc/more<theme>.svg";
        public const string Preferences = "Resources/Misc/preferences<theme>.svg";

        /// <summary>
        /// Delete, Close and Cancel share one file, so callers of any of the three receive the same
        /// cached SKSvg from a given loader, and changing this file changes all three.
        /// </summary>
        public const string Delete = "Resources/Misc/delete_close_cancel<theme>.svg";
        public const string Close = "Resources/Misc/delete_close_cancel<theme>.svg";
        public const string Cancel = "Resources/Misc/delete_close_cancel<theme>.svg";

        /// <summary>
        /// StudioImages.EditSheetMetaData holds this same path, so it shares the cache entry too.
        /// </summary>
        public const string Edit = "Resources/Misc/edit<theme>.svg";
        public const string Share = "Resources/Misc/share<theme>.svg";
        public const string MagnifyingGlass = "Resources/Misc/magnifying_glass<theme>.svg";
        public const string Cut = "Resources/Misc/cut<theme>.svg";
        public const string Copy = "Resources/Misc/copy<theme>.svg";
        public const string Paste = "Resources/Misc/paste<theme>.svg";
        public const string AlertInformation = "Resources/Misc/alert_information<theme>.svg";
        /// <summary>
        /// Only AlertInformation is themed; the warning, error and question alerts and the two
        /// Warning images have no token, so each resolves to a single file.
        /// </summary>
        public const string AlertWarning = "Resources/Misc/alert_warning.svg";
        public const string AlertError = "Resources/Misc/alert_error.svg";
        public const string AlertQuestion = "Resources/Misc/alert_question.svg";
        public const string WarningRed = "Resources/Misc/warning_red.svg";
        public const string WarningYellow = "Resources/Misc/warning_yellow.svg";
        /// <summary>
        /// MoreInformation and MoreInfo below hold the same path and share one cache entry per
        /// loader.
        /// </summary>
        public const string MoreInformation = "Resources/Misc/more_info<theme>.svg";

        public const string File = "Resources/Misc/file<theme>.svg";
        public const string Graph = "Resources/Misc/graph<theme>.svg";
        public const string Paperclip = "Resources/Misc/paperclip<theme>.svg";
        public const string Pin = "Resources/Misc/pin<theme>.svg";
        public const string Tag = "Resources/Misc/tag<theme>.svg";
        public const string Trash = "Resources/Misc/trash<theme>.svg";
        public const string Help = "Resources/Misc/help<theme>.svg";
        public const string Create = "Resources/Misc/create<theme>.svg";


        public const string Key = "Resources/Misc/key<theme>.svg";
        public const string Revu = "Resources/Misc/revu<theme>.svg";
        public const string Profile = "Resources/Misc/profile<theme>.svg";
        public const string MoreInfo = "Resources/Misc/more_info<theme>.svg";
    }
}
