// ReSharper disable once RedundantUsingDirective
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Redline;
using DradeZa;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Windows.Dialogs.Workflows;
using Mirilix.Windows.Profiles;
using Mirilix.Windows.View.DocumentTab.WebTab;
using Mirilix.Core.Utilities.Interfaces;
using System.Windows.Interop;
using static DradeZa.Util.PDFUtil;
using Mirilix.Utilities.JSON;
using Mirilix.Redline.Support.Preferences;

namespace Mirilix.Windows.Workflows {
    /// <summary>
    /// Finds workflows by reading one workflow.json manifest from each subfolder of the Workflows
    /// folder in the preference location. Load fills a key lookup and a display list.
    /// DoWorkflowWizard lets the user pick from that list and then opens the chosen start page or
    /// applies its profile. A semicolon-separated preference string records which major version of
    /// each workflow the user has seen.
    /// </summary>
    public class WorkflowManager
    {
        /// <summary>
        /// These keys are compared with Workflow.Key. WelcomeKey has the same value as
        /// LANDING_PAGE_KEY, and a workflow whose key equals MirilixCloudKey is opened in the
        /// external browser rather than in a web tab.
        /// </summary>
        public const string CollaborativeReviewKey 	= "COLLAB";
        public const string DocumentManagementKey 	= "DOC_MGMT";
        public const string DrawingsKey 			= "DRAWINGS";
        public const string DrawingManagementKey 	= "DRAWING_MGMT";
        public const string FieldIssuesKey 			= "ISSUES";
        public const string MarkupToolsKey 			= "MARKUPS";
        public const string QuantityTakeoffKey 		= "TAKEOFF";
        public const string WelcomeKey 				= "WELCOME";
        public const string MirilixLoginKey 		= "LOGIN";
        public const string MirilixCloudKey 		= "BBCLOUD";

        /// <summary>
        /// Besides naming the folder, this value is also the name of the web-tab event that reopens
        /// the wizard in LaunchStartPage.
        /// </summary>
        internal const string WORKFLOWS_DIR         = "Workflows";
        internal const string WORK_FLOW_MANIFEST_FILENAME = "workflow.json";

        /// <summary>
        /// A workflow with this key can still be found through Get, but it is left out of the list
        /// shown in the wizard.
        /// </summary>
        internal const string LANDING_PAGE_KEY = "WELCOME";

        private readonly IAnalytics _analytics;

        /// <summary>
        /// Stays null until Load finds the Workflows folder. After that it holds every parsed
        /// workflow, including the landing page. Two manifests with the same Key make ToDictionary
        /// throw, and that exception leaves Load.
        /// </summary>
        private Dictionary<String, Workflow> _keyToWorkflow;
        /// <summary>
        /// Sorted by OrderBy and without the landing page. It is null before a successful Load,
        /// which HasWorkflows checks for.
        /// </summary>
        private List<Workflow> _workflows;

        public WorkflowManager()
        {
            _analytics = UtilitiesFactory.Worker.GetAnalytics();
        }

        /// <summary>
        /// A missing or unreadable file gives null. CreateWorkflowFromManifest treats null as "no
        /// workflow", so the caller reports that directory and skips it.
        /// </summary>
        private static string LoadWorkflowManifest(string path)
        {
            if (!File.Exists(path))
            {
                return null; //It isnt a workflow folder, or its broken
            }

            try
            {
                string text =  File.ReadAllText(path);

                return text;
            }
            catch (Exception)
            {
                return null;
            }
        }

        //this is called on start up, to find out what workflows are avaialable
        internal void Load(bool refresh = false)
        {
            //already loaded
            if (_workflows != null && !refresh)
                return;

            // When the folder is missing, Load returns without touching either collection. On a
            // first load they stay null; on a refresh the earlier lists are kept.
            string pathWorkflows = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, WORKFLOWS_DIR);

            if (!Directory.Exists(pathWorkflows))
            {
                return;
            }

