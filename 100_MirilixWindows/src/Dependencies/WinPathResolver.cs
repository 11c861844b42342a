using System;
using System.IO;
using Mirilix.Core.Utilities.PathResolvers;
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Core.Utilities;
using DradeZa.Dependencies;
using static DradeZa.Documents;
using Mirilix.Core.Localization;
using DradeZa.Util;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Dependencies
{
    using Redline = Mirilix.Framework.Redline;

    public class WinPathResolver : WinPathResolverBase
    {
        public override string GetRelativePathForAction(IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI)
        {
            string sReturnVal = pTargetPath;

            if (pDocument.DMSDocumentPaths != null)
            {
                if (!pDocument.DMSDocumentPaths.AllowRelativePath)
                {
                    return sReturnVal;
                }
                sReturnVal = pDocument.DMSDocumentPaths.GetRelativePathFromFull(pTargetPath, true);
                if (!IsRelative(sReturnVal))
                {
                    sReturnVal = pTargetPath;    //I don't think this else condition should ever pass.
                }
                else
                {
                    pIsURI = false;  //For DMS documents, this is kinda a fib, but it should work well enough for when it is used. Set it false so that relative paths (when not pointing to a DMS target) can be used to launch in the GoToRFullFileName method
                }
            }
            else if (!pIsURI && !DMSManager.IsProjectWise(pTargetPath))  
            {
                string strRelativeToDir = Path.GetDirectoryName(pDocument.EventualFileName);
                if (string.IsNullOrEmpty(strRelativeToDir))
                {
                    strRelativeToDir = Directory.GetCurrentDirectory();
                }

                try
                {
                    sReturnVal = GetRelativePath(strRelativeToDir, pTargetPath);
                }
                catch
                {

                }
            }
            return sReturnVal;
        }

        public override string GetFullPathForGoToRFullFileName(IDocumentPaths pDocument, string pTargetPath)
        {
            string sReturnVal = pTargetPath;

            if (IsRelative(sReturnVal))
            {
                if (DMSManager.IsProjectWise(pDocument.DMSDocumentPaths.RemoteFilePath))
                {
                    int nRemoteNameLength = pDocument.DMSDocumentPaths.FileNameOnly.Length;
                    string partialPath = DMSManager.GetURI(pDocument.DMSDocumentPaths.RemoteFilePath);
                    partialPath = partialPath.Substring(0, partialPath.Length - nRemoteNameLength);
                    sReturnVal = partialPath + sReturnVal;
                }
                else
                {
                    sReturnVal = pDocument.DMSDocumentPaths.GetFullPathFromRelative(pTargetPath, true);
                }
            }

            return sReturnVal;
        }

        public override string GetFullPathForEditRelative(IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI, out bool pIsRelative)
        {
            string sReturnVal = pTargetPath;
            pIsRelative = false;

            if (pDocument.DMSDocumentPaths != null)
            {
                pIsRelative = IsRelative(pTargetPath);
                if (pIsRelative)
                {
                    sReturnVal = pDocument.DMSDocumentPaths.GetFullPathFromRelative(pTargetPath, false);
                    pIsURI = true; //For DMS documents, this is kinda a fib, but it should work well enough for when it is used.
                }
            }
            else if (!pIsURI)
            {
                pIsRelative = IsRelative(pTargetPath);
                if (pIsRelative)
                {
                    string sRootDirectory = Path.GetDirectoryName(pDocument.EventualFileName);
                    if (string.IsNullOrEmpty(sRootDirectory))
                    {
                        sRootDirectory = Directory.GetCurrentDirectory();
                    }

                    sReturnVal = GetFullPath(sRootDirectory, pTargetPath);
                }
            }

            return sReturnVal;
        }

        public override string GetFullPathForUpdateFileSpec(IDocumentPaths pDocument, ref bool pIsURI)
        {
            if (pDocument.DMSDocumentPaths != null)
            {
                pIsURI = true;
                return DMSManager.GetURI(pDocument.DMSDocumentPaths.RemoteFilePath);
            }
            return pDocument.EventualFileName;
        }

        public override string GetURIForStamp(Document pDocument, string pPath)
        {
            if (pDocument.DMSDocument != null)
            {
                return DMSManager.GetURI(pPath);
            }
            else
            {
                return pPath;
            }
        }

        public override bool LaunchPath(Document pDocument, string pTarget, string pParameters, bool pIsOpenAction,
            out DocumentOpenResultEnu pOpenResult)
        {
            pOpenResult = DocumentOpenResultEnu.Success;

            if (WebUtil.IsEmail(pTarget))
            {
                if (!pTarget.StartsWith("mailto:"))
                    pTarget = "mailto:" + pTarget;
                System.Diagnostics.Process.Start(pTarget, pParameters);
                return true;
            }

            if (pTarget.StartsWith("SheetLink://"))
            {
                if (pDocument.RemoteDocument != null)
                {
                    pDocument.RemoteDocument.ExecuteLink(pTarget);
                }
                return true;
            }

            string fullPath = pTarget;
            bool sourceWasUri = false;
            if (pDocument.DMSDocument != null)
            {
                Uri uri;
                if (Uri.TryCreate(fullPath, UriKind.RelativeOrAbsolute, out uri))
                {
                    sourceWasUri = !uri.IsAbsoluteUri;
                    if (sourceWasUri)
                    {
                        fullPath = pDocument.DMSDocument.GetFullPathFromRelative(fullPath, false);
                    }
                    else
                    {
                        fullPath = GetAbsolutePathFromRelativeTowardsDocument(pDocument, fullPath);
                    }
                }
                else if (fullPath != null)
                {
                    string sExtension = Path.GetExtension(fullPath).ToLower();
                    if (sExtension == ".pdf")
                    {
                        Redline.Core.DMSManager.Open(fullPath, true, true, out pOpenResult, null, false);
                        return true;
                    }
                }
            }
            else
            {
                fullPath = GetAbsolutePathFromRelativeTowardsDocument(pDocument, fullPath);
            }

            if (fullPath != null)
            {
                string extension = Path.GetExtension(fullPath).ToLower();
                if (extension == ".pdf")
                {
                    if (sourceWasUri && pDocument.DMSDocument != null)
                    {
                        string uri = ((ADMSDocument)pDocument.DMSDocument).DMS.BuildFullPath(fullPath);
                        fullPath = uri;
                    }
                    if (Redline.Core.DMSManager.Open(fullPath, true, true, out pOpenResult, null, false) == null)
                    {
                        return false;
                    }
                }
                else if (sourceWasUri || Redline.Core.DMSManager.IsADMS(fullPath))
                {
                    fullPath = Uri.UnescapeDataString(fullPath);

                    string outGuidExtension;
                    if (Path.HasExtension(fullPath) || Redline.Core.DMSManager.IsGUIDBaseFileName(fullPath, out outGuidExtension))
                    {
                        Redline.Core.DMSManager.OpenNonPDF(fullPath, true);
                    }
                    else
                    {
                        System.Collections.Generic.List<ADMSDocument> dmsDocsToOpen; //One should really only ever have one document under the cursor, let's be safe though.
                        if (Redline.Core.DMSManager.OpenFilesDialog(fullPath, true, true, true, false, DMSFileFilterType.All, out dmsDocsToOpen, "") == System.Windows.Forms.DialogResult.OK)
                        {
                            foreach (ADMSDocument admsDocument in dmsDocsToOpen)
                            {
                                string extensionCheck = Path.GetExtension(admsDocument.LocalFileName);
                                if (!string.IsNullOrWhiteSpace(extensionCheck) && string.Equals(extensionCheck.ToLower(), ".pdf", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    Redline.Core.Documents.Open(admsDocument.LocalFileName, false, out pOpenResult, false, admsDocument);
                                }
                                else
                                {
                                    Redline.Core.DMSManager.OpenNonPDF(admsDocument.RemoteFilePath, true);
                                }
                            }
                        }
                    }
                }
                else
                {
                    fullPath = Uri.UnescapeDataString(fullPath);

                    if (pIsOpenAction)
                    {
                        System.Text.StringBuilder returnMessage = new System.Text.StringBuilder();
                        returnMessage.Append(fullPath);
                        if (pParameters != null)
                        {
                            returnMessage.Append(' ');
                            returnMessage.Append(pParameters);
                        }
                        if (!pDocument.Documents.DoOpenActionWarning(returnMessage.ToString()))
                        {
                            return false;
                        }
                    }

                    if (fullPath.IndexOf(@"/", StringComparison.Ordinal) >= 0)
                    {
                        // Fix Extracker #372
                        // Some OS's cannot handle the "/" character in Process.Start so we convert.
                        fullPath = Path.GetFullPath(fullPath);
                    }

                    System.Diagnostics.Process.Start(fullPath, pParameters);
                }

            }
            return true;
        }

        public override string ResolveActionDestinationPath(Page pSourcePage, string pSourceFileName, bool pRelativeRequested, string pTargetFileName, out bool pIsRelative, out bool pSupportsGoToR)
        {
            var dmsManager = DMSManager.Get();
            Document pDocument = pSourcePage.Document;

            ADMS pSourceDoc = null;
            if (pDocument.DMSDocument != null)
                pSourceDoc = (pDocument.DMSDocument as ADMSDocument).DMS;
            else if (dmsManager.IsADMS(pSourceFileName) && dmsManager.GetSiteMatch(pSourceFileName, out ADMSConfig pSourceConfig, out _, false, true))
                pSourceDoc = pSourceConfig.DMS;

            ADMS pTargetDoc = null;
            if (dmsManager.IsADMS(pTargetFileName) && dmsManager.GetSiteMatch(pTargetFileName, out ADMSConfig pTargetConfig, out _, false, true))
                pTargetDoc = pTargetConfig.DMS;

            //If they're both ADMS, and the pThisDoc supports relative URIs, yay! straightforward stuff!
            //If they're both neither ADMS, yay! normal stuff!
            if (pSourceDoc != null && pSourceDoc == pTargetDoc && pSourceDoc.HyperlinkMode.HasFlag(DMSHyperlinkMode.Relative))
            {
                pSupportsGoToR = true;
                if (pRelativeRequested)
                {
                    Uri uriFormDocTree = new Uri(UriPathResolver.EscapeWinPathCharsForUri(DMSManager.GetURI(pSourceFileName)));
                    Uri uriActionPath = new Uri(UriPathResolver.EscapeWinPathCharsForUri(DMSManager.GetURI(pTargetFileName)));
                    if (uriFormDocTree == uriActionPath)
                    {
                        pIsRelative = true;
                        return Path.GetFileName(WebUtil.BBUrlDecode(uriActionPath.ToString(), true));
                    }

                    Uri relativePath = uriFormDocTree.MakeRelativeUri(uriActionPath);
                    pIsRelative = !relativePath.IsAbsoluteUri;
                    return WebUtil.BBUrlDecode(relativePath.ToString(), true);
                }

                pIsRelative = false;
                return DMSManager.GetURI(pTargetFileName);
            }

            if (pSourceDoc == null && pTargetDoc == null)
            {
                pSupportsGoToR = true;
                if (pRelativeRequested)
                {
                    string sRootDirectory = null;

                    try
                    {
                        sRootDirectory = Path.GetDirectoryName(pSourceFileName);
                        if (string.IsNullOrEmpty(sRootDirectory))
                        {
                            sRootDirectory = Directory.GetCurrentDirectory();
                        }
                    }
                    catch (Exception)
                    {
                        sRootDirectory = Directory.GetCurrentDirectory();
                    }

                    try
                    {
                        string sResult = GetRelativePath(sRootDirectory, pTargetFileName);
                        pIsRelative = true;
                        return sResult;
                    }
                    catch
                    {
                        // Intentionally blank
                    }
                }


                pIsRelative = false;
                return pTargetFileName;
            }

            //For non DMSViews, the FullFileName will be PW:\\Config\File (or SharePoint Similarly). For it to be openable, it must be PW:Config\File.
            pSupportsGoToR = false;
            pIsRelative = false;
            if (pTargetDoc != null)
            {
                return DMSManager.GetURI(pTargetFileName);
            }
            return pTargetFileName;
        }

        public override string GetRelatedHyperlinkPath(Document pDocument)
        {
            if (pDocument == null)
            {
                throw new ArgumentNullException();
            }

            if (!DMSManager.Get().IsADMS(pDocument.FullFileName))
            {
                return pDocument.FullFileName;
            }

            if (pDocument.DMSDocument == null)
            {
                return pDocument.FullFileName;
            }

            Uri uriResult;
            if (Uri.TryCreate(pDocument.FullFileName, UriKind.RelativeOrAbsolute, out uriResult))
            {
                // Fix Extracker #299
                // Some old documents may still have the file name stored as PW://Config/ file01.pdf whereas, the current standard is pw:// (only one slash)
                if (string.Compare(uriResult.Scheme, "pw", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath);
                }
                // If FullFileName is "sp://client-uid@tenant/siteUri.sharepoint.com/Shared Documents/Drawing1.pdf"
                else if (string.Compare(uriResult.Scheme, "sp", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath);
                }
            }
            // Fix Extracker #315
            // Some of our hyperlinks may be malformed PW://Config/file01.pdf instead of pw:config/file01, this method previously only fixed the second case and missed the first. 
            else if (pDocument.FullFileName.StartsWith(@"pw:\\", StringComparison.InvariantCultureIgnoreCase))
            {
                if (Uri.TryCreate(pDocument.FullFileName.Replace(@"pw:\\", "pw:"), UriKind.RelativeOrAbsolute, out uriResult))
                {
                    // Fix Extracker #299
                    // Some old documents may still have the file name stored as PW://Config/ file01.pdf whereas, the current standard is pw:// (only one slash)
                    return DMSManager.GetURI(pDocument.DMSDocument.RemoteFilePath);
                }
            }
            // Standard case - It's already formatted correctly.
            return pDocument.FullFileName;
        }

        public override bool LaunchURI(Document pDocument, string pDMSPath, string pURI)
        {
            //Taken from the 7.5 (previous) SDK code (it launches the open dialog since it doesn't know if this is windows either).
            //Intentionally lifted this.. outOfDocument == pDocument. If it can't find it, we'll assume that they don't want relative paths to resolve towards the current doc.
            //Just openin random stuff is fine though.

            //Its quite possible that an older version of this SDK could return a DMSPath even on DMS uri links, which means we shouldn't go through the GetFullPathFromRelative
            //And just go through the openFilesDialog. This happens if pURI fails to get the doc, or if the hyperlink is PW://
            if (pDMSPath == null && pURI != null && DMSManager.Get().IsADMS(pURI))
            {
                pDMSPath = pURI;
            }

            if (pDMSPath != null)
            {
                string outGuidExtension;
                if (Redline.Core.DMSManager.IsGUIDBaseFileName(pDMSPath, out outGuidExtension))
                {
                    DocumentOpenResultEnu outResult;
                    ADMSDocument doc = Redline.Core.DMSManager.OpenDMSDocument(pDMSPath, true, false, false, out outResult);
                    if (doc != null)
                    {
                        if (Path.GetExtension(doc.LocalFileName).ToLower() == ".pdf")
                        {
                            Redline.Core.Documents.Open(doc.LocalFileName, false, out outResult, false, doc);
                            return true;
                        }

                        if (Path.HasExtension(doc.LocalFileName))
                        {
                            System.Diagnostics.Process.Start(doc.LocalFileName);
                        }
                        else
                        {
                            System.Collections.Generic.List<ADMSDocument> dmsDocsToOpen;
                            if (Redline.Core.DMSManager.OpenFilesDialog(pDMSPath, true, true, true, false, DMSFileFilterType.PDF, out dmsDocsToOpen, "") == System.Windows.Forms.DialogResult.OK)
                            {
                                for (int i = 0; i < dmsDocsToOpen.Count; i++)  //I doubt you'd ever have more than 1 result from shttp/pw, but lets just check anyway.
                                {
                                    DocumentOpenResultEnu openResult;
                                    Redline.Core.Documents.Open(dmsDocsToOpen[i].LocalFileName, false, out openResult, false, dmsDocsToOpen[i]);
                                }
                            }
                        }
                        return true;
                    }
                }

                string outExtension = System.IO.Path.GetExtension(pDMSPath).ToLower();
                if (outExtension.IndexOf(',') >= 0)  //For the case where there's a destination, remove it for the extension check.
                {
                    pDMSPath = pDMSPath.Substring(0, pDMSPath.Length - outExtension.Length + outExtension.IndexOf(','));
                    outExtension = System.IO.Path.GetExtension(pDMSPath).ToLower();
                }

                if (outExtension == ".pdf")
                {
                    DocumentOpenResultEnu outResult;
                    Redline.Core.DMSManager.Open(pDMSPath, true, false, out outResult);
                }
                else if (Path.HasExtension(pDMSPath))
                {
                    System.Diagnostics.Process.Start(pURI);
                }
                else
                {
                    System.Collections.Generic.List<ADMSDocument> dmsDocsToOpen; //One should really only ever have one document under the cursor, let's be safe though.
                    if (Redline.Core.DMSManager.OpenFilesDialog(pDMSPath, true, true, true, false, DMSFileFilterType.PDF, out dmsDocsToOpen, "") == System.Windows.Forms.DialogResult.OK)
                    {
                        for (int i = 0; i < dmsDocsToOpen.Count; i++)  //I doubt you'd ever have more than 1 result from shttp/pw, but lets just check anyway.
                        {
                            DocumentOpenResultEnu outResult;
                            Redline.Core.Documents.Open(dmsDocsToOpen[i].LocalFileName, false, out outResult, false, dmsDocsToOpen[i]);
                        }
                    }
                }
            }
            else
            {
                string paramURI = pURI;

                Uri uriResult;
                if (pDocument.DMSDocument != null && Uri.TryCreate(paramURI, UriKind.RelativeOrAbsolute, out uriResult) && !uriResult.IsAbsoluteUri && !paramURI.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
                {
                    //It's relative to the local DMS DocumentSpecific adDMS class. Make it relative to the doc instead.
                    string relativePath = pDocument.DMSDocument.GetFullPathFromRelative(paramURI, false);
                    if (System.IO.Path.GetExtension(relativePath).ToLower() == ".pdf")
                    {
                        relativePath = ((ADMSDocument)pDocument.DMSDocument).DMS.BuildFullPath(relativePath);
                        DocumentOpenResultEnu outResult;
                        Redline.Core.DMSManager.Open(relativePath, true, true, out outResult);
                    }
                    else if (Path.HasExtension(relativePath))    //Directly opening a non-pdf (or even one with dest, since Directly process starting this would fail.)
                    {
                        Redline.Core.DMSManager.OpenNonPDF(relativePath, true);
                    }
                    else
                    {
                        System.Collections.Generic.List<ADMSDocument> dmsDocsToOpen;
                        if (Redline.Core.DMSManager.OpenFilesDialog(relativePath, true, true, true, false, DMSFileFilterType.PDF, out dmsDocsToOpen, "") == System.Windows.Forms.DialogResult.OK)
                        {
                            for (int i = 0; i < dmsDocsToOpen.Count; i++)  //I doubt you'd ever have more than 1 result from shttp/pw, but lets just check anyway.
                            {
                                DocumentOpenResultEnu outResult;
                                Redline.Core.Documents.Open(dmsDocsToOpen[i].LocalFileName, false, out outResult, false, dmsDocsToOpen[i]);
                            }
                        }
                    }
                    return true;
                }

                if (!Revu.Application.LaunchURL(paramURI, null, false))
                {
                    PDFUtil.Report.Err(CoreLoc.Translated.ErrMsgFailureToLaunchURI);
                }
            }

            return true;
        }

        /// <summary>
        /// FL_PDF-2001 - [Launch Document] Associated acrobat action not working
        /// </summary>
        private string GetAbsolutePathFromRelativeTowardsDocument(Document doc, string fileName)
        {
            // If the fileName isn't rooted or can't be found then check relative to the document.
            // If we know the input fileName is relative and the following scenario works, it wouldn't break...
            // but without any evidence that the first case (canyon: [Launch Document] Associated acrobat action not working) needs the IO.File.Exist check, it is debatable whether this IO.File.Exist is worth the time.
            if (!System.IO.File.Exists(fileName) || !System.IO.Path.IsPathRooted(fileName))
            {
                string pSourceDirectory = System.IO.Path.GetDirectoryName(doc.BaseFileName);
                if (!string.IsNullOrEmpty(pSourceDirectory))
                {
                    return GetFullPath(pSourceDirectory, fileName);
                }
            }

            // If the relative file path check failed then we follow the file path as provided. If it was relative already then this implies it's relative to the place Revu is lauching from, which makes a lot less sense than what we tried with SourceDirectory, but sure!
            return fileName;
        }


    }
}
