using System;
using Mirilix.Core.Utilities;
using DradeZa.Util;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// Windows path rules delegated to Win32Util; every member is virtual so hosts can redirect
    /// stamp and template locations.
    /// </summary>
    public class WinPathResolverBase: IPDFPathResolver
    {
        public virtual string GetURIForStamp(Document pDocument, string pPath)
        {
            return pPath;
        }

        public virtual string GetRelativePath(string pPathFrom, string pPath)
        {
            return Win32Util.GetRelativePath(pPathFrom,pPath);
        }

        public virtual string GetFullPath(string pPathFrom, string pPath) 
        {
            return Win32Util.GetFullPath(pPathFrom, pPath);
        }

        public virtual bool IsRelative(string pFileName)
        {
            return Win32Util.IsRelative(pFileName);
        }

        public virtual bool ComparePaths(string pPath1, string pPath2)
        {
            return Win32Util.ComparePaths(pPath1, pPath2);
        }
        /// <summary>
        /// Plain prefix test with culture-aware, case-insensitive comparison; a folder whose name
        /// merely begins with the stamp folder name also matches.
        /// </summary>
        public virtual bool IsStampPath(string pFileName)
        {
            return pFileName.StartsWith(StampUtil.GetStampFolder(), StringComparison.CurrentCultureIgnoreCase);
        }
        public virtual bool IsSummaryTemplatePath(string pFileName)
        {
            return pFileName.StartsWith(StampUtil.GetTemplateFolder(), StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Converts forward slashes to Windows separators; a null argument throws.
        /// </summary>
        public virtual string ReplaceSlashes(string pString)
        {
            return pString.Replace("/", "\\");
        }
    }
}
