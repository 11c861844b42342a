/*
 * Exposes part of the application's saved preferences as typed properties and per-index accessors.
 * Each one reads through the shared Get helper with a fallback default and writes through Set, or
 * through Remove in one case, under a key constant. Document-management connection settings are
 * kept per connection by appending OS_LABEL and the connection index to the key. Some of these
 * fall back to a shared "-1" slot or to a global default key when the indexed key is absent. Saved
 * passwords go through an encode/decode or an encrypt/decrypt pair, chosen by stored storage-mode
 * values. Grid, snap and units settings are served from backing fields, write through to the store
 * when assigned, and several raise change events for listeners.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;

using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.IO;
using DradeZa.Properties;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Brand;

#pragma warning disable CA1416 // Validate platform compatibility

namespace DradeZa
{
    //--------------------------------------------
    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings,
        IDimmerSettings, IAnnotationSettings, ICompareReportSettings, IMeasurementSettings,
        IStudioSettings, ILastUsedScaleSettings
    { 
        /// <summary>
        /// Per-connection keys are built as key + OS_LABEL + pIndex.ToString(). So index 2 and
        /// index 12 give distinct keys ending in "2" and "12", and the literal "-1" used by some
        /// getters below addresses a separate shared slot. Every indexed accessor in this file uses
        /// this pattern.
        /// </summary>
        public void DMSItemAuthenticationSet(int pIndex, int pValue) { Set(KEY_DMS_ITEM_AUTHENTICATION + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public bool DMSSharePointUseLegacyAuthentication_Default { get { return Get(KEY_DMS_SHAREPOINT_DEFAULT_USE_LEGACY_AUTHENTICATION, false); } }

        /// <summary>
        /// Two-level fallback: an unset per-connection value takes
        /// DMSSharePointUseLegacyAuthentication_Default, which reads the global default key and
        /// yields false when that key is also unset.
        /// </summary>
        public bool DMSSharePointUseLegacyAuthenticationGet(int pIndex) { return Get(KEY_DMS_SHAREPOINT_USE_LEGACY_AUTHENTICATION + OS_LABEL + pIndex.ToString(), DMSSharePointUseLegacyAuthentication_Default); }

        /// <summary>
        /// Writes only the indexed key. The global default key is left as it was, so other
        /// connections that have never been set keep following it.
        /// </summary>
        public void DMSSharePointUseLegacyAuthenticationSet(int pIndex, bool pValue) { Set(KEY_DMS_SHAREPOINT_USE_LEGACY_AUTHENTICATION + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public enum PreferenceSharePointAuthMode
        {
            /// <summary>
            /// WindowsLogin is implicitly 0 and SharePointLogin 1, while Legacy is pinned to 0 as
            /// well. A stored 0 therefore compares equal to both WindowsLogin and Legacy.
            /// </summary>
            WindowsLogin,
            SharePointLogin,
            Legacy = 0 // the name the other copy of this enum (CustomizationManager...Prefs.cs) gives 0
        }

        public PreferenceSharePointAuthMode DMSSharePointNewConnectionAuthMode
        {
            // An unset key yields 0, the value shared by WindowsLogin and Legacy. Because two
            // names share that number, compare this value numerically rather than by its ToString
            // name.
            get { return (PreferenceSharePointAuthMode)Get(KEY_DMS_SHAREPOINT_NEW_CONNECTION_AUTH_MODE, 0); }
            // Saved as the enum's integer value. Changing the numeric values of the members would
            // reinterpret settings that were already saved.
            set { Set(KEY_DMS_SHAREPOINT_NEW_CONNECTION_AUTH_MODE, (int)value); }
        }

        //--------------------------------------------
        public int? DMSSharePointAuthModeGet(int pIndex) { return this.GetNullable(KEY_DMS_SHAREPOINT_AUTHMODE + OS_LABEL + pIndex.ToString(), default(int?)); }

        /// <summary>
        /// The read side uses GetNullable with a null default, so callers can tell a connection
        /// never set from one set to 0. This setter takes a plain int, so within this API a written
        /// slot cannot be returned to null.
        /// </summary>
        public void DMSSharePointAuthModeSet(int pIndex, int pValue) { Set(KEY_DMS_SHAREPOINT_AUTHMODE + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public string DMSSharePointAuthorityHostGet(int pIndex) { return Get(KEY_DMS_SHAREPOINT_AUTHORITYHOST + OS_LABEL + pIndex.ToString(), (string)null); }

        /// <summary>
        /// An unset authority host reads as null, not as an empty string.
        /// </summary>
        public void DMSSharePointAuthorityHostSet(int pIndex, string pValue) { Set(KEY_DMS_SHAREPOINT_AUTHORITYHOST + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public bool DMSSharePointUseGraphAPIGet(int pIndex) { return Get(KEY_DMS_SHAREPOINT_USE_GRAPH_API + OS_LABEL + pIndex.ToString(), true); }

        /// <summary>
        /// The Graph API flag defaults to true when unset, as does RememberMe. The
        /// legacy-authentication, revert-changes and both override flags default to false.
        /// </summary>
        public void DMSSharePointUseGraphAPISet(int pIndex, bool pValue) { Set(KEY_DMS_SHAREPOINT_USE_GRAPH_API + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public bool DMSSharePointUseRevertChangesForUndoCheckoutGet(int pIndex) { return Get(KEY_DMS_SHAREPOINT_USE_REVERTCHANGES_FOR_UNDOCHECKOUT + OS_LABEL + pIndex.ToString(), false); }

        public void DMSSharePointUseRevertChangesForUndoCheckoutSet(int pIndex, bool pValue) { Set(KEY_DMS_SHAREPOINT_USE_REVERTCHANGES_FOR_UNDOCHECKOUT + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public bool DMSSharePointOverrideClientIdGet(int pIndex) { return Get(KEY_DMS_SHAREPOINT_OVERRIDE_CLIENTID + OS_LABEL + pIndex.ToString(), false); }

        /// <summary>
        /// The override flag and the client id string live under separate keys. Turning the flag
        /// off leaves the saved id in place, and an unset id reads as
        /// DEFAULT_DMS_SHAREPOINT_CLIENTID_OVERRIDE.
        /// </summary>
        public void DMSSharePointOverrideClientIdSet(int pIndex, bool pValue) { Set(KEY_DMS_SHAREPOINT_OVERRIDE_CLIENTID + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public string DMSSharePointClientIdOverrideGet(int pIndex) { return Get(KEY_DMS_SHAREPOINT_CLIENTID_OVERRIDE + OS_LABEL + pIndex.ToString(), DEFAULT_DMS_SHAREPOINT_CLIENTID_OVERRIDE); }

        public void DMSSharePointClientIdOverrideSet(int pIndex, string pValue) { Set(KEY_DMS_SHAREPOINT_CLIENTID_OVERRIDE + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public bool DMSSharePointOverrideTenantIdGet(int pIndex) { return Get(KEY_DMS_SHAREPOINT_OVERRIDE_TENANTID + OS_LABEL + pIndex.ToString(), false); }

        /// <summary>
        /// Same flag-plus-value pairing as the client id. An unset tenant id string reads as
        /// DEFAULT_DMS_SHAREPOINT_TENANTID_OVERRIDE.
        /// </summary>
        public void DMSSharePointOverrideTenantIdSet(int pIndex, bool pValue) { Set(KEY_DMS_SHAREPOINT_OVERRIDE_TENANTID + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public string DMSSharePointTenantIdOverrideGet(int pIndex) { return Get(KEY_DMS_SHAREPOINT_TENANTID_OVERRIDE + OS_LABEL + pIndex.ToString(), DEFAULT_DMS_SHAREPOINT_TENANTID_OVERRIDE); }

        public void DMSSharePointTenantIdOverrideSet(int pIndex, string pValue) { Set(KEY_DMS_SHAREPOINT_TENANTID_OVERRIDE + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public bool DMSSharePointRememberMeGet(int pIndex) { return Get(KEY_DMS_SHAREPOINT_REMEMBER_ME + OS_LABEL + pIndex.ToString(), true); }

        public void DMSSharePointRememberMeSet(int pIndex, bool pValue) { Set(KEY_DMS_SHAREPOINT_REMEMBER_ME + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public string DMSItemLoginName_Default { get { return ""; } }

        /// <summary>
        /// Falls back first to the shared "-1" slot, then to an empty string. For example, with
        /// only the "-1" key holding a name, index 4 returns that name until the index 4 key is
        /// written.
        /// </summary>
        public string DMSItemLoginNameGet(int pIndex) { return Get(KEY_DMS_ITEM_LOGINNAME + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_LOGINNAME + OS_LABEL + "-1", "")); }

        /// <summary>
        /// Writes only the indexed slot, so the "-1" value keeps serving as the fallback for every
        /// index not yet saved.
        /// </summary>
        public void DMSItemLoginNameSet(int pIndex, string pValue) { Set(KEY_DMS_ITEM_LOGINNAME + OS_LABEL + pIndex.ToString(), pValue); }

        //--------------------------------------------
        public string DMSItemPassword_Default { get { return ""; } }

        public string DMSItemPasswordGet(int pIndex) 
        {
            // The scheme is chosen by the recorded storage-mode version, not the desired mode. The
            // raw string, with the same index-then-"-1" fallback as the login name, goes through
            // DecodePassword for Legacy and DecryptPassword otherwise. An unset password reaches
            // the decoder as an empty string.
            if (DMSStorageModeVersionGet() == DMSPasswordStorageMode.Legacy)
            {
                return DecodePassword(Get(KEY_DMS_ITEM_PASSWORD + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_PASSWORD + OS_LABEL + "-1", "")));
            }
            else
            {
                return DecryptPassword(Get(KEY_DMS_ITEM_PASSWORD + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_PASSWORD + OS_LABEL + "-1", "")));
            }
        }

        public void DMSItemPasswordSet(int pIndex, string pValue)
        {
            // Writes pick the scheme from DMSDesiredStorageModeGet, while reads pick it from
            // DMSStorageModeVersionGet. A saved value returns through its matching routine when
            // both keys hold Legacy, or both hold a non-Legacy mode.
            if (DMSDesiredStorageModeGet() == DMSPasswordStorageMode.Legacy)
            {
                Set(KEY_DMS_ITEM_PASSWORD + OS_LABEL + pIndex.ToString(), EncodePassword(pValue));
            }
            else
            {
                Set(KEY_DMS_ITEM_PASSWORD + OS_LABEL + pIndex.ToString(), EncryptPassword(pValue));
            }
        } 

        //--------------------------------------------
        public string DMSSessionUserPasswordGet() 
        {
            // The session password lives under one global key with no per-connection slot. The
            // inner Get reads the same key as the outer one, so the effective fallback when unset
            // is the empty string, which then passes through the chosen decoder.
            if (DMSStorageModeVersionGet() == DMSPasswordStorageMode.Legacy)
            {
                return DecodePassword(Get(KEY_SESSION_USER_PASSWORD, Get(KEY_SESSION_USER_PASSWORD, "")));
            }
            else
            {
                return DecryptPassword(Get(KEY_SESSION_USER_PASSWORD, Get(KEY_SESSION_USER_PASSWORD, "")));
            }
        }

        public void DMSSessionUserPasswordSet(string pValue) 
        { 
            // Follows the same split as DMSItemPasswordSet: the desired mode chooses the write
            // scheme, while DMSSessionUserPasswordGet reads with the recorded version.
            if (DMSDesiredStorageModeGet() == DMSPasswordStorageMode.Legacy)
            {
                Set(KEY_SESSION_USER_PASSWORD, EncodePassword(pValue));
            }
            else
            {
                Set(KEY_SESSION_USER_PASSWORD, EncryptPassword(pValue));
            }
        }

        public DMSPasswordStorageMode DMSDesiredStorageModeGet()
        {
            // An unset desired mode reads as WithSessionPassword. The mode is saved as its integer
            // value through DMSDesiredStorageModeSet.
            return (DMSPasswordStorageMode)Get(KEY_DMS_DESIRED_STORAGE_MODE, (int)DMSPasswordStorageMode.WithSessionPassword);
        }

        public void DMSDesiredStorageModeSet(DMSPasswordStorageMode pMode)
        {
            Set(KEY_DMS_DESIRED_STORAGE_MODE, (int)pMode);
        }

        public DMSPasswordStorageMode DMSStorageModeVersionGet()
        {
            // An unset version reads as the integer 0 cast to DMSPasswordStorageMode. The numeric
            // values of that enum's members therefore decide which path the password getters take
            // in stores that never recorded a version.
            return (DMSPasswordStorageMode)Get(KEY_DMS_STORAGE_MODE_VERSION, 0);
        }

        public void DMSStorageModeVersionSet(DMSPasswordStorageMode pMode)
        {
            // Records which scheme saved passwords are read with. Both the item and session
            // password getters switch scheme as soon as this value changes.
            Set(KEY_DMS_STORAGE_MODE_VERSION, (int)pMode);
        }

        //================================================

        public bool DocInsertPagesIncludeBookmarks_Default { get { return false; } }
        /// <summary>
        /// For the insert and replace page options, each getter repeats its literal default instead
        /// of calling the matching _Default property. Changing a default means editing both places.
        /// </summary>
        public bool DocInsertPagesIncludeBookmarks { get { return Get(KEY_DOC_INSERT_PAGES_INCLUDE_BOOKMARKS, false); } set { Set(KEY_DOC_INSERT_PAGES_INCLUDE_BOOKMARKS, value); } }

        //--------------------------------------------
        public bool DocInsertPagesIncludeFileAttachments_Default { get { return false; } }
        public bool DocInsertPagesIncludeFileAttachments { get { return Get(KEY_DOC_INSERT_PAGES_INCLUDE_FILEATTACHMENTS, false); } set { Set(KEY_DOC_INSERT_PAGES_INCLUDE_FILEATTACHMENTS, value); } }

        //--------------------------------------------
        public bool DocInsertPagesMergeDocumentProperties_Default { get { return false; } }
        public bool DocInsertPagesMergeDocumentProperties { get { return Get(KEY_DOC_INSERT_PAGES_MERGE_DOCUMENT_PROPERTIES, false); } set { Set(KEY_DOC_INSERT_PAGES_MERGE_DOCUMENT_PROPERTIES, value); } }

        //--------------------------------------------
        public bool DocInsertPagesMergeLayers_Default { get { return false; } }
        public bool DocInsertPagesMergeLayers { get { return Get(KEY_DOC_INSERT_PAGES_MERGE_LAYERS, false); } set { Set(KEY_DOC_INSERT_PAGES_MERGE_LAYERS, value); } }

        //--------------------------------------------
        public bool DocInsertPagesUseFilenameAsLayerName_Default { get { return false; } }
        public bool DocInsertPagesUseFilenameAsLayerName { get { return Get(KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_LAYERNAME, false); } set { Set(KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_LAYERNAME, value); } }

        //--------------------------------------------
        public bool DocInsertPagesUseFilenameAsPageLabel_Default { get { return false; } }
        public bool DocInsertPagesUseFilenameAsPageLabel { get { return Get(KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_PAGE_LABEL, false); } set { Set(KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_PAGE_LABEL, value); } }

        //--------------------------------------------
        public bool DocReplacePagesContentOnly_Default { get { return false; } }
        public bool DocReplacePagesContentOnly { get { return Get(KEY_DOC_REPLACE_PAGES_CONTENT_ONLY, false); } set { Set(KEY_DOC_REPLACE_PAGES_CONTENT_ONLY, value); } }

        //--------------------------------------------
        public int DocInsertPagesPlacement_Default { get { return 0; } }
        /// <summary>
        /// Placement and relative-to options are raw ints that read as 0 when unset. No range check
        /// is applied when they are set.
        /// </summary>
        public int DocInsertPagesPlacement { get { return Get(KEY_DOC_INSERT_PAGES_PLACEMENT, 0); } set { Set(KEY_DOC_INSERT_PAGES_PLACEMENT, value); } }

        //--------------------------------------------
        public int DocInsertPagesInsertRelativeTo_Default { get { return 0; } }
        public int DocInsertPagesInsertRelativeTo { get { return Get(KEY_DOC_INSERT_PAGES_INSERT_RELATIVE_TO, 0); } set { Set(KEY_DOC_INSERT_PAGES_INSERT_RELATIVE_TO, value); } }

        //--------------------------------------------
        public int DocInsertBlankPagePlacement_Default { get { return 0; } }
        public int DocInsertBlankPagePlacement { get { return Get(KEY_DOC_INSERT_BLANK_PAGE_PLACEMENT, 0); } set { Set(KEY_DOC_INSERT_BLANK_PAGE_PLACEMENT, value); } }

        //--------------------------------------------
        public int DocInsertBlankPageInsertRelativeTo_Default { get { return 0; } }
        public int DocInsertBlankPageInsertRelativeTo { get { return Get(KEY_DOC_INSERT_BLANK_PAGE_INSERT_RELATIVE_TO, 0); } set { Set(KEY_DOC_INSERT_BLANK_PAGE_INSERT_RELATIVE_TO, value); } }

        //--------------------------------------------
        public string UserName_Default { get { return DEFAULT_USERNAME; } }
        /// <summary>
        /// An unset user name reads as DEFAULT_USERNAME, the same constant that UserName_Default
        /// returns.
        /// </summary>
        public string UserName { get { return Get(KEY_USERNAME, DEFAULT_USERNAME); } set { Set(KEY_USERNAME, value); } }

        //--------------------------------------------
        public string TiffDir_Default { get { return null; } }
        /// <summary>
        /// An unset directory reads as null, so callers get null rather than an empty path.
        /// </summary>
        public string TiffDir { get { return Get(KEY_TIFF_DIR, (string)null); } set { Set(KEY_TIFF_DIR, value); } }

        //--------------------------------------------
        public bool DocumentRecovery_Default { get { return true; } }
        /// <summary>
        /// Document recovery is on when the key is unset.
        /// </summary>
        public bool DocumentRecovery { get { return Get(KEY_DOC_RECOVERY, true); } set { Set(KEY_DOC_RECOVERY, value); } }

        //--------------------------------------------
        #region Form Settings
        public event EventHandler AutoCompleteUpdated;
        public bool AutoComplete_Default { get { return true; } }
        /// <summary>
        /// The setter stores first and then raises AutoCompleteUpdated with EventArgs.Empty. This
        /// happens on every assignment, including ones that do not change the value.
        /// </summary>
        public bool AutoComplete { get { return Get(KEY_AUTO_COMPLETE, true); } set { Set(KEY_AUTO_COMPLETE, value); AutoCompleteUpdated?.Invoke(this, EventArgs.Empty); } }
        #endregion

        //--------------------------------------------
        #region Collaboration
        public bool FindHyperlinksInPDF_Default { get { return true; } }
        public bool FindHyperlinksInPDF { get { return Get(KEY_FIND_HYPERLINKS_IN_PDF, true); } set { Set(KEY_FIND_HYPERLINKS_IN_PDF, value); } }

        // Always uses the default of on
        public bool MultiRevu_Default { get { return true; } }
        /// <summary>
        /// Reads no key and has no setter. The store cannot change this value, and it always
        /// matches MultiRevu_Default.
        /// </summary>
        public bool MultiRevu { get { return MultiRevu_Default; } }

        public string ExchangeDomain_Default { get { return null; } }
        /// <summary>
        /// An unset Exchange domain reads as null.
        /// </summary>
        public string ExchangeDomain { get { return Get(KEY_EXCHANGE_DOMAIN, (string)null); } set { Set(KEY_EXCHANGE_DOMAIN, value); } }

        public bool CanDrawingsToBim_Default { get { return false; } }
        /// <summary>
        /// Both capability flags read as false unless the key has been saved as true.
        /// </summary>
        public bool CanDrawingsToBim { get { return Get(KEY_CAN_DRAWINGS_TO_BIM, false); } set { Set(KEY_CAN_DRAWINGS_TO_BIM, value); } }

        public bool CanAdvancedProjectsSearch_Default { get { return false; } }
        public bool CanAdvancedProjectsSearch { get { return Get(KEY_CAN_ADVANCED_PROJECTS_SEARCH, false); } set { Set(KEY_CAN_ADVANCED_PROJECTS_SEARCH, value); } }

        //--------------------------------------------
        public string BrowserRuntime 
        { 
            get 
            { 
                // An absent key reads as the Auto name. A removed key and a stored "Auto"
                // therefore read back identically.
                return Get(KEY_BROWSER_RUNTIME, BrowserRuntimeVersionEnum.Auto.ToString()); 
            } 
            set 
            {
                // Assigning the Auto name deletes the key instead of storing it. The comparison is
                // exact and case-sensitive string equality: "Auto" goes to Remove, while "auto" or
                // any other string goes to Set.
                if (value == BrowserRuntimeVersionEnum.Auto.ToString())
                {
                    this.Remove(KEY_BROWSER_RUNTIME);
                    return;
                }
                Set(KEY_BROWSER_RUNTIME, value); 
            } 
        }

        #endregion

        //--------------------------------------------
        #region Application

        //--------------------------------------------
        public UnitsEnu ApplicationUnits_Default { get { return DEFAULT_UNITS; } }
        public UnitsEnu ApplicationUnits
        {
            get
            {
                // Returns whatever the s_eUnits field holds. The getter never reads KEY_UNITS from
                // the store.
                return s_eUnits;
            }

            set
            {
                // Only a real change updates the field, writes the store and notifies. Assigning
                // the current value does nothing.
                if (s_eUnits != value)
                {
                    s_eUnits = value;
                    // Saved as the enum name via ToString, unlike the integer casts used by other
                    // enum settings here. The saved text therefore depends on UnitsEnu member
                    // names.
                    Set(KEY_UNITS, s_eUnits.ToString());
                    // OnUnitsChanged receives the new value only after both the field and the
                    // store have been updated.
                    if (OnUnitsChanged != null)
                        OnUnitsChanged(value);
                }
            }
        }

        //--------------------------------------------
        /// <summary>
        /// Sets whether to show the grid.
        /// </summary>
        public event EventHandler ShowGridUpdated;
        public bool ShowGrid_Default { get { return false; } }
        public bool ShowGrid
        {
            get
            {
                return s_bShowGrid;
            }

            set
            {
                // No change check: every assignment updates the field and the store, then raises
                // ShowGridUpdated, even when the value is the same.
                s_bShowGrid = value;
                Set(KEY_SHOWGRID, value);
                
                if (ShowGridUpdated != null)
                {
                    ShowGridUpdated(this, new EventArgs());
                }
            }
        }

        //--------------------------------------------
        /// <summary>
        /// Sets whether to use the grid while drawing/manipulating annots.
        /// </summary>
        public event EventHandler SnapToGridUpdated;
        public bool SnapToGrid_Default { get { return false; } }
        public bool SnapToGrid
        {
            get
            {
                return s_bSnapToGrid;
            }

            set
            {
                // Same unconditional pattern as ShowGrid. The field and store are always written,
                // and SnapToGridUpdated fires on every assignment.
                s_bSnapToGrid = value;
                Set(KEY_SNAPTOGRID, value);

                if (SnapToGridUpdated != null)
                {
                    SnapToGridUpdated(this, new EventArgs());
                }                
            }
        }

        //--------------------------------------------
        /// <summary>
        /// Sets the spacing of the grid.
        /// </summary>
        public float GridSpacing_Default { get { return 0.25f; } }
        public float GridSpacing
        {
            get
            {
                return s_fGridSpacing;
            }

            set
            {
                // No change check and no event. Any float is cached and stored as given, while
                // GridSpacing_Default reports 0.25.
                s_fGridSpacing = value;
                
                Set(KEY_GRIDSPACING, value);
            }
        }

        public bool SnapToContent_Default { get { return false; } }
        public bool SnapToContent 
        { 
            get { return s_bSnapToContent; } 
            set 
            {
                // Change-guarded: the store is written and OnSnapToContentChanged is invoked with
                // the new bool only when the value actually differs.
                if (s_bSnapToContent != value)
                {
                    s_bSnapToContent = value;
                    Set(KEY_SNAP_TO_CONTENT, value);
                    if (OnSnapToContentChanged != null)
                    {
                        OnSnapToContentChanged.Invoke(value);
                    }
                }
            } 
        }

        public bool SnapToContentAlignment_Default { get { return true; } }
        public bool SnapToContentAlignment
        {
            get { return s_bSnapToContentAlignment; }
            set 
            {
                // Change-guarded like SnapToContent, but no event is raised, so listeners learn of
                // the new value only by reading the property.
                if (s_bSnapToContentAlignment != value)
                {
                    s_bSnapToContentAlignment = value;
                    Set(KEY_SNAP_TO_CONTENT_ALIGNMENT, value);
                }
            }
        }

        /// <summary>
        /// Occurs when <see cref="APreferences.SnapToMarkup"/> is updated.
        /// </summary>
        public event EventHandler SnapToMarkupUpdated;
        public bool SnapToMarkup_Default { get { return false; } }
        public bool SnapToMarkup
        {
            get
            {
                return s_bSnapToMarkup;
            }
            set
            {
                // Change-guarded: SnapToMarkupUpdated fires with a fresh EventArgs only after a
                // real change has been cached and stored.
                if (s_bSnapToMarkup != value)
                {
                    s_bSnapToMarkup = value;
                    Set(KEY_SNAP_TO_MARKUP, value);
                    if(SnapToMarkupUpdated != null)
                    {
                        SnapToMarkupUpdated(this, new EventArgs());
                    }
                }
            }
        }

        public bool SnapToForm_Default { get { return true; } }
        /// <summary>
        /// Gets or sets the choice of whether the user likes to snap to form.
        /// </summary>
        public bool SnapToForm
        {
            get { return s_bSnapToForm; }
            set
            {
                // Change-guarded write with no event. Assigning the current value leaves the store
                // untouched.
                if (s_bSnapToForm != value)
                {
                    s_bSnapToForm = value;
                    Set(KEY_SNAP_TO_FORM, value);
                }

            }
        }

        public bool SnapToLines_Default { get { return true; } }
        public bool SnapToLines
        {
            get { return s_bSnapToLines; }
            set
            {
                // This flag, and the snap-target flags after it down to
                // SnapIgnoreTinyLineSegments, write the field and store on every assignment with
                // no change check and no event.
                s_bSnapToLines = value;
                Set(KEY_SNAP_TO_LINES, value);
            }
        }

        public bool SnapToMidPoints_Default { get { return true; } }
        public bool SnapToMidPoints
        {
            get { return s_bSnapToMidPoints; }
            set
            {
                s_bSnapToMidPoints = value;
                Set(KEY_SNAP_TO_MIDPOINTS, value);
            }
        }

        public bool SnapToEndPoints_Default { get { return true; } }
        public bool SnapToEndPoints
        {
            get { return s_bSnapToEndPoints; }
            set
            {
                s_bSnapToEndPoints = value;
                Set(KEY_SNAP_TO_ENDPOINTS, value);
            }
        }


        public bool SnapToCurves_Default { get { return true; } }
        public bool SnapToCurves
        {
            get { return s_bSnapToCurves; }
            set
            {
                s_bSnapToCurves = value;
                Set(KEY_SNAP_TO_CURVES, value);
            }
        }

        public bool SnapToPageBoundary_Default { get { return true; } }
        public bool SnapToPageBoundary
        {
            get { return s_bSnapToPageBoundary; }
            set
            {
                s_bSnapToPageBoundary = value;
                Set(KEY_SNAP_TO_PAGE_BOUNDARY, value);
            }
        }

        public bool SnapToIntersections_Default { get { return true; } }
        public bool SnapToIntersections
        {
            get { return s_bSnapToIntersections; }
            set
            {
                s_bSnapToIntersections = value;
                Set(KEY_SNAP_TO_INTERSECTIONS, value);
            }
        }

        public bool SnapIgnoreTinyLineSegments_Default { get { return true; } }
        public bool SnapIgnoreTinyLineSegments
        {
            get { return s_bSnapIgnoreTinyLineSegments; }
            set
            {
                s_bSnapIgnoreTinyLineSegments = value;
                Set(KEY_SNAP_IGNORE_TINY_LINE_SEGMENTS, value);
            }
        }

        public int SnapSensitivity_Default { get { return 10; } }
        public int SnapSensitivity
        {
            get { return s_iSnapSensitivity; }
            set
            {
                // No clamp is applied: any int, including 0 or a negative, is cached and stored.
                // SnapSensitivity_Default reports 10.
                s_iSnapSensitivity = value;
                Set(KEY_SNAP_SENSITIVITY, value);
            }
        }

        public BBColor SnapColor_Default { get { return BBColor.FromArgb(DEFAULT_SNAP_COLOR); } }
        public BBColor SnapColor
        {
            get { return s_oSnapColor; }
            set
            {
                // Saved as the packed int from ToArgb. SnapColor_Default rebuilds its color from
                // DEFAULT_SNAP_COLOR with FromArgb, so saved and default values use the same
                // packing.
                s_oSnapColor = value;
                Set(KEY_SNAP_COLOR, value.ToArgb());
            }
        }

        //--------------------------------------------

        #endregion

        //--------------------------------------------
        #region Image

        public ImageColorspace ImportImageColorspace_Default { get { return ImageColorspace.DetermineAutomatically; } }
        /// <summary>
        /// Enum settings in this region are saved by integer value and cast back on read. Changing
        /// a member's numeric value in ImageColorspace, ResolutionEnu or CompressionEnu would
        /// reinterpret saved settings.
        /// </summary>
        public ImageColorspace ImportImageColorspace { get { return (ImageColorspace)Get(KEY_IMPORT_IMAGE_COLORSPACE, (int)ImageColorspace.DetermineAutomatically); } set { Set(KEY_IMPORT_IMAGE_COLORSPACE, (int)value); } }

        public ResolutionEnu ImportImageDPI_Default { get { return ResolutionEnu.AutoDetect; } }
        public ResolutionEnu ImportImageDPI { get { return (ResolutionEnu)Get(KEY_IMPORT_IMAGE_DPI, (int)ResolutionEnu.AutoDetect); } set { Set(KEY_IMPORT_IMAGE_DPI, (int)value); } }

        public bool ImportScanImageAsJPEG_Default { get { return true; } }
        public bool ImportScanImageAsJPEG { get { return Get(KEY_IMPORT_SCAN_IMAGE_AS_JPEG, true); } set { Set(KEY_IMPORT_SCAN_IMAGE_AS_JPEG, value); } }

        public ImageColorspace ExportImageColorspace_Default { get { return ImageColorspace.DetermineAutomatically; } }
        public ImageColorspace ExportImageColorspace { get { return (ImageColorspace)Get(KEY_EXPORT_IMAGE_COLORSPACE, (int)ImageColorspace.DetermineAutomatically); } set { Set(KEY_EXPORT_IMAGE_COLORSPACE, (int)value); } }

        public ResolutionEnu ExportImageDPI_Default { get { return ResolutionEnu.AutoDetect; } }
        public ResolutionEnu ExportImageDPI { get { return (ResolutionEnu)Get(KEY_EXPORT_IMAGE_DPI, (int)ResolutionEnu.AutoDetect); } set { Set(KEY_EXPORT_IMAGE_DPI, (int)value); } }

        public string ExportImagePageNumbering_Default { get { return DEFAULT_EXPORT_IMAGE_PAGE_NUMBERING; } }
        /// <summary>
        /// A string setting. An unset key reads as DEFAULT_EXPORT_IMAGE_PAGE_NUMBERING, the same
        /// constant the _Default property returns.
        /// </summary>
        public string ExportImagePageNumbering { get { return Get(KEY_EXPORT_IMAGE_PAGE_NUMBERING, DEFAULT_EXPORT_IMAGE_PAGE_NUMBERING); } set { Set(KEY_EXPORT_IMAGE_PAGE_NUMBERING, value); } }

        public CompressionEnu ExportImageMonochromeTiffCompression_Default { get { return CompressionEnu.CCITT_G4; } }
        /// <summary>
        /// An unset monochrome TIFF compression reads as CCITT_G4, passed through its integer
        /// value.
        /// </summary>
        public CompressionEnu ExportImageMonochromeTiffCompression { get { return (CompressionEnu)Get(KEY_EXPORT_IMAGE_MONOCHROME_TIFF_COMPRESSION, (int)CompressionEnu.CCITT_G4); } set { Set(KEY_EXPORT_IMAGE_MONOCHROME_TIFF_COMPRESSION, (int)value); } }

        public bool ExportImageOpenInViewer_Default { get { return true; } }
        public bool ExportImageOpenInViewer { get { return Get(KEY_EXPORT_IMAGE_OPEN_IN_VIEWER, true); } set { Set(KEY_EXPORT_IMAGE_OPEN_IN_VIEWER, value); } }

        public bool ExportCreateMultiPageTIFFs_Default { get { return true; } }
        public bool ExportCreateMultiPageTIFFs { get { return Get(KEY_EXPORT_CREATE_MULTI_PAGE_TIFFS, true); } set { Set(KEY_EXPORT_CREATE_MULTI_PAGE_TIFFS, value); } }

        public int ExportLastRegionOutputType_Default { get { return 2; } }
        /// <summary>
        /// A raw int that reads as 2 when unset. No range check is applied when it is set.
        /// </summary>
        public int ExportLastRegionOutputType { get { return Get(KEY_EXPORT_LAST_REGION_OUTPUT_TYPE, 2); } set { Set(KEY_EXPORT_LAST_REGION_OUTPUT_TYPE, value); } }

        #endregion

        //--------------------------------------------
        #region Export Settings

        public WorkbookSettingsEnu ExportExcelWorksheetMode_Default { get { return WorkbookSettingsEnu.SingleWorksheet; } }
        /// <summary>
        /// Worksheet mode and the separator settings below are also saved as enum integers, with
        /// SingleWorksheet and Comma as the unset values.
        /// </summary>
        public WorkbookSettingsEnu ExportExcelWorksheetMode { get { return (WorkbookSettingsEnu)Get(KEY_EXPORT_EXCEL_WORKSHEET_MODE, (int)WorkbookSettingsEnu.SingleWorksheet); } set { Set(KEY_EXPORT_EXCEL_WORKSHEET_MODE, (int)value); } }

        public bool ExportExcelIncludeNonTableContent_Default { get { return true; } }
        public bool ExportExcelIncludeNonTableContent { get { return Get(KEY_EXPORT_EXCEL_INCLUDE_NON_TABLE_CONTENT, true); } set { Set(KEY_EXPORT_EXCEL_INCLUDE_NON_TABLE_CONTENT, value); } }

        public bool ExportExcelCombineTables_Default { get { return true; } }
        public bool ExportExcelCombineTables { get { return Get(KEY_EXPORT_EXCEL_COMBINE_TABLES, true); } set { Set(KEY_EXPORT_EXCEL_COMBINE_TABLES, value); } }

        public ThousandsEnu ExportExcelThousandsSeparator_Default { get { return ThousandsEnu.Comma; } }
        public ThousandsEnu ExportExcelThousandsSeparator { get { return (ThousandsEnu)Get(KEY_EXPORT_EXCEL_THOUSANDS_SEPARATOR, (int)ThousandsEnu.Comma); } set { Set(KEY_EXPORT_EXCEL_THOUSANDS_SEPARATOR, (int)value); } }

        /// <summary>
        /// Computed on every read from CurrentUICulture, not CurrentCulture. A UI culture whose
        /// decimal separator is "," yields Comma, while "." or any other separator yields Period.
        /// </summary>
        public SymbolEnu ExportExcelDecimalSymbol_Default { get { return System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator == "," ? SymbolEnu.Comma : SymbolEnu.Period; } }
        /// <summary>
        /// The fallback is the computed default, so an unset value follows the UI culture at read
        /// time. Once saved, the value stays fixed even if the culture changes.
        /// </summary>
        public SymbolEnu ExportExcelDecimalSymbol { get { return (SymbolEnu)Get(KEY_EXPORT_EXCEL_DECIMAL_SYMBOL, (int)ExportExcelDecimalSymbol_Default); } set { Set(KEY_EXPORT_EXCEL_DECIMAL_SYMBOL, (int)value); } }

        public bool ExportAutoDetectSeparator_Default { get { return true; } }
        public bool ExportAutoDetectSeparator { get { return Get(KEY_EXPORT_EXCEL_AUTO_DETECT_SEPARATOR, true); } set { Set(KEY_EXPORT_EXCEL_AUTO_DETECT_SEPARATOR, value); } }

        public bool ExportPptDetectLists_Default { get { return true; } }
        public bool ExportPptDetectLists { get { return Get(KEY_EXPORT_PPT_DETECT_LISTS, true); } set { Set(KEY_EXPORT_PPT_DETECT_LISTS, value); } }

        public bool ExportPptIncludeMarkups_Default { get { return true; } }
        public bool ExportPptIncludeMarkups { get { return Get(KEY_EXPORT_PPT_INCLUDE_MARKUPS, true); } set { Set(KEY_EXPORT_PPT_INCLUDE_MARKUPS, value); } }

        public WordReconstructionEnu ExportWordReconstructionMode_Default { get { return WordReconstructionEnu.Flowing; } }
        /// <summary>
        /// Word reconstruction and header/footer handling are saved as enum integers, reading as
        /// Flowing and Retain when unset.
        /// </summary>
        public WordReconstructionEnu ExportWordReconstructionMode { get { return (WordReconstructionEnu)Get(KEY_EXPORT_WORD_RECONSTRUCTION_MODE, (int)WordReconstructionEnu.Flowing); } set { Set(KEY_EXPORT_WORD_RECONSTRUCTION_MODE, (int)value); } }

        public WordHeadersFooters ExportWordHeadersFooters_Default { get { return WordHeadersFooters.Retain; } }
        public WordHeadersFooters ExportWordHeadersFooters { get { return (WordHeadersFooters)Get(KEY_EXPORT_WORD_HEADERS_FOOTERS, (int)WordHeadersFooters.Retain); } set { Set(KEY_EXPORT_WORD_HEADERS_FOOTERS, (int)value); } }

        public int ExportWordImageAnchoring_Default { get { return 0; } }

        #endregion
    }
} // DradeZa

#pragma warning restore CA1416 // Validate platform compatibility
