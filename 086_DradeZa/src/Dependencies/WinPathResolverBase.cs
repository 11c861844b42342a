/*
 * Default Windows path resolver. Relative and full path conversion, path comparison and relativity
 * checks go to Win32Util. Stamp and summary template checks are case-insensitive prefix tests
 * against StampUtil's folders. Stamp URIs are passed through unchanged.
 */
using System;
using Mirilix.Core.Utilities;
using DradeZa.Util;

namespace DradeZa.Dependencies
{
    public class WinPathResolverBase: IPDFPathResolver
    {
        /// <summary>
        /// The action and launch members below depend on the host (file system, shell, DMS): a
        /// platform resolver (WinBasicPathResolver, the Windows program's WinPathResolver) overrides
        /// every one it needs, and the base throws NotImplementedException, as it always has.
        /// </summary>
        public virtual string GetRelativePathForAction(IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI)
        {
            throw new NotImplementedException();
        }

        public virtual string GetFullPathForGoToRFullFileName(IDocumentPaths pDocument, string pTargetPath)
        {
            throw new NotImplementedException();
        }

        public virtual string GetFullPathForEditRelative(IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI, out bool pIsRelative)
        {
            throw new NotImplementedException();
        }

        public virtual string GetFullPathForUpdateFileSpec(IDocumentPaths pDocument, ref bool pIsURI)
        {
            throw new NotImplementedException();
        }

        public virtual bool LaunchPath(Document pDocument, string pTarget, string pParameters, bool pIsOpenAction, out Documents.DocumentOpenResultEnu pOpenResult)
        {
            throw new NotImplementedException();
        }

        public virtual string ResolveActionDestinationPath(Page pSourcePage, string pSourceFileName, bool pRelativeRequested, string pTargetFileName, out bool pIsRelative, out bool pSupportsGoToR)
        {
            throw new NotImplementedException();
        }

        public virtual string GetRelatedHyperlinkPath(Document pDocument)
        {
            throw new NotImplementedException();
        }

        public virtual bool LaunchURI(Document pDocument, string pDMSPath, string pURI)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the path unchanged as the stamp's URI.
        /// </summary>
        public virtual string GetURIForStamp(Document pDocument, string pPath)
        {
            return pPath;
        }

        /// <summary>
        /// Delegates to Win32Util. Example: from "C:\a\doc.pdf", the path "C:\a\b\x.pdf" should
        /// come back relative to that location.
        /// </summary>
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
        /// Prefix comparison uses the current culture and ignores case, so "c:\USERS\..." matches
        /// "C:\Users\...". A file whose name merely starts with the folder's text also matches.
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
        /// Turns every forward slash into a backslash, for example "a/b/c" becomes "a\b\c".
        /// </summary>
        public virtual string ReplaceSlashes(string pString)
        {
            return pString.Replace("/", "\\");
        }
    }
}
