namespace Mirilix.Windows
{
    using System.Collections.Generic;
    using Mirilix.Core.Graphics;

    /// <summary>Stores settings for saving/submitting files.</summary>
    public class SaveAsSettings
    {
        /// <summary>Prompt for filename or use FileName.</summary>
        public readonly bool Prompt;

        /// <summary>File name/path.</summary>
        public readonly string FileName;

        /// <summary>
        /// True to strip out password-dependent properties while saving PDF.
        /// </summary>
        public readonly bool FDFNoPassword;

        /// <summary>
        /// The list of fields if exporting FDF.
        /// </summary>
        public readonly List<string> FDFFieldList;

        /// <summary>
        /// Selected pages.
        /// </summary>
        public readonly List<int> SelectedPages;

        /// <summary>
        /// Restrict save as to markups only or not.
        /// </summary>
        public readonly bool MarkupsOnly;

        /// <summary>
        /// Restrict save as to use the active DMS.
        /// </summary>
        public readonly bool UseActiveDMS;

        /// <summary>
        /// Disables DMS use.
        /// </summary>
        public readonly bool DisableDMS;

        /// <summary>
        /// Restores the directory to prev before the dialog.
        /// </summary>
        public readonly bool RestoreDirectory;

        /// <summary>
        /// Area of the selected pages to use.
        /// </summary>
        public BBRectangleF Rect;

        /// <summary>Overloaded constructor.</summary>
        public SaveAsSettings(bool pPrompt, string pFileName, bool pFDFNoPassword, List<string> pFDFFieldList,
            List<int> pSelectedPages, bool pMarkupsOnly, bool pUseActiveDMS, bool pDisableDMS, bool pRestoreDirectory, BBRectangleF pRect)
        {
            // Lists and the rectangle are stored as passed, not copied, so later changes by the
            // caller show through. Rect is the one field left writable after construction.
            this.Prompt = pPrompt;
            this.FileName = pFileName;
            this.FDFNoPassword = pFDFNoPassword;
            // Null means no FDF field list was given; the parameterless constructor leaves it
            // null.
            this.FDFFieldList = pFDFFieldList;
            // Null means no page selection was passed; the parameterless constructor leaves it
            // null.
            this.SelectedPages = pSelectedPages;
            this.MarkupsOnly = pMarkupsOnly;
            this.UseActiveDMS = pUseActiveDMS;
            this.DisableDMS = pDisableDMS;
            this.RestoreDirectory = pRestoreDirectory;
            // Overloads without a rectangle pass BBRectangleF.Empty, so callers should treat Empty
            // as meaning no area was chosen.
            this.Rect = pRect;
        }

        /// <summary>Overloaded constructor.</summary>
        public SaveAsSettings()
            : this(true, null, false, null, null, false, false, false, false, BBRectangleF.Empty) { }

        /// <summary>Overloaded constructor.</summary>
        public SaveAsSettings(bool pPrompt, string pFileName)
            : this(pPrompt, pFileName, false, null, null, false, false, false, false, BBRectangleF.Empty) { }

        /// <summary>Overloaded constructor.</summary>
        public SaveAsSettings(bool pPrompt, string pFileName, bool pFDFNoPassword, List<string> pFDFFieldList,
            List<int> pSelectedPages, bool pMarkupsOnly, bool pUseActiveDMS, bool pDisableDMS,
            bool pRestoreDirectory)
            : this(pPrompt, pFileName, pFDFNoPassword, pFDFFieldList, pSelectedPages, pMarkupsOnly,
                   pUseActiveDMS, pDisableDMS, pRestoreDirectory, BBRectangleF.Empty) { }
    }
}
