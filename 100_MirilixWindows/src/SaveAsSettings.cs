/*
 * Bundles the options for a save-as operation into one object. Every field is set through the
 * ten-parameter constructor, and the two shorter constructors chain into it. All fields are
 * readonly except Rect. The list fields keep the caller's list instances, so their contents can
 * still change after construction.
 */
using System.Collections.Generic;

using Mirilix.Core.Graphics;

namespace Mirilix.Windows
{
    public class SaveAsSettings
    {
        public readonly bool Prompt;
        public readonly string FileName;
        public readonly bool FDFNoPassword;
        public readonly List<string> FDFFieldList;
        public readonly List<int> SelectedPages;
        public readonly bool MarkupsOnly;
        public readonly bool UseActiveDMS;
        public readonly bool DisableDMS;
        public readonly bool RestoreDirectory;
        /// <summary>
        /// Not readonly, unlike the other fields, so callers can reassign it after construction.
        /// </summary>
        public BBRectangleF Rect;

        public SaveAsSettings(bool pPrompt, string pFileName, bool pFDFNoPassword, List<string> pFDFFieldList, List<int> pSelectedPages, bool pMarkupsOnly, bool pUseActiveDMS, bool pDisableDMS, bool pRestoreDirectory, BBRectangleF pRect)
        {
            Prompt = pPrompt;
            FileName = pFileName;
            FDFNoPassword = pFDFNoPassword;
            FDFFieldList = pFDFFieldList;
            SelectedPages = pSelectedPages;
            MarkupsOnly = pMarkupsOnly;
            UseActiveDMS = pUseActiveDMS;
            DisableDMS = pDisableDMS;
            RestoreDirectory = pRestoreDirectory;
            Rect = pRect;
        }

        /// <summary>
        /// Defaults: prompt on, every flag false, no file name, null field and page lists, and an
        /// empty rectangle.
        /// </summary>
        public SaveAsSettings()
            : this(true, null, false, null, null, false, false, false, false, BBRectangleF.Empty)
        {

        }

        /// <summary>
        /// Same as the full constructor, with Rect set to BBRectangleF.Empty.
        /// </summary>
        public SaveAsSettings(bool pPrompt, string pFileName, bool pFDFNoPassword, List<string> pFDFFieldList, List<int> pSelectedPages, bool pMarkupsOnly, bool pUseActiveDMS, bool pDisableDMS, bool pRestoreDirectory)
            : this(pPrompt, pFileName, pFDFNoPassword, pFDFFieldList, pSelectedPages, pMarkupsOnly, pUseActiveDMS, pDisableDMS, pRestoreDirectory, BBRectangleF.Empty)
        {
        }
    }
}
