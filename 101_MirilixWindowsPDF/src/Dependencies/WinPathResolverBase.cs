using System;

using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Utilities;
using Mirilix.Utilities.Stamp;

namespace Mirilix.Windows.PDF.Dependencies
{
	/// <summary>
	/// Truth be told this class really realy should be located in the plugin. But this is easier
	/// for everyone at the moment and since this code doesn't any anything special or complicated
	/// it will be easy to move this when needed
	/// </summary>
	public class WinPathResolverBase : IPathResolver
	{
		/// <summary>
		/// Most members throw NotImplementedException, so a platform subclass must override every
		/// one it needs.
		/// </summary>
		public virtual string GetRelativePathForAction(Document pDocument, string pTargetPath, ref bool pIsURI)
        {
            throw new NotImplementedException();
        }


		public virtual string GetFullPathForGoToRFullFileName(Document pDocument, string pTargetPath)
		{
			throw new NotImplementedException();
		}

		public virtual string GetFullPathForEditRelative(Document pDocument, string pTargetPath, ref bool pIsURI, out bool pIsRelative)
        {
            throw new NotImplementedException();
        }

		public virtual string GetFullPathForUpdateFileSpec(Document pDocument, ref bool pIsURI)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Stamp paths are handed back unchanged as URIs.
		/// </summary>
		public virtual string GetURIForStamp(Document pDocument, string pPath)
		{
			return pPath;
        }

        public virtual bool LaunchPath(Document pDocument, string pTarget, string pParameters, bool pIsOpenAction)
        {
			throw new NotImplementedException();
		}

        public virtual string ResolveActionDestinationPath(DradeZa.Page pSourcePage, string pSourceFileName, bool pRelativeRequested, string pTargetFileName, out bool pIsRelative, out bool pSupportsGoToR)
        {
            throw new NotImplementedException();
        }

		public virtual string GetRelatedHyperlinkPath(Document pDocument)
		{
			throw new NotImplementedException();
		}

		public virtual bool LaunchURI(Document pDocument, string pDMSPath, string pURI)
		{
			// This should never happen because LaunchPath and LaunchURI should both have overrides
			throw new NotImplementedException();
		}

        /// <summary>
        /// Path helpers delegate to Win32Util.
        /// </summary>
        public virtual string GetRelativePath(string pPathFrom, string pPath)
        {
            return Win32Util.GetRelativePath(pPathFrom, pPath);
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
		/// Prefix test against the stamp folder, ignoring case; a sibling folder whose name starts
		/// with the same text also matches. A null name throws.
		/// </summary>
		public virtual bool IsStampPath(string pFileName)
		{
			return pFileName.StartsWith(StampUtil.GetStampFolder(), StringComparison.CurrentCultureIgnoreCase);
		}

		public virtual string ReplaceSlashes(string pString)
		{
			// Turns forward slashes into Windows backslashes.
			return pString.Replace("/", "\\");
		}
	}
}