            // Clean up an obsolete workflow folder.
            try
            {
                // The folder is deleted recursively. A failure is only logged, so a locked folder
                // does not stop the load.
                string pathWorkflow = Path.Combine(pathWorkflows, "drawing-initial");
                if (Directory.Exists(pathWorkflow))
                {
                    Directory.Delete(pathWorkflow, true);
                }
            }
            catch (Exception ex)
            {
                Report.ErrSilent(ex);
            }

            // Clean up old/invalid folders
            try
            {
                string pathWorkflow = Path.Combine(pathWorkflows, "drawings");
                if (Directory.Exists(pathWorkflow))
                {
                    Directory.Delete(pathWorkflow, true);
                }
            }
            catch (Exception ex)
            {
                Report.ErrSilent(ex);
            }

            // If the ViewedWorkflows preference is in an unexpected format, reset it to its default.
            if (!ValidateViewedWorkFlows())
            {
                // This reset must come before the manifests are read, because GetWorkflowIsNew
                // indexes the second part of each entry and parses it with Int32.Parse, and a
                // malformed entry would throw there.
                APreferences.Keg.ViewedWorkflows = APreferences.Keg.ViewedWorkflows_Default;
            }

            //each workflow has has unique directory in the workflows directory
            //we always look up a workflow by its key,
            List<Workflow> workflows = ReadWorkflowsFromManifests(pathWorkflows);


            //load each workflow
            _keyToWorkflow = workflows.ToDictionary(wf => wf.Key, wf => wf);

            //we don't display "Welcome to Revu" in the list of available workflows
            _workflows = workflows.Where(wf => wf.Key != LANDING_PAGE_KEY).ToList();
        }

        //multi-line strings are stored in the json as an array of strings, one for each line
        private static String GetMultilineString(JSONBase json)
        {
            // Anything that is not an array gives null, so the description stays null.
            var jsonArray = json as JSONArray;

            if (jsonArray == null)
                return null;

            StringBuilder sb = new StringBuilder();

            var arrayAsJSONArray = json as JSONArray;
            for(int i = 0; i < arrayAsJSONArray.Count; i++)
            {
                JSONBase item = arrayAsJSONArray[i];
                // One non-string element rejects the whole array rather than skipping that
                // element.
                if(!(item is JSONString))
                {
                    return null;
                }

                // AppendLine adds a newline after every item, including the last one. The caller's
                // Trim removes it, so ["a","b"] becomes "a", newline, "b".
                sb.AppendLine(item.ToString());
            }

            return sb.ToString();

        }

        /// <summary>
        /// Only Key is required. Every other field may be missing and is then passed on as null, or
        /// as the default in the case of OrderBy.
        /// </summary>
        public static Workflow CreateWorkflowFromManifest(string manifest, string directory)
        {
            if(string.IsNullOrEmpty(manifest))
            {
                return null;
            }

            
            // All CRLF and LF line breaks become CR, and every tab is removed, including tabs
            // inside string values, before the text reaches the JSON parser.
            manifest = manifest.Replace("\r\n", "\r")
                                .Replace("\n", "\r")
                                .Replace("\t", "");

            
            // A parse that returns null gives null here. A parser exception is not caught in this
            // method; CreateWorkflowFromDirectory catches it.
            JSONObject json = JSONObject.ParseJSON(manifest);

            if (json == null)
            {
                return null;
            }

            // A field that is present but not a JSON string reads as null, exactly as if it were
            // missing.
            Func<String, String> GetStringFromData = (fieldKey) => {
                if (!json.ContainsKey (fieldKey) || !(json [fieldKey] is JSONString))
                    return null;

                return (json [fieldKey].ToString());
            };

            // The number is cast to int, so 2.7 becomes 2. A missing or non-numeric OrderBy falls
            // back to int.MaxValue, which sorts that workflow after all ordered ones.
            Func<String, int, int> GetNumberFromData = (fieldKey, defaultValue) => {
                if (!json.ContainsKey (fieldKey) || !(json [fieldKey] is JSONNumber))
                    return defaultValue;

                return (int)(json [fieldKey] as JSONNumber).Value;
            };

            //other fields exist, but are not loaded which are optional
            string key = GetStringFromData("Key");
            string name = GetStringFromData("Name");
            string profile = GetStringFromData("Profile");
            string description = GetStringFromData("Description")?.Trim();
            string startPage = GetStringFromData("StartPage");
            string icon = GetStringFromData("Icon");
            string image = GetStringFromData("Image");
            string profileFile = GetStringFromData("ProfileFile");
            string languageCode = GetStringFromData("LanguageCode");
            string version = GetStringFromData("Version");
            string welcomePage = GetStringFromData("WelcomePage");
            string dataSource = GetStringFromData("DataSource");
            int orderBy = GetNumberFromData("OrderBy", int.MaxValue);

            // This runs before the key check. An unparsable version, for a key that already has a
            // viewed entry, makes Int32.Parse throw, and the directory is then reported as a
            // failed import.
            bool isNew = GetWorkflowIsNew(key, version);

            //description is special - it can either be a string or a list of strings
            if (json.ContainsKey("Description") && description == null)
            {
                description = GetMultilineString(json["Description"])?.Trim();
            }


            // A manifest without a string Key produces no workflow, even if it parsed correctly.
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            return new Workflow(key, directory, name, description, icon, image,
                                startPage, profile, profileFile, languageCode,
                                version, orderBy, welcomePage, dataSource, isNew);
        }

