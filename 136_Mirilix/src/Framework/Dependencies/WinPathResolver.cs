using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Framework.DMS;
using DradeZa;
using DradeZa.Dependencies;
using DocumentOpenResultEnu = DradeZa.Documents.DocumentOpenResultEnu;
using DradeZa.Forms;
using DradeZa.Util;
using Mirilix.Properties;
using DradeZa.Dependencies;

namespace Mirilix.Framework.Dependencies
{
    /// <summary>
    /// Implementation of Managed path resolution (PathResolver interface) for both paths 
    /// on the local file system as well those managed in remote content repositorires (DMS and for legacy 
    /// ProjectWise Content Server repositories).
    /// </summary>
    public class WinPathResolver : Mirilix.Windows.PDF.Dependencies.WinPathResolverBase
    {
        /// <summary>
        /// Converts an absolute path to a relative path that can be sent to the host program (or process)
        /// for opening. For many file formats, such as PDF, this process results in a web like URL that is 
        /// generated and returned. For native path resoulution, this will generate and return a 
        /// standard relative path.
        /// </summary>
        /// <param name="pDocument">Contextual document that requires this action.</param>
        /// <param name="pTargetPath">Path to target destination document or file.</param>
        /// <param name="pIsURI">Is path a URI.</param>
        /// <returns>Relative path, or URI, to destination file or document.</returns>
        public override string GetRelativePathForAction(Document pDocument, string pTargetPath, ref bool pIsURI)
        {
            if (pDocument.DMSDocument != null)
            {
                // Some repositories forbid relative links, so the absolute target is kept
                // unchanged.
                if (pDocument.DMSDocument.AllowRelativePath == false)
                {
                    return pTargetPath;
                }
                Uri sourceDir = new Uri(DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath));
                Uri destDir = new Uri(DMSManager.GetURI(pTargetPath));

                // This can be URI encoded like file:/// .. so we want to UnEscapeDataString it
                Uri relativeUri = sourceDir.MakeRelativeUri(destDir);
                // MakeRelativeUri gives an escaped string; decoding turns, for example,
                // "a%20b.pdf" back into "a b.pdf" before it is stored.
                string relativeUriStr = WebUtil.BBUrlDecode(relativeUri.ToString(), true);
                // Make sure the returned relative path does not contain a scheme. If it does, then
                // the dest path was not on the same remote repository and the original dest path is kept.
                if (IsRelative(relativeUriStr))
                {
                    // Set to success
                    pTargetPath = relativeUriStr;
                    pIsURI = false;
                }
            }
            else
            {
                if (pIsURI == false)
                {
                    // Only local targets are made relative; ProjectWise targets stay absolute. The
                    // order of the checks guards against a null Redline.Core before DMSManager is
                    // used.
                    if ((Redline.Core == null) || (DMSManager.IsProjectWise(pTargetPath) == false))
                    {
                        // Make sure source document path has been set and we aren't
                        // running old code in memory that doesn't setr ewdaction path
                        string sourceDir = System.IO.Path.GetDirectoryName(pDocument.EventualFileName);

                        if (string.IsNullOrEmpty(sourceDir))
                        {
                            // Source directory is empty, this should't happen, but it probably means that the user is somehow running older
                            // code in memory that does not support relative redaction paths. The prior code probably did not change the
                            // current directory of the process to that of the redaction documents. This code compensates for that back staged
                            // code.
                            sourceDir = Directory.GetCurrentDirectory();
                        }
                        //
                        // If the destination does not share the same root, this will fail. For example if the destination is 
                        // on the D: drive, and the source is on the C: drive... a relative path can not be created. Catch the
                        // exception and leave the pTargetPath unchanged, meaning it will remain and absolute path.
                        //
                        try
                        {
                            // If this throws, the target is left as the absolute path that came
                            // in.
                            pTargetPath = GetRelativePath(sourceDir, pTargetPath);
                        }
                        catch
                        {
                            // Anything that does throw will be squashed just fine...
                        }
                    }
                }
            }

            return pTargetPath;
        }

