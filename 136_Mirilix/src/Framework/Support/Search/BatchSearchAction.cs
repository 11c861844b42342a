/*
 * Turns a batch-search action string into a hyperlink skeleton and keeps that skeleton in step as
 * search locations change. ParseAction reads the string's prefix ("page", "place", "web", or else
 * a bare filename). It resolves filenames through GetFilesFromLocation against the given locations
 * and stores the resulting skeleton with a tooltip that holds either the destination or the reason
 * for failure. UpdateSkeleton runs when locations are removed or added; it prunes destinations
 * under removed locations and reparses against what is left. The skeleton then serves BuildAction,
 * GetInboundString and ToXml, which writes the resolved path only while IsValid holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Util;
using Mirilix.Framework.DMS;


namespace Mirilix.Framework.Support.Search
{
    public class BatchSearchAction
    {   

        #region Structs and Enums

        /// <summary>
        /// Element names written by ToXml: SearchAction wraps DoAction, Query, Action and, when the
        /// action is valid, Filepath.
        /// </summary>
        public const string KEY_SEARCHACTION = "SearchAction";

        public const string KEY_DOACTION = "DoAction";

           
        public const string KEY_QUERY = "Query";


        public const string KEY_ACTION = "Action";

        public const string KEY_FILEPATH = "Filepath";



        #endregion

        #region Member Fields

        /// <summary>
        /// Null when no action has been resolved; ParseAction clears it before each attempt, so a
        /// failed parse leaves it null.
        /// </summary>
        private AHyperlinkSkeleton hyperlink;
        /// <summary>
        /// Text for the action's tooltip: the resolved path, or a resource message saying why no
        /// destination was found or that several were.
        /// </summary>
        private string tooltipPath;
        /// <summary>
        /// A path given through SetSavedPath; UpdateSkeleton tries it once as the only location and
        /// clears it.
        /// </summary>
        private string savedPath;

        public bool IsUnique;
        private bool doAction;
        private string query;
        private string action;

        /// <summary>
        /// The document-store manager the caller hands in; without one the program's own is used.
        /// </summary>
        private Mirilix.Windows.DMS.IWinDMSManager dmsManager;

        #endregion

        #region Properties

        public bool DoAction { get { return this.doAction; } set { this.doAction = value; } }

        [ColumnIndex(1)]
        public string Query { get { return this.query; } set { this.query = value; } }

        [ColumnIndex(2)]
        public string ActionString { get { return this.action; } set { this.action = value; } }

        public bool HasSkeleton { get { return (this.hyperlink != null); } }

        /// <summary>
        /// True only when a skeleton exists and has a single chosen destination; ToXml writes the
        /// Filepath element only in that case.
        /// </summary>
        public bool IsValid { get { return (this.HasSkeleton && (this.GetSkeleton().FullPathDestination != null)); } }



        #endregion

        #region Constructors

        public BatchSearchAction() : this(true, null, null, null) { }

        public BatchSearchAction(string pQuery, string pAction, AHyperlinkSkeleton pSkeleton = null) : this(true, pQuery, pAction, pSkeleton) { }

        /// <summary>
        /// The tooltip starts at the skeleton's current destination, or null without a skeleton;
        /// the query and action string are stored as given and are not parsed here.
        /// </summary>
        public BatchSearchAction(bool pDoAction, string pQuery, string pAction, AHyperlinkSkeleton pSkeleton = null)
        {
            this.DoAction = pDoAction;
            this.Query = pQuery;
            this.IsUnique = true;
            this.ActionString = pAction;
            this.hyperlink = pSkeleton;

            // no search destination needs to be highlighted
            this.tooltipPath = null;
            this.savedPath = null;

            if (this.HasSkeleton)
            {
                this.tooltipPath = this.hyperlink.FullPathDestination;
            }
        }

        public BatchSearchAction(Mirilix.Windows.DMS.IWinDMSManager pDMSManager) : this(true, null, null, pDMSManager, null) { }

        public BatchSearchAction(string pQuery, string pAction, Mirilix.Windows.DMS.IWinDMSManager pDMSManager, AHyperlinkSkeleton pSkeleton = null) : this(true, pQuery, pAction, pDMSManager, pSkeleton) { }

        /// <summary>
        /// Chains to the skeleton constructor, then keeps the manager that GetFilesFromLocation
        /// uses to recognise document-store paths.
        /// </summary>
        public BatchSearchAction(bool pDoAction, string pQuery, string pAction, Mirilix.Windows.DMS.IWinDMSManager pDMSManager, AHyperlinkSkeleton pSkeleton)
            : this(pDoAction, pQuery, pAction, pSkeleton)
        {
            this.dmsManager = pDMSManager;
        }

        #endregion

        /// <summary>
        /// Holds the path until the next UpdateSkeleton call, which tries it before applying any
        /// location changes.
        /// </summary>
        public void SetSavedPath(string pSavedPath)
        {
            this.savedPath = pSavedPath;
        }

        /// <summary>
        /// Creates a copy of this action.
        /// </summary>
        internal BatchSearchAction Clone()
        {
            // The copy shares this action's skeleton object rather than getting a new one, takes a
            // fresh tooltip from that skeleton, has no saved path, and starts with IsUnique true
            // again.
            return new BatchSearchAction(this.DoAction,
                this.Query,
                this.ActionString,
                this.dmsManager,
                this.hyperlink);
        }

        /// <summary>
        /// Re-resolves the action after search locations change and returns whether a destination
        /// was found. A pending saved path wins if it resolves. Otherwise, a skeleton with several
        /// possible destinations drops those under removed locations. If one survives, it becomes
        /// the chosen path at once; if more survive, they are reparsed together with the added
        /// locations. A skeleton whose single destination lies under a removed location is
        /// discarded and rebuilt from the added locations only; a destination elsewhere is kept as
        /// a candidate beside them.
        /// </summary>
        public bool UpdateSkeleton(IEnumerable<BatchSearchLocation> pRemovedLocations, IEnumerable<BatchSearchLocation> pAddedLocations)
        {
            string lastSearchPath;
            if (this.savedPath != null)
            {
                lastSearchPath = this.savedPath;
                // Cleared before parsing, so the saved path is used at most once, even when
                // parsing fails.
                this.savedPath = null;

                if (ParseAction(new List<BatchSearchLocation> { BatchSearchLocation.CreatePreValidatedLocation(lastSearchPath) }))
                {
                    return true; 
                }
            }

            if (this.HasSkeleton)
            {
                if (this.hyperlink.PossibleDestinations != null) // remove possible destinations that belong to removed location
                {
                    // Materialised once because it is enumerated for the chosen path and again for
                    // every possible destination.
                    var removedLocations = pRemovedLocations as IList<BatchSearchLocation> ?? pRemovedLocations.ToList();
                    // A destination lies in a removed location when its text contains that
                    // location's path plus a backslash: C:\Docs removes C:\Docs\a.pdf but not
                    // C:\Docs2\a.pdf.
                    if (this.hyperlink.FullPathDestination != null)
                        if (removedLocations.Any(this.RemovedLocationsContain))
                        {
                            this.hyperlink.FullPathDestination = null;
                            this.tooltipPath = Properties.Resources.StrInvalidDestination;
                        }

                    var possibleDestinations = this.hyperlink.PossibleDestinations.Where(possibleDest 
                        => !removedLocations.Any(bsl 
                        => possibleDest.Contains(bsl.Path + '\\')));

                    this.hyperlink.PossibleDestinations = possibleDestinations.ToArray();

                    // With exactly one destination left, the choice is made without reparsing, so
                    // no new file search runs.
                    if (this.hyperlink.PossibleDestinations != null && (this.hyperlink.PossibleDestinations.Length == 1))
                    {
                        SetFullPath(this.hyperlink.PossibleDestinations[0]);
                    
                        return true;
                    }
                }
                // remove destination that belongs to removed location
                else if (this.hyperlink.FullPathDestination != null)
                {
                    // The old skeleton is dropped, so ParseAction has no previous destination to
                    // prefer and sees only the added locations.
                    if (pRemovedLocations.Any(this.removedLocationsContainsFullPath))
                    {
                        this.hyperlink = null;
                        this.tooltipPath = Properties.Resources.StrInvalidDestination;
                        return this.ParseAction(pAddedLocations); // reprocess action for new paths
                    }
                }

                // Surviving candidates go in as pre-validated locations, which
                // GetFilesFromLocation accepts without matching, so they stay candidates beside
                // any new finds.
                if (this.hyperlink.PossibleDestinations != null)
                {
                    var locations
                        = this.hyperlink.PossibleDestinations
                        .Select(s => BatchSearchLocation.CreatePreValidatedLocation(s))
                        .ToList();

                    locations.AddRange(pAddedLocations);
                    return this.ParseAction(locations);
                }

                if (this.hyperlink.FullPathDestination == null)
                {
                    return this.ParseAction(pAddedLocations);
                }

                // The current destination is passed first, and because ParseAction prefers a
                // previous destination that it finds again, it stays chosen when the added
                // locations yield more matches.
                var ls = new List<BatchSearchLocation> { BatchSearchLocation.CreatePreValidatedLocation(this.hyperlink.FullPathDestination) };
                ls.AddRange(pAddedLocations);
                return this.ParseAction(ls);
            }

            // Without a skeleton there is nothing to prune, so only the added locations are
            // searched.
            return this.ParseAction(pAddedLocations);
        }


        /// <summary>
        /// Builds a new skeleton from ActionString and returns true when one was made. On every
        /// failure the skeleton stays null and the tooltip names the problem. When several files
        /// match, all of them go into the skeleton as possibilities and the tooltip says so. If the
        /// destination chosen before this call is among them, only that one is kept.
        /// </summary>
        public bool ParseAction(IEnumerable<BatchSearchLocation> pLocations)
        {

            string lastValidDestination = null;

            if (this.hyperlink != null)
            {
                lastValidDestination = this.hyperlink.FullPathDestination;
            }

            this.hyperlink = null;
            // Reset before parsing, so every early return leaves no skeleton and an
            // invalid-destination tooltip unless a more specific message replaces it.
            this.tooltipPath = Properties.Resources.StrInvalidDestination;

            if (this.ActionString == null)
	        {
                return false;
	        }

            // Prefixes are matched without regard to case and include the trailing space, so "Page
            // 3 in a.pdf" is a page action while "pages" falls through to the file case.
            const string page  = "page ";
            const string place = "place ";
            const string web   = "web ";

            #region GoTo Page  pageno in "filename"
            if (this.ActionString.StartsWith(page, StringComparison.OrdinalIgnoreCase))
            {
                var temp = this.ActionString.Substring(page.Length);
				// The page number ends at the first space: "page 3 in a.pdf" leaves temp as "3 in
				// a.pdf", tempPage as "3", then temp as "in a.pdf" and the filename as "a.pdf".
				var index = temp.IndexOf(' ');
				if (index == -1)
				{
                    this.tooltipPath = Properties.Resources.StrInvalidSyntax + " -> page [#] in [filename]";
					return false;
				}
				else
				{
					var tempPage = temp.Substring(0, index);
					temp = temp.Substring(index + 1);

					int page2;

					try
					{
						// Pages are entered 1-based and stored 0-based, so "page 3 in a.pdf" gives
						// index 2. Input such as "0" or "-4" gives a negative index and is
						// rejected below.
						page2 = int.Parse(tempPage) - 1;
					}
					catch (Exception e)
					{
						// A number outside the int range gets its own message; any other parse
						// failure, such as letters, is reported as bad syntax.
						if (e is OverflowException)
							this.tooltipPath = Properties.Resources.StrPageNumberTooBig;
						else
                            this.tooltipPath = Properties.Resources.StrInvalidSyntax + " -> page [#] in [filename]";

						return false;
					}

					if (page2 < 0)
					{
                        this.tooltipPath = Properties.Resources.StrInvalidSyntax + " -> page [#] in [filename]";
						return false;
					}

					if (!temp.StartsWith("in ", StringComparison.OrdinalIgnoreCase))
					{
                        this.tooltipPath = Properties.Resources.StrInvalidSyntax + " -> page [#] in [filename]";
						return false;
					}

					// Drops the "in " prefix; the rest, spaces included, is the filename.
					var filename = temp.Substring(3);

                    var files2 = this.GetFilesFromLocation(filename, pLocations);
                    if (files2 == null)
                    {
                        this.tooltipPath = string.Format(Properties.Resources.StrFileNotFoundInSearchPaths, filename);
                        return false;
                    }
                    else if (files2.Length == 1) // Only one file was found.
                    {
                        this.tooltipPath = files2[0];
                    }
                    else // More than one file was found.
                    {
                        this.tooltipPath = string.Format(Properties.Resources.StrMultipleFilesFound,filename);
                    }

                    // Keeps an earlier choice stable across reparses: when the previous
                    // destination is among the matches, the skeleton gets only that one.
                    if (lastValidDestination != null && files2.Contains(lastValidDestination))
                    {
                        files2 = new[] { lastValidDestination };
                        this.tooltipPath = files2[0];
                    }

                    this.hyperlink = new GoToPageSkeleton(files2, page2);
				}
            }
            #endregion

            #region GoTo Place  placename in "filename"
            else if (this.ActionString.StartsWith(place, StringComparison.OrdinalIgnoreCase))
            {
                var temp = this.ActionString.Substring(place.Length);
                var placename = "";
                var index = 0;
                // A quoted place name may contain " in ". For "Intro" in a.pdf written with the
                // quotes, the closing quote at index 6 gives placename Intro. index then moves to
                // 7, so the next Substring lands on "in a.pdf", the same result as the unquoted
                // form.
                if (temp.Length > 0 && temp[0] == '"')
                {
                    index = temp.IndexOf("\" in ", StringComparison.OrdinalIgnoreCase);
                    if (index == -1)
                    {
                        this.tooltipPath = Properties.Resources.StrInvalidSyntax + " -> place [placename] in [filename]";
                        return false;
                    }
                    placename = temp.Substring(1, index - 1);
                    index++;
                }
                else
                {
                    // Without quotes the name ends at the first " in ", so a name containing that
                    // word must be quoted.
                    index = temp.IndexOf(" in ", StringComparison.OrdinalIgnoreCase);
					if (index == -1)
					{
                        this.tooltipPath = Properties.Resources.StrInvalidSyntax + " -> place [placename] in [filename]";
						return false;
					}
                    placename = temp.Substring(0, index);
                }
                temp = temp.Substring(index + 1);

                // Skips the "in " that both forms leave at the start of temp.
                var filename = temp.Substring(3);

                var files3 = this.GetFilesFromLocation(filename, pLocations);
                if (files3 == null)
                {
                    this.tooltipPath = string.Format(Properties.Resources.StrFileNotFoundInSearchPaths, filename);
                    return false;
                }
                else if (files3.Length == 1) // Only one file was found.
                {
                    this.tooltipPath = files3[0];
                }
                else // More than one file was found.
                {
                    this.tooltipPath = string.Format(Properties.Resources.StrMultipleFilesFound, filename);
                }

                if (lastValidDestination != null && files3.Contains(lastValidDestination))
                {
                    files3 = new[] { lastValidDestination };
                    this.tooltipPath = files3[0];
                }

                this.hyperlink = new GoToPlaceSkeleton(files3, placename);
            }
            #endregion

            #region GoTo Web

            else if (this.ActionString.StartsWith(web, StringComparison.OrdinalIgnoreCase))
            {
                // Everything after "web " becomes the target unchanged; no location lookup is
                // done, so this case always succeeds.
                var temp = this.ActionString.Substring(web.Length);
                this.hyperlink = new GoToWebSkeleton(temp);
                this.tooltipPath = temp;
            }
            #endregion

            #region GoTo File

            else
            {
                // Any other text is taken as a filename to find in the locations.
                var files = this.GetFilesFromLocation(this.ActionString, pLocations);
                if (files == null)
                {

                    this.tooltipPath = string.Format(Properties.Resources.StrFileNotFoundInSearchPaths, this.ActionString);
                    return false;
                }
                else if (files.Length == 1) // Only one file was found.
                {
                    this.tooltipPath = files[0];
                }
                else // More than one file was found.
                {
                    this.tooltipPath = string.Format(Properties.Resources.StrMultipleFilesFound,this.ActionString);
                }

                if (lastValidDestination != null && files.Contains(lastValidDestination))
                {
                    files = new[] { lastValidDestination };
                    this.tooltipPath = files[0];
                }

                this.hyperlink = new GoToFileSkeleton(files);
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Returns the distinct matching paths or URIs, or null when none match. A rooted path to
        /// an existing file, or a path the document-store manager recognises, is used directly and
        /// the locations are ignored; otherwise each location contributes according to its type.
        /// Errors are reported and swallowed, keeping any matches found before the error.
        /// </summary>
        private string[] GetFilesFromLocation(string pFilename, IEnumerable<BatchSearchLocation> pLocations)
        {
            var lss = pLocations as IList<BatchSearchLocation> ?? pLocations.ToList();
            IList<string> files = new List<string>(lss.Count());

            try
            {
                // Check if the path is completely filled out.

                if (Path.IsPathRooted(pFilename) && File.Exists(pFilename))
                {
                    files.Add(pFilename);
                }
                else if ((this.dmsManager ?? Redline.Core.DMSManager).IsADMS(pFilename))
                {
                    files.Add(DMSManager.GetURI(pFilename));
                }
                else // Found some of the path.
                {
                    foreach (var bsl in lss)
                    {
                        switch (bsl.Type)
                        {
                            // Pre-validated paths are added without checking the name, which is
                            // how UpdateSkeleton carries earlier candidates into a reparse.
                            case BatchSearchLocation.LocationType.PreValidated:
                                files.Add(bsl.Path);
                                break;

                            case BatchSearchLocation.LocationType.DMSFile:
                                // Matches only a whole trailing path part, as EndsWithFileName
                                // checks.
                                if (EndsWithFileName(bsl.Path, pFilename))
                                    files.Add(DMSManager.GetURI(bsl.DMSDocument.RemoteFilePath));
                                break;

                            case BatchSearchLocation.LocationType.DMSFolder:
                                // Taken into a local once, so the null check and the loop see the
                                // same list.
                                var currAdmsDocs = bsl.DMSFolderDocs; //save the reference
                                if (currAdmsDocs == null)
                                    break;

                                foreach (var admsDoc in currAdmsDocs)
                                {
                                    // Matched by a case-insensitive suffix of the display path,
                                    // while the added entry is built from the remote path.
                                    if (admsDoc.RemoteFilePathDisplay.EndsWith(pFilename, StringComparison.OrdinalIgnoreCase))
                                        files.Add(DMSManager.GetURI(admsDoc.RemoteFilePath));
                                }

                                break;

                            case BatchSearchLocation.LocationType.File:
                                // A plain file location counts only when it exists and its name
                                // alone equals the requested name, ignoring case.
                                if (File.Exists(bsl.Path) && string.Equals(pFilename, System.IO.Path.GetFileName(bsl.Path), StringComparison.OrdinalIgnoreCase))
                                    files.Add(bsl.Path);
                                break;

                            case BatchSearchLocation.LocationType.Folder:
                                if (Directory.Exists(bsl.Path))
                                {
                                    try
                                    {
                                        // The filename serves as the search pattern, so wildcards
                                        // work, and only the folder itself is searched, not its
                                        // subfolders. A failure in one folder is reported and the
                                        // remaining locations are still checked.
                                        files = files.Concat(Directory.GetFiles(bsl.Path, pFilename)).ToList();
                                    }
                                    catch (Exception ex)
                                    {
                                        PDFUtil.Report.Err(ex.Message);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.Message);
            }

            // Duplicates, such as the same file reached through two locations, are removed;
            // callers treat null as not found.
            return (files.Count == 0) ? null : files.Distinct().ToArray();
        }

        /// <summary>
        /// True when pPath ends in pFileName at a part boundary: "docs/a.pdf" with "a.pdf" gives
        /// start 5 with a slash before it, so true; "data.pdf" gives start 3 with 't' before it, so
        /// false.
        /// </summary>
        private static bool EndsWithFileName(string pPath, string pFileName)
        {
            if (!pPath.EndsWith(pFileName, StringComparison.OrdinalIgnoreCase))
                return false;
            int start = pPath.Length - pFileName.Length;
            return start == 0 || pPath[start - 1] == '/' || pPath[start - 1] == '\\';
        }

        /// <summary>
        /// Replaces the skeleton without touching the tooltip.
        /// </summary>
        internal void SetSkeleton(AHyperlinkSkeleton pSkeleton)
        {
            this.hyperlink = pSkeleton;
        }

        public AHyperlinkSkeleton GetSkeleton()
        {
            return this.hyperlink;
        }

        public string GetActionTooltip()
        {
            return this.tooltipPath;
        }

        /// <summary>
        /// Writes the action as one SearchAction element; Filepath is written only while IsValid
        /// holds, so an unresolved action is stored as its query and action text alone.
        /// </summary>
        internal void ToXml(XmlTextWriter pWriter)
        {
            pWriter.WriteStartElement(BatchSearchAction.KEY_SEARCHACTION);
                pWriter.WriteStartElement(BatchSearchAction.KEY_DOACTION); pWriter.WriteValue(this.DoAction); pWriter.WriteEndElement();
                pWriter.WriteStartElement(BatchSearchAction.KEY_QUERY); pWriter.WriteCData(this.Query); pWriter.WriteEndElement();
                pWriter.WriteStartElement(BatchSearchAction.KEY_ACTION); pWriter.WriteCData(this.ActionString); pWriter.WriteEndElement();
                if (this.IsValid)
                {
                    pWriter.WriteStartElement(BatchSearchAction.KEY_FILEPATH);
                    pWriter.WriteCData(this.hyperlink.FullPathDestination);
                    pWriter.WriteEndElement();
                }
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Null when the action has no skeleton; otherwise the skeleton builds the action for the
        /// page.
        /// </summary>
        public AAction BuildAction(Page pPage, bool pRelative)
        {
            if (this.hyperlink ==null)
            {
                return null;
            }

            return this.hyperlink.BuildAction(pPage, pRelative);
        }

        public string GetInboundString()
        {
            if (this.hyperlink == null)
            {
                return null;
            }

            return this.hyperlink.GetInboundString();
        }

        /// <summary>
        /// Requires a skeleton; the tooltip then shows the chosen path.
        /// </summary>
        public void SetFullPath(string pPath)
        {
            this.tooltipPath = pPath;
            this.hyperlink.FullPathDestination = pPath;
        }

        /// <summary>
        /// Both predicates need a chosen destination; UpdateSkeleton calls them only after checking
        /// FullPathDestination for null.
        /// </summary>
        private bool RemovedLocationsContain(BatchSearchLocation bsl)
        {
           return this.hyperlink.FullPathDestination.Contains(bsl.Path + '\\');
        }

        private bool removedLocationsContainsFullPath(BatchSearchLocation bsl)
        {
            return this.hyperlink.FullPathDestination.Contains(bsl.Path + '\\');
        }
    }
}