        public static string GetWorkflowManifestFilename(string directory)
        {
            return Path.Combine(directory, WORK_FLOW_MANIFEST_FILENAME);
        }

        /// <summary>
        /// Any exception from reading or parsing becomes null, so one bad folder cannot stop the
        /// others from loading.
        /// </summary>
        public static Workflow CreateWorkflowFromDirectory(string directory)
        {
            try
            {
                string manifestFile = GetWorkflowManifestFilename(directory);
                string manifest = LoadWorkflowManifest(manifestFile);
                return CreateWorkflowFromManifest(manifest, directory);
            }
            catch (Exception)
            {
                return null;
            }
        }

        //this expects a pathWorkflows string
        private static List<Workflow> ReadWorkflowsFromManifests(string pathWorkflows)
        {
            List<Workflow> workflows = new List<Workflow>();

            // Only direct subfolders are scanned. Each subfolder is treated as one workflow.
            string[] directories = Directory.GetDirectories(pathWorkflows);
            foreach (string dir in directories)
            {
                Workflow workflow = CreateWorkflowFromDirectory(dir);
                if(workflow == null)
                {
                    // Every subfolder that yields no workflow is reported, including folders that
                    // simply have no workflow.json.
                    Report.Err(string.Format(CoreLoc.Translated.StrErrorImportingWorkflow, dir));
                    continue;
                }

                workflows.Add(workflow);
            }

            // OrderBy is a stable sort, so workflows with equal OrderBy keep the order in which
            // their directories were enumerated.
            return workflows.OrderBy(wf => wf.OrderBy).ToList();
        }


        internal bool HasWorkflows => _workflows != null && _workflows.Any();

        internal List<Workflow> Workflows => _workflows;

        /// <summary>
        /// The workflow whose Profile matches the active profile's name is returned. Otherwise the
        /// first listed workflow is returned, which requires Load to have produced a non-empty
        /// list, because First throws on an empty list.
        /// </summary>
        internal Workflow CurrentWorkflow
        {
            get
            {
                Workflow ret = null;
                // Pick the workflow that associated to the default profile.
                ProfileItem profile = ProfileManager.ActiveProfile;
                if (profile != null)
                {
                    ret = Workflows.FirstOrDefault(wf => wf.Profile == profile.ProfileName);
                }

                // If no default profile yet, get the first one from Workflows list.
                return ret ?? Workflows.First();
            }
        }

        /// <summary>
        /// Lookups include the landing-page workflow. The method returns null before Load or when
        /// the key is unknown.
        /// </summary>
        internal Workflow Get(String key)
        {
            if(_keyToWorkflow == null || !_keyToWorkflow.ContainsKey(key))
            {
                return null;
            }

            return _keyToWorkflow[key];
        }

