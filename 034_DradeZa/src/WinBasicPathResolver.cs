/*
 * Windows path handling for document links. It converts link targets between full paths and paths
 * relative to a document's folder, and starts launch targets through the operating system. When
 * links are matched, it names a document by its full file name. Relative paths are resolved
 * through the document's DMS paths when it has them, and otherwise against the folder of its file
 * name, falling back to the current directory.
 */
using System;
using System.IO;
using System.Text;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using DradeZa.Dependencies;

namespace DradeZa
{
    public class WinBasicPathResolver : WinPathResolverBase
    {
        /// <summary>
        /// Returns pTargetPath relative to the document's folder. If that conversion throws, the
        /// target is returned unchanged; pIsURI is never changed.
        /// </summary>
        public override string GetRelativePathForAction(IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI)
        {
            string path = pTargetPath;

            string basePath = GetDocumentDirectory(pDocument);
            try
            {
                path = GetRelativePath(basePath, pTargetPath);
            }
            catch
            {
                // do nothing
            }
            return path;
        }

        public override string GetFullPathForGoToRFullFileName(IDocumentPaths pDocument, string pTargetPath)
        {
            string fullPath = pTargetPath;
            // Only relative targets are resolved; absolute ones pass through.
            if (IsRelative(fullPath))
            {
                // DMS paths take precedence over the file-system folder.
                if (pDocument.DMSDocumentPaths != null)
                {
                    fullPath = pDocument.DMSDocumentPaths.GetFullPathFromRelative(pTargetPath, true);
                }
                else
                {
                    fullPath = GetFullPath(GetDocumentDirectory(pDocument), pTargetPath);
                }
            }

            return fullPath;
        }

        /// <summary>
        /// With DMS paths, a relative target is resolved through them and pIsURI becomes true.
        /// Without them, a URI target is returned unchanged with pIsRelative false, and a relative
        /// file path is resolved against the document's folder.
        /// </summary>
        public override string GetFullPathForEditRelative(IDocumentPaths pDocument,
            string pTargetPath, ref bool pIsURI, out bool pIsRelative)
        {
            string fullPath = pTargetPath;
            pIsRelative = false;
            if (pDocument.DMSDocumentPaths != null)
            {
                pIsRelative = IsRelative(pTargetPath);
                if (pIsRelative)
                {
                    fullPath = pDocument.DMSDocumentPaths.GetFullPathFromRelative(pTargetPath, false);
                    pIsURI = true;
                }
            }
            else if (!pIsURI)
            {
                pIsRelative = IsRelative(pTargetPath);
                if (pIsRelative)
                {
                    fullPath = GetFullPath(GetDocumentDirectory(pDocument), pTargetPath);
                }
            }
            
            return fullPath; 
        }
        
        /// <summary>
        /// The folder of the document's file, or the current directory when it has none.
        /// </summary>
        private static string GetDocumentDirectory(IDocumentPaths pDocument)
        {
            string basePath = Path.GetDirectoryName(pDocument.EventualFileName);
            if (string.IsNullOrEmpty(basePath))
            {
                // A document whose file name has no folder part is resolved against the process's
                // current directory.
                basePath = Directory.GetCurrentDirectory();
            }
            return basePath;
        }

        public override string GetFullPathForUpdateFileSpec(IDocumentPaths pDocument, ref bool pIsURI)
        {
            return pDocument.EventualFileName;
        }

        public override string GetURIForStamp(Document pDocument, string pPath)
        {
            return pPath;
        }

        public override bool LaunchPath(Document pDocument, string pTarget, string pParameters,
                bool pIsOpenAction, out Documents.DocumentOpenResultEnu pOpenResult)
        {
            // Every path that returns reports Success, including the ones that return false.
            pOpenResult = Documents.DocumentOpenResultEnu.Success;
            
            // this is Windows-only method to launch email
            if (WebUtil.IsEmail(pTarget))
            {
                // Email targets get a mailto: prefix if they lack one and are started directly,
                // without path resolution.
                if (!pTarget.StartsWith("mailto:"))
                {
                    pTarget = "mailto:" + pTarget;
                }

                if (pIsOpenAction)
                {
                    StringBuilder sbMailCommand = new StringBuilder();
                    sbMailCommand.Append(pTarget);
                    if (pParameters != null)
                    {
                        sbMailCommand.Append(' ');
                        sbMailCommand.Append(pParameters);
                    }

                    // For open actions, the user warning must accept the command line (target plus
                    // parameters). Otherwise nothing is started and false is returned.
                    if (!pDocument.Documents.DoOpenActionWarning(sbMailCommand.ToString()))
                    {
                        return false;
                    }
                }
                
                System.Diagnostics.Process.Start(pTarget, pParameters);
                return true;
            }
            
            string path = pTarget;
            // An existing rooted path is used as it is. Anything else is resolved against the
            // folder of BaseFileName when that folder is known.
            if (!File.Exists(path) || !Path.IsPathRooted(path))
            {
                string basePath = Path.GetDirectoryName(pDocument.BaseFileName);
                if (!string.IsNullOrEmpty(basePath))
                {
                    path = GetFullPath(basePath, path);
                }
            }
            
            // Unescaping happens after resolution, so %20 in a target becomes a space before
            // launch.
            path = Uri.UnescapeDataString(path);

            if (pIsOpenAction)
            {
                StringBuilder sbCommand = new StringBuilder();
                sbCommand.Append(path);
                if (pParameters != null)
                {
                    sbCommand.Append(' ');
                    sbCommand.Append(pParameters);
                }

                if (!pDocument.Documents.DoOpenActionWarning(sbCommand.ToString()))
                {
                    return false;
                }
            }
        
            System.Diagnostics.Process.Start(path, pParameters);
            return true;
        }

        public override string ResolveActionDestinationPath(Page pSourcePage, string pSourceFileName, bool pRelativeRequested,
                string pTargetFileName, out bool pIsRelative, out bool pSupportsGoToR)
        {
            Document doc = pSourcePage.Document;

            // Always true on this resolver.
            pSupportsGoToR = true;

            // When relative is requested, the target is made relative to the source file's folder,
            // or to the current directory if that folder is empty or cannot be read. If the
            // conversion fails, or relative was not requested, the target is returned as it is
            // with pIsRelative false.
            if (pRelativeRequested)
            {
                string basePath;
                try
                {
                    basePath = Path.GetDirectoryName(pSourceFileName);
                    if (string.IsNullOrEmpty(basePath))
                    {
                        basePath = Directory.GetCurrentDirectory();
                    }
                }
                catch (Exception)
                {
                    basePath = Directory.GetCurrentDirectory();
                }

                try
                {
                    string path = GetRelativePath(basePath, pTargetFileName);
                    pIsRelative = true;
                    return path;
                }
                catch
                {
                    // no-op (will use target file name)
                }
            }

            pIsRelative = false;
            return pTargetFileName;
        }

        /// <summary>
        /// UpdateHyperlinks compares link targets with this value, so on this resolver a link
        /// matches a source document only by its full file name.
        /// </summary>
        public override string GetRelatedHyperlinkPath(Document pDocument)
        {
            if (pDocument == null)
            {
                throw new ArgumentNullException();
            }
            
            return pDocument.FullFileName;
        }
    }
}