        /// <summary>
        /// Converts a relative path in a GoToR action to a full path for computing target object
        /// exists in the source document.
        /// </summary>
        /// <param name="pDocument">Contextual document that requires this action.</param>
        /// <param name="pTargetPath">Path to target destination document or file.</param>
        /// <returns>Full version of destination path.</returns>
        public override string GetFullPathForGoToRFullFileName(Document pDocument, string pTargetPath)
        {
            var dest = pTargetPath;
            bool isRelative = IsRelative(dest);

            if (isRelative == true)
            {
                // This assumes DMSDocument is not null whenever the path is relative; a local
                // document with a relative path would throw here.
                if (DMSManager.IsProjectWise(pDocument.DMSDocument.RemoteFilePath))
                {
                    // Remote PW document have a filename only portion
                    string projectWiseDir = DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath);
                    projectWiseDir = projectWiseDir.Substring(0, projectWiseDir.Length - pDocument.DMSDocument.FileNameOnly.Length);
                    dest = projectWiseDir + dest;
                }
                else
                {
                    Uri sourceDir = new Uri(DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath));
                    Uri relPath = new Uri(dest, UriKind.Relative);
                    // Joining with a base Uri drops the source's last segment, so "x/c.pdf"
                    // against ".../a/b.pdf" resolves to ".../a/x/c.pdf".
                    Uri destPath = new Uri(sourceDir, relPath);
                    dest = WebUtil.BBUrlDecode(destPath.AbsoluteUri, true);
                }
            }
            return dest;
        }

        /// <summary>
        /// Converts a relative path in an action to a full path for use when editting an action's dialog box.
        /// </summary>
        /// <param name="pDocument">Contextual document that requires this action.</param>
        /// <param name="pTargetPath">Path to target destination document or file.</param>
        /// <param name="pIsURI">Is destination path a URI.</param>
        /// <param name="pIsRelative">Was relative path used.</param>
        /// <returns>Full version of destination path.</returns>
        public override string GetFullPathForEditRelative(Document pDocument, string pTargetPath, ref bool pIsURI, out bool pIsRelative)
        {
            var dest = pTargetPath;
            pIsRelative = false;
            // source remote, use remote dest
            if (pDocument.DMSDocument != null)
            {
                pIsRelative = IsRelative(pTargetPath);
                if (pIsRelative == true)
                {
                    Uri sourceDir = new Uri(DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath));
                    Uri relPath = new Uri(pTargetPath, UriKind.Relative);
                    Uri destPath = new Uri(sourceDir, relPath);
                    dest = WebUtil.BBUrlDecode(destPath.AbsoluteUri);
                    // A remote source always yields an absolute URI, so the caller is told the
                    // destination is now a URI.
                    pIsURI = true;
                }
            }
            else
            {
                if (pIsURI == false)
                {
                    pIsRelative = IsRelative(pTargetPath);
                    // we don't do anything with URI destinations
                    // native layout
                    if (pIsRelative == true)
                    {
                        // Make sure source document path has been set and we aren't
                        // running old code in memory that doesn't setr ewdaction path
                        string sourceDir = System.IO.Path.GetDirectoryName(pDocument.EventualFileName);
                        if (string.IsNullOrEmpty(sourceDir))
                        {
                            // Source directory is empty, this should't happen, but it probably means that the user is somehow running older
                            // code in memory that does not support relative redaction paths. The prior code probably did not change the
                            // current directory of the process to that of the redaction documents. This code compensates for that back staged
                            // code.
                            sourceDir = Directory.GetCurrentDirectory();
                        }
                        // An absolute or URI destination is returned unchanged, with pIsRelative
                        // false when the caller says it is a URI.
                        dest = GetFullPath(sourceDir, pTargetPath);
                    }
                }
                
            }
            return dest;
        }

        /// <summary>
        /// Gets the path for the UpdateFileSpec() action call.
        /// </summary>
        /// <param name="pDocument">Contextual document that requires this action.</param>
        /// <param name="pIsURI">Is destination path a URI.</param>
        /// <returns>Path for UpdateFileSpec().</returns>
        public override string GetFullPathForUpdateFileSpec(Document pDocument, ref bool pIsURI)
        {
            if (pDocument.DMSDocument != null)
            {
                // For remote documents the file spec must be the repository URI rather than the
                // local cache file, so the URI flag is forced on.
                pIsURI = true;
                return DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath);
            }
            return pDocument.EventualFileName;
        }

        /// <summary>
        /// Gets the file path, or URI, to be recorded in the StartupDocument entry of Root's OpenAction entry. The StartupDocument entry 
        /// is used to specify that a specific document within a PDF package should be opened on startup.
        /// </summary>
        /// <param name="pDocument">Contextual document that requires this action.</param>
        /// <param name="pPath">Path to startup document.</param>
        /// <returns>Represented path or URI pointing to startup document.</returns>
        public override string GetURIForStamp(Document pDocument, string pPath)
        {
            if (pDocument.DMSDocument != null)
            {
                return DMSManager.GetURI(pPath);
            }
            return pPath;
        }

        /// <summary>
        /// Launch a path. For remote repositories, does an appropriate cast and call on the repsective repository library for each type.
        /// </summary>
        /// <param name="pDocument">Contextual document that requires this action.</param>
        /// <param name="pTarget">Target file path to launch with system.</param>
        /// <param name="pParameters">The paramters passed by the host program. These parameters are ignored... except for case of embedded PDF object launching.</param>
        /// <param name="pIsOpenAction">
        /// True when this call is being made from Catalog OpenAction handling. The responding application is free to ignore this - 
        /// but if appropriate. Internal handling generally always returns true. If the Cancel entry is returned
        /// the user requested to cancel the open action.
        /// </param>
        /// <returns>True when user requested launch should continue, False when request should be cancelled.
        /// The return value is typically always true, but can be false when a request is to launch an open action by the user is denied.
        /// Only return false when this call has been invoked from open action handling (pIsOpenAction = true).</returns>
        public override bool LaunchPath(Document pDocument, string pTarget, string pParameters, bool pIsOpenAction)
        {
            string sourcePath = pTarget;
            bool isRelative = false;
            // Source is ON remote server
            if (pDocument.DMSDocument != null)
            {
                pDocument.Documents.DoActionStarted();

                // A string that cannot be parsed even as a relative URI is handed straight to the
                // DMS open. The action-ended call below must stay paired with the action-started
                // call above.
                if (Uri.TryCreate(sourcePath, UriKind.RelativeOrAbsolute, out Uri sourceUri))
                {
                    isRelative = !sourceUri.IsAbsoluteUri;
                    if (isRelative)
                    {
                        // "%" and "#" are escaped before parsing, so that a literal "#" in a
                        // remote name is not read as a fragment and a literal "%" is not read as
                        // an escape. The order matters: "%" must go first so the "%23" just
                        // written is not escaped again.
                        Uri remoteUri = new Uri(DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath).Replace("%", "%25").Replace("#", "%23"));

                        Uri relativeUri = new Uri(sourcePath, UriKind.Relative);
                        Uri launchDestPath = new Uri(remoteUri, relativeUri);
                        // The escaping is undone in the reverse order to give back the original
                        // characters.
                        sourcePath = WebUtil.BBUrlDecode(launchDestPath.AbsoluteUri).Replace("%23", "#").Replace("%25", "%");
                    }
                }
                else
                {
                    Redline.Core.DMSManager.Open(sourcePath, true, true, out DocumentOpenResultEnu ignored, null, false);
                    pDocument.Documents.DoActionEnded();
                    return true;
                }
            }
            // its local to the machine, make sure its not relative
            else
            {
                // A local target that does not exist or is not rooted is resolved against the
                // document's folder; an empty folder leaves it as it came in.
                if ((File.Exists(sourcePath) == false) || (Path.IsPathRooted(sourcePath) == false))
                {
                    string directory = System.IO.Path.GetDirectoryName(pDocument.BaseFileName);
                    if (string.IsNullOrEmpty(directory) == false)
                    {
                        sourcePath = GetFullPath(directory, sourcePath);
                    }
                }
            }

            // See if the launch target is a PDF
            if ((sourcePath != null) && (System.IO.Path.GetExtension(sourcePath).ToLower() == ".pdf"))
            {
                if ((isRelative == true) && (pDocument.DMSDocument != null))
                {
                    // This assumes the remote document is an ADMSDocument; another DMSDocument
                    // type gives null and the call throws.
                    sourcePath = (pDocument.DMSDocument as ADMSDocument).DMS.BuildFullPath(sourcePath);
                }

                Redline.Core.DMSManager.Open(sourcePath, true, true, out DocumentOpenResultEnu _, null, false);
            }
            else if (isRelative || Redline.Core.DMSManager.IsADMS(sourcePath))
            {
                // A path with no extension, and needing no conversion, is taken to be a folder, so
                // the user picks PDFs from a dialog.
                if (System.IO.Path.HasExtension(sourcePath) || Redline.Core.DMSManager.SiteNeedsXLConversion(sourcePath, out string _))
                {
                    Redline.Core.DMSManager.OpenNonPDF(sourcePath, true);
                }
                else if (Redline.Core.DMSManager.OpenFilesDialog(sourcePath, true, true, true, false, DMSFileFilterType.PDF, out List<ADMSDocument> files, "") == DialogResult.OK)
                {
                    DocumentOpenResultEnu openResult = default(DocumentOpenResultEnu);
                    foreach (ADMSDocument file in files)
                    {
                        Redline.Core.Documents.Open(file.LocalFileName, false, ref openResult, false, file);
                    }
                }
            }
            else
            {
                InboundAction inboundAction = InboundAction.Resource;
                // The open action warning gets invoked if this method was called from 
                // the root catalog open action handler. 
                if (pIsOpenAction)
                {
                    inboundAction = InboundAction.LaunchUnsafe;
                }
                else
                {
                    inboundAction = InboundAction.LaunchSafe;
                }

                if (pDocument.Documents.DoInboundAction(new InboundActionEventArgs(inboundAction,
                    null, sourcePath)) == false)
                {
                    pDocument.Documents.DoActionEnded();
                    return false;
                }
                // Other types of docs, launch them in the OS
                //
                // If the Start Directory is not set, some OSes get weird and
                // launch something else.
                else
                {
                    ProcessStartInfo launchInfo = new ProcessStartInfo();
                    launchInfo.FileName = sourcePath;
                    // The working directory is the source document's folder, so the launched
                    // program resolves its relative paths the same way.
                    launchInfo.WorkingDirectory = Path.GetDirectoryName(pDocument.BaseFileName);
                    launchInfo.Arguments = pParameters;
                    Process.Start(launchInfo);
                }
            }
            pDocument.Documents.DoActionEnded();
            return true;
        }

        /// <summary>
        /// Converts a local file system path to the appropriate destination path for navigating to 
        /// a location in a document or file. This is used for action like GoTo(R), Launch and Hyperlink.
        /// Managed host programs (such as Revu) should implement this override to return an appropriate
        /// path representation for representing source to destination paths in both absolute and relative form.
        /// A relative path should be prefix compatible with the starting path used in the call to groos
        /// file system paths, URI schemes for digital boundary repositories, or even URL for open documents
        /// that are set up to handle web based navigation.
        /// </summary>
        /// <param name="pSourcePage">Action source page. Page contains all required information to resolve source document's local file system
        /// and remote fie system paths if any. Applications implementing this override can obtain source path information from this pageif required.
        /// </param>
        /// <param name="pSourceFileName">Specifies the source document local file system path or remote path if remote host.</param>
        /// <param name="pRelativeRequested">If true, target path will be relative, if possible.</param>
        /// <param name="pTargetFileName">Specifies the destination document local file system or remote path if remote host.</param>
        /// <param name="pIsRelative">Will be set to true by the override if a relative path as created, otherwise it will be false.</param>
        /// <param name="pSupportsGoToR">On return, flags if application host program support (in a managed runatime context) GoTo targets as URI.</param>
        /// <returns>Destination path, relative path or URI for the action.</returns>
        public override string ResolveActionDestinationPath(Page pSourcePage, string pSourceFileName,
            bool pRelativeRequested, string pTargetFileName, out bool pIsRelative, out bool pSupportsGoToR)
        {
            DMSManager dmsMgr = DMSManager.Get();
            Document doc = pSourcePage.Document;
            ADMS sourceDMS = null;

            // Do we have a source DMS
            if (doc.DMSDocument != null)
            {
                sourceDMS = ((ADMSDocument)doc.DMSDocument).DMS;
            }
            else if (dmsMgr.IsADMS(pSourceFileName))
            {
                if (dmsMgr.GetSiteMatch(pSourceFileName, out ADMSConfig cfg, out bool ignore, false, true))
                {
                    sourceDMS = cfg.DMS;
                }
            }

            // Do we have a dest DMS
            ADMS destDMS = null;
            if (dmsMgr.IsADMS(pTargetFileName))
            {
                if (dmsMgr.GetSiteMatch(pTargetFileName, out ADMSConfig cfg, out bool ignore, false, true))
                {
                    destDMS = cfg.DMS;
                }
            }

            // If the source and dest are ADMS with the same DMS, and the DMS supports relative
            // we can format relative and like for like
            if ((sourceDMS != null) && ((object)sourceDMS == destDMS) && sourceDMS.HyperlinkMode.HasFlag(DMSHyperlinkMode.Relative))
            {
                // yes it supports.. 
                pSupportsGoToR = true;
                if (pRelativeRequested)
                {
                    Uri sourceUri = new Uri(DMSManager.GetURI(pSourceFileName));
                    Uri destUri = new Uri(DMSManager.GetURI(pTargetFileName));

                    // Identical URIs give an empty relative path, so the bare file name is
                    // returned as the relative link.
                    if (sourceUri == destUri)
                    {
                        // there aint no relative path between these URI's.. they are the exact same destination
                        pIsRelative = true;
                        return Path.GetFileName(WebUtil.BBUrlDecode(destUri.ToString(), true));
                    }

                    Uri destPath = sourceUri.MakeRelativeUri(destUri);

                    // If the dest is a URI and we can't get a relative path... send back an absolute path
                    pIsRelative = !destPath.IsAbsoluteUri;
                    return WebUtil.BBUrlDecode((destPath.ToString()), true);
                }
                else
                {
                    // Not using relative path
                    pIsRelative = false;
                    return (DMSManager.GetURI(pTargetFileName));
                }
            }

            // If we don't know about the source or dest counterpart apps in the URI case
            // There is no need to encode a URI for the app and it supports relative paths... 
            // so try and create a relative path...
            if ((sourceDMS == null) && (destDMS == null))
            {
                // its ok to embed a relative path and this application supports this manner..
                pSupportsGoToR = true;

                // If relative and relative is requested.. 
                if (pRelativeRequested)
                {
                    string sourceDir = null;
                    try
                    {
                        // GetDirectoryName throws on invalid path characters, and returns null or
                        // empty for a root or bare name; both cases fall back to the current
                        // directory.
                        sourceDir = Path.GetDirectoryName(pSourceFileName);
                        if (string.IsNullOrEmpty(sourceDir))
                        {
                            sourceDir = Directory.GetCurrentDirectory();
                        }
                    }
                    catch (Exception)
                    {
                        sourceDir = Directory.GetCurrentDirectory();
                    }
                    try
                    {
                        string relativePath = GetRelativePath(sourceDir, pTargetFileName);
                        pIsRelative = true;
                        return relativePath;
                    }
                    catch
                    {
                        // If the destination does not share the same root, this will fail. For example if the destination is 
                        // on the D: drive, and the source is on the C: drive... a relative path can not be created. Catch the
                        // exception and leave the pTargetPath unchanged, meaning it will remain and absolute path.
                    }
                }

                // Either we were unable to create a relative path.. or the caller didn't request one
                pIsRelative = false;
                return (pTargetFileName);
            }
                
             
            // In these cases GoToR is not supported in the host reader
            pSupportsGoToR = false;
            pIsRelative = false;
            //
            // The mixed case.. one URI and one file, or one DMS and one URI does not work in a managed runtime.. so return the full url
            if (destDMS != null)
            {
                // the destination is a ADMS
                return DMSManager.GetURI(pTargetFileName);
            }
            // This is a plain relative path in apps which don't support GoToR for the relative file path case
            // The Dest is stil a file file, the source is where the mixed use case happens
            
            return pTargetFileName;
        }

        /// <summary>
        /// Obtains the path to be used for URI based launch request.
        /// </summary>
        /// <param name="pDocument">Source document that is launching the URI.</param>
        /// <returns>Remote URI that the document was opened from or its local file system path.</returns>
        public override string GetRelatedHyperlinkPath(Document pDocument)
        {
            if (pDocument == null)
            {
                // The message carries no parameter name.
                throw new ArgumentNullException();
            }

            DMSManager dmsMgr = DMSManager.Get();

            // Non-repository paths, and repository paths with no open remote document, both return
            // the local full name.
            if (!dmsMgr.IsADMS(pDocument.FullFileName))
            {
                return pDocument.FullFileName;
            }

            if (pDocument.DMSDocument == null)
            {
                return pDocument.FullFileName;
            }

            Uri sourceUri;
            if (Uri.TryCreate(pDocument.FullFileName, UriKind.RelativeOrAbsolute, out sourceUri))
            {
                // return the open remote path
                if (String.Compare(sourceUri.Scheme, "pw", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath);
                }
                else if (String.Compare(sourceUri.Scheme, "sp", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath);
                }
            }
            else
            {
                // filenames produced by program like LibreOffice have a different URI format
                if (pDocument.FullFileName.StartsWith("pw:\\\\", StringComparison.InvariantCultureIgnoreCase) && 
                    Uri.TryCreate(pDocument.FullFileName.Replace("pw:\\\\", "pw:"), UriKind.RelativeOrAbsolute, out sourceUri))
                {
                    return DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath);
                }
            }
            return pDocument.FullFileName;
        }

        /// <summary>
        /// Launches a URI and/or DMS path if a DMS path is provided. Implementations should use the DMS path instead of the URI 
        /// for determining the destination to launch to.
        /// </summary>
        /// <param name="pDocument">Source document to use for resolving relative paths if required.</param>
        /// <param name="pDMSPath">Path to and object in a DMS. This represents the method used to open resources when resolving URIs is not possible.</param>
        /// <param name="pURI">URI to matching DMS path.</param>
        /// <returns>False if the host program can not, or does not launch remote objects via URI or if the user cancels, or an error occurs.</returns>
        public override bool LaunchURI(Document pDocument, string pDMSPath, string pURI)
        {
            string localFile;

            // Older hyperlinks had a Special entry, but did not have a DMSPath so this works around that case - we used to add a DMSPath 
            if (pDMSPath == null && pURI != null)
            {
                // When the URI is itself a repository path it stands in for the missing DMS path,
                // so it is routed through repository handling.
                if (DMSManager.Get().IsADMS(pURI))
                {
                    pDMSPath = pURI;
                }
            }


            if (pDMSPath != null)
            {
                if (Redline.Core.DMSManager.SiteNeedsXLConversion(pDMSPath, out localFile))
                {
                    Redline.Core.Documents.DoActionStarted();
                    // The conversion download is wrapped in action started and ended, so the UI
                    // shows it as busy. The int.MaxValue argument is passed as it stands.
                    ADMSDocument doc = Redline.Core.DMSManager.OpenDMSDocument(pDMSPath, true, false, false, out DocumentOpenResultEnu docStatus, false, false, int.MaxValue);
                    Redline.Core.Documents.DoActionEnded();
                    if (doc != null)
                    {
                        string convFileExt = System.IO.Path.GetExtension(doc.LocalFileName).ToLower();
                        if (convFileExt == ".pdf")
                        {
                            Redline.Core.Documents.Open(doc.LocalFileName, false, ref docStatus, false, doc);
                            return true;
                        }
                        else if (System.IO.Path.HasExtension(doc.LocalFileName))
                        {
                            Redline.Core.DMSManager.OpenNonPDF(doc.LocalFileName, true);
                        }
                        else if (Redline.Core.DMSManager.OpenFilesDialog(pDMSPath, true, true, true, false, DMSFileFilterType.PDF, out List<ADMSDocument> convertedFiles, "") == DialogResult.OK)
                        {
                            for (int x = 0; x < convertedFiles.Count; x++)
                            {
                                DocumentOpenResultEnu ignore = default(DocumentOpenResultEnu);
                                Redline.Core.Documents.Open(convertedFiles[x].LocalFileName, false, ref ignore, false, convertedFiles[x]);
                            }
                        }
                        return true;
                    }
                }
                string fileExt = Path.GetExtension(pDMSPath).ToLower();
                // A comma in the extension, as in "file.pdf,2", is trailing data; the text from
                // the comma on is cut off and the extension is read again.
                if (fileExt.IndexOf(',') >= 0)
                {
                    pDMSPath = pDMSPath.Substring(0, pDMSPath.Length - fileExt.Length + fileExt.IndexOf(','));
                    fileExt = Path.GetExtension(pDMSPath).ToLower();
                }
                if (fileExt == ".pdf")
                {
                    Redline.Core.DMSManager.Open(pDMSPath, true, true, out DocumentOpenResultEnu docOpenResultEnu, null, false);
                }
                else if (Path.HasExtension(pDMSPath))
                {
                    Redline.Core.DMSManager.OpenNonPDF(pDMSPath, true);
                }
                else if (Redline.Core.DMSManager.OpenFilesDialog(pDMSPath, true, true, true, false, DMSFileFilterType.PDF, out List<ADMSDocument> files, "") == DialogResult.OK)
                {
                    for (int x = 0; x < files.Count; x++)
                    {
                        DocumentOpenResultEnu ignore = default(DocumentOpenResultEnu);
                        Redline.Core.Documents.Open(files[x].LocalFileName, false, ref ignore, false, files[x]);
                    }
                }
            }
            else
            {
                string destPath = pURI;
                // First see if the destination is relative
                // If so, we can resolve it as the possbile path on the remote server
                // in the same domain as the Source
                if ((pDocument.DMSDocument != null) && (Uri.TryCreate(destPath, UriKind.RelativeOrAbsolute, out Uri destUri)))
                {
                    // Handle the relative paths, which means they have a possibility of remote DMS on the same server
                    // as the souce
                    if (destUri.IsAbsoluteUri == false && !destPath.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
                    {
                        var url = new Uri(DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath));

                        // The destination is a relative URI, so we'll append it to the source to create a
                        // fully formed URI.
                        Uri relativeUri = new Uri(destPath, UriKind.Relative);
                        Uri launchDestPath = new Uri(url, relativeUri);
                        string launchDestPathStr = WebUtil.BBUrlDecode(launchDestPath.AbsoluteUri);

                        if (System.IO.Path.GetExtension(launchDestPathStr).ToLower() == ".pdf")
                        {
                            // This is a relative path off the remote server, possibilty pointing to a remote document
                            launchDestPathStr = (pDocument.DMSDocument as ADMSDocument).DMS.BuildFullPath(launchDestPathStr);
                            DocumentOpenResultEnu docOpenResultEnu;
                            Redline.Core.DMSManager.Open(launchDestPathStr, true, true, out docOpenResultEnu, null, false);
                        }
                        else if (System.IO.Path.HasExtension(launchDestPathStr))
                        {
                            // Launch non PDF via the Opeartion system
                            Redline.Core.DMSManager.OpenNonPDF(launchDestPathStr, true);
                        }
                        else if (Redline.Core.DMSManager.OpenFilesDialog(launchDestPathStr, true, true, true, false, DMSFileFilterType.PDF, out List<ADMSDocument> files, "") == DialogResult.OK)
                        {
                            for (int x = 0; x < files.Count; x++)
                            {
                                DocumentOpenResultEnu docOpenResultEnu = default(DocumentOpenResultEnu);
                                Redline.Core.Documents.Open(files[x].LocalFileName, false, ref docOpenResultEnu, false, files[x]);
                            }
                        }
                        // The relative branch always reports success, whatever the opens did.
                        return true;
                    }
                }
                // NOW we do the destination URI launch off a web site or another type of URI that must be handled by the OS
                if (Redline.Core.Container.LaunchURL(destPath, null, false) == false)
                    PDFUtil.Report.Err(Resources.ErrMsgFailureToLaunchURI);

            }
            // All done.. everything launched succesessfuly.. return true
            return true;
        }
    }
}