        private Mirilix.Windows.Profiles.ProfileManager ProfileManager { get { return Revu.Application.ProfileManager; } }

        /// <summary>
        /// Nothing happens when the workflow names neither a profile nor a profile file. Otherwise
        /// both values go to the profile manager as they are.
        /// </summary>
        internal void SetWorkflowProfile(Workflow workflow)
        {
            if(string.IsNullOrEmpty(workflow.Profile) && string.IsNullOrEmpty(workflow.ProfileFile))
            {
                return;
            }

            ProfileManager.SetProfile(workflow.Profile, workflow.ProfileFile);
        }

        /// <summary>
        /// Returns true only when the dialog closes through Next or Skip. Closing the dialog any
        /// other way returns false, as does an empty selection list. This needs Load to have filled
        /// _workflows.
        /// </summary>
        public bool DoWorkflowWizard(Mirilix.Windows.View.DocumentTab.WebTab.ChromiumWebTabHeaderControl webtab = null, bool isInitialWorkflowSelection = false, List<string> workflowKeys = null)
        {
            // With no key filter, the full display list itself is used. With a filter, only the
            // listed keys remain, in display order.
            List<Workflow> workflows = workflowKeys != null
                ? _workflows.Where(x => workflowKeys.Contains(x.Key)).ToList()
                : _workflows;

            if (!workflows.Any())
            {
                return false;
            }

            // The analytics event records whether the wizard came from the welcome page or from
            // help.
            string trackWorkflowSource = "TutorialFromHelp";
            if (isInitialWorkflowSelection)
            {
                trackWorkflowSource = "TutorialFromWelcomePage";
            }
            _analytics.EventTrack(AnalyticsCategory.Workflows, trackWorkflowSource);

            // It always needs to check if "Recommended Profile" section should be displayed
            // by ShouldLoadProfile in the inner while loop.
            bool usingDefaultProfileFolder = ProfileManager.UsingDefaultProfilePath;

            WorkflowWizard dlg = new WorkflowWizard();
            // The owner is set through the window handle so that the modal dialog belongs to the
            // main application window.
            var helper = new WindowInteropHelper(dlg);
            helper.Owner = Revu.Application.ParentWindow.Handle;

            WorkflowWizardViewModel viewmodel = new WorkflowWizardViewModel(workflows, isInitialWorkflowSelection, usingDefaultProfileFolder);

            // These flags are captured by the two commands below and read after ShowDialog
            // returns, so they describe the button that closed the dialog.
            bool loadWorkflowContent = false;
            bool loadProfile = false;

            // Next marks the selection as viewed and requests its content. The profile is applied
            // only when the default profile folder is in use and the view model asks for it.
            viewmodel.NextCommand = new RelayCommand<Object>(o =>
            {
                SetWorkflowViewed(viewmodel.SelectedWorkflow);
                loadWorkflowContent = true;
                loadProfile = (usingDefaultProfileFolder && viewmodel.ShouldLoadProfile);
                dlg.DialogResult = true;
            });

            // Skip never loads content. It applies a profile only during the initial selection
            // while the default profile folder is in use.
            viewmodel.SkipCommand = new RelayCommand<Object>(o =>
            {
                loadWorkflowContent = false;
                loadProfile = usingDefaultProfileFolder && isInitialWorkflowSelection;
                dlg.DialogResult = true;
            });

            dlg.DataContext = viewmodel;

            // CurrentWorkflow is chosen from the full list. When a key filter removes it, the
            // first filtered workflow is preselected instead.
            viewmodel.SelectedWorkflow = workflows.Find(x => x.Key.Equals(CurrentWorkflow.Key)) ?? workflows[0];

            bool? res = dlg.ShowDialog();

            if (viewmodel.SelectedWorkflow != null && res.HasValue)
            {
                if(res == true)
                {
                    Workflow workflow = viewmodel.SelectedWorkflow;

                    _analytics.EventTrack(AnalyticsCategory.Workflows, "Workflows." + workflow.Key);

                    // Content opens only after Next and only when the workflow has a start page.
                    // The cloud workflow goes to the browser, and other workflows go either to a
                    // new tab or to the tab passed in.
                    if (loadWorkflowContent && !String.IsNullOrEmpty(workflow.AbsoluteStartPagePath))
                    {
                        if(workflow.Key == MirilixCloudKey)
                        {
                            LaunchInBrowser(workflow);
                        }
                        else
                        {
                            if(webtab == null)
                            {
                                LaunchStartPage(workflow);
                            }
                            else
                            {
                                GoToStartPage(webtab, workflow);
                            }
                        }                        
                    }

                    if (loadProfile)
                    {
                        // A workflow with neither a profile nor a profile file leaves the current
                        // profile unchanged.
                        if (!string.IsNullOrEmpty(workflow.Profile) || !string.IsNullOrEmpty(workflow.ProfileFile))
                        {
                            SetWorkflowProfile(workflow);
                        }
                    }

                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// The URL defaults to the workflow's StartPageUrl. The created tab is locked and
        /// undockable, and the handlers below respond to events raised from its page.
        /// </summary>
        public void LaunchStartPage(Workflow workflow, string url = null)
        {
            url = url ?? workflow.StartPageUrl;

            var webtab = Revu.Application.ActiveWorkspaceControl.AddWebTab(url, true, WebTabControlFlagsEnum.Locked | WebTabControlFlagsEnum.Undockable, true);
            webtab.WebDocTitle = workflow.Name;

            //Close web tab, show the wizard again
            webtab.RegisterEvent(WORKFLOWS_DIR, () =>
            {
                DoWorkflowWizard(webtab, workflow.Key == WorkflowManager.WelcomeKey);
            });

            //Close web tab, do not show wizard again
            webtab.RegisterEvent("Close", () => {
                //We use webUI.Close to fire this action, so it closes the webtab
                //and if its a landing page it doesnt show again 
                Revu.Application.ActiveWorkspaceControl.RemoveTab(webtab, true, true);

                _analytics.EventTrack(AnalyticsCategory.Workflows, "WelcomePageSkipped");

            });

            // The page passes a path relative to its own location. Only .bex files are handled,
            // and anything else is ignored.
            webtab.RegisterEvent("OpenSet", (bexRelativePath) =>
            {
                if(System.IO.Path.GetExtension(bexRelativePath) != ".bex")
                {
                    return;
                }

                //track the set that was opened
                string[] breaks = bexRelativePath.Split(new char[] { '/' });
                // For "content/Estimating/set.bex" the split gives "Estimating" at index 1, and
                // that name is tracked.
                if (breaks.Length >= 2)
                {
                    _analytics.EventTrack(AnalyticsCategory.Workflows, "FileOpened_" + breaks[1]); //record the folder name, which is unique and static
                }

                //we are given a path relative to the page that is currently loaded
                string absolutePath = Path.Combine(System.IO.Path.GetDirectoryName(new Uri(webtab.Browser.Address).LocalPath),  bexRelativePath);

                //sets are only opened from the workflow content folders
                string pathWorkflows = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, WORKFLOWS_DIR);
                // The resolved path must lie inside the Workflows folder and the file must exist.
                // Otherwise nothing is opened.
                if (!IsPathInsideDirectory(absolutePath, pathWorkflows))
                {
                    return;
                }

                if (!System.IO.File.Exists(absolutePath))
                {
                    return;
                }

                Revu.Application.Open(absolutePath);

            });

            // This handler only records analytics; it does not open anything.
            webtab.RegisterEvent("OpenPDF", (pdfName) =>
            {
                _analytics.EventTrack(AnalyticsCategory.Workflows, "FileOpened_" + pdfName);
            });

                     
        }

        /// <summary>
        /// The trailing separator stops a sibling such as "Workflows2" from matching a prefix of
        /// "Workflows". GetFullPath resolves ".." segments before the comparison, the comparison
        /// ignores case, and any path error gives false.
        /// </summary>
        private static bool IsPathInsideDirectory(string path, string directory)
        {
            try
            {
                string fullDirectory = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(fullDirectory, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void LaunchInBrowser(Workflow workflow)
        {
            try
            {
                // Process.Start is given the URL, so the system's default handler opens it. A
                // failure is reported, not rethrown.
                System.Diagnostics.Process.Start(workflow.StartPageUrl);
            }
            catch(Exception e)
            {
                Report.Err(e);
            }
        }

        /// <summary>
        /// The existing tab navigates to AbsoluteStartPagePath, whereas LaunchStartPage uses
        /// StartPageUrl.
        /// </summary>
        private void GoToStartPage(ChromiumWebTabHeaderControl webtab, Workflow workflow)
        {
            webtab.Browser.GoTo(workflow.AbsoluteStartPagePath);
            webtab.WebDocTitle = workflow.Name;
        }

        //returns true if this workflow hasnt been seen, since the last major upgrade
        private static bool GetWorkflowIsNew (String key, String version)
        {
            // Each entry reads "KEY:major;". The empty string after the trailing semicolon never
            // matches a non-empty key.
            string[] viewedWorkflows = APreferences.Keg.ViewedWorkflows.Split(';');
            //workflows are of the form (Workflow key + ":" + major version # + ";")

            foreach (string workflow in viewedWorkflows)
            {
                string[] workflow_data = workflow.Split(':');
                // A null version means the workflow is never treated as new.
                if (workflow_data[0].Equals(key) && version != null)
                {
                    string viewedMajorVersion = workflow_data[1].Split('.')[0];
                    int currentMajorVersion = Int32.Parse(version.Split('.')[0]);
                    // For an entry "COLLAB:2;" and a version of "3.1", 3 is greater than 2, so the
                    // workflow is new. For version "2.5" the result is false.
                    return (currentMajorVersion > Int32.Parse(viewedMajorVersion));
                }
            }
            return false;
        }

        /// <summary>
        /// The last split element is skipped because a trailing ';' leaves it empty. An empty
        /// preference gives [""], so the loop does not run and the value is valid.
        /// </summary>
        private bool ValidateViewedWorkFlows()
        {
            string[] viewedWorkflows = APreferences.Keg.ViewedWorkflows.Split(';');
           
            for (int i = 0; i < viewedWorkflows.Length - 1; i++)
            {
                string[] workflow_data = viewedWorkflows[i].Split(':');

                // Each entry needs exactly one colon and a plain integer after it, so "COLLAB:2.1"
                // fails this check and resets the preference.
                if (workflow_data.Length != 2)
                {
                    return false;
                }
                int major = -1;
                if (!int.TryParse(workflow_data[1], out major))
                {
                    return false;
                }
            }

            return true;
        }

        //update the preference file to mark workflow as viewed
        private void SetWorkflowViewed(Workflow workflow)
        {
            if (workflow == null) return;

            // The in-memory flag is cleared so the wizard stops showing the workflow as new
            // without reloading it.
            workflow.HasNewMajorVersion = false;

            string[] viewedWorkflows = APreferences.Keg.ViewedWorkflows.Split(';');
            String result = String.Empty;
            String newValue = "";
            bool found = false;
            //workflows are of the form (Workflow key + ":" + major version # + ";")
            string viewedEntry = workflow.Key + ":" + workflow.MajorVersion + ";";
            // The string is rebuilt entry by entry. A matching key is replaced in place and others
            // are copied with their ';'. For "COLLAB:1;ISSUES:2;" and COLLAB at major 3, the
            // result is "COLLAB:3;ISSUES:2;".
            for (int i = 0; i < viewedWorkflows.Length - 1; i++)
            {
                string[] workflow_data = viewedWorkflows[i].Split(':');
                bool isWorkflow = workflow_data[0].Equals(workflow.Key);
                found |= isWorkflow;
                newValue = isWorkflow ? viewedEntry : viewedWorkflows[i] + ";";
                result += newValue;
            }
            // A workflow that has not been seen before is appended at the end, which keeps the
            // trailing ';' format.
            if (!found)
            {
                result += viewedEntry;
            }
            APreferences.Keg.ViewedWorkflows = result;
        }
    }


}
