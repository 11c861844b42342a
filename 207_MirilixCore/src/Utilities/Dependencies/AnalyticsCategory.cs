namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// Shares 80 to 99 and 101 with AnalyticsCategoryBase; those numbers must stay the same in
    /// both.
    /// </summary>
    public enum AnalyticsCategory
    {
        Unknown = 0,

        /***     INSERT CATEGORIES BELOW      ***/
        ThreeDPDF 			= 1,
        Alignment 			= 2,
        AutoFormCreation 	= 3,
        BatchMarkupSummary 	= 4,
        BatchSignSeal 		= 5,
        CustomColumns 		= 6,
        DocumentManagement 	= 7,
        Edit 				= 8,
        File 				= 9,
        General 			= 10,
        Interface 			= 11,
        Layer 				= 12,
        Legend 				= 13,
        Markups 			= 14,
        MarkupsList 		= 15,
        MarkupsSummary 		= 16,
        Measurement 		= 17,
        Plugin 				= 18,
        Profiles 			= 19,
        RoomExtraction 		= 20,
        Scale 				= 21,
        Status 				= 22,
        Studio 				= 23,
        ToolChest 			= 24,
        AreaMeasurement		= 25,
        Count				= 26,
        Cutout				= 27,
        DiameterMeasurement	= 28,
        LengthMeasurement	= 29,
        PerimeterMeasurement= 30,
        PolylengthMeasurement=31,
        SketchTools			= 32,
        VolumeMeasurement	= 33,
        Flag				= 34,
        Preferences			= 35,
        InAppOnboarding     = 36,
        InAppUpdates        = 37,
        CaptureUserClick    = 38,
        ExcelLiveLink       = 39,
        DocumentView        = 40,
        UndoManager         = 41,
        RadiusMeasurement   = 42,
        PageSets            = 43,
        OffsetDirection     = 44,
        /// <summary>
        /// 45 and 48 to 50 are not used.
        /// </summary>
        OffsetCopies        = 46,
        OffsetPreview       = 47,
        StudioProjects      = 51,
        StudioSessions      = 52,
        Drawings            = 53,
        RevuSignIn          = 54,
        // The link markups' add and edit dialog ("Associated Sheet" in the viewer) tracks its adds and edits under it.
        DocumentAssociatedSheetLinksDialog = 55,
        /// <summary>
        /// 56 to 69 are not used.
        /// </summary>
        NetworkStatus       = 70,

        /***     VALUES IN THIS BLOCK ARE HARDCODED TO TABLE NAMES USED IN DATA WAREHOUSE      ***/
        EventLogException = 80,
        UnhandledException = 81,
        DatabaseException = 82,
        UnexpectedCondition = 90,
        HandledException = 91,
        /// <summary>
        /// 95 to 97 fall inside the fixed warehouse block, so their numbers must not change.
        /// </summary>
        Dialog              = 95,
        Performance         = 96,
        Feature             = 97,
        FatalException = 98,
        AppSession = 99,
        /***     INSERT CATEGORIES BELOW      ***/

        ConfigurationEditor = 100,
        AnalyticsPreference = 101,

        Integrations        = 102,
        CommandLine         = 103,
        Document            = 104,
        Page                = 105,
        OCR                 = 106,
        SharePoint          = 107,
        ToolbarMarkupPropertiesUsage = 108,
        LayerAlignment              = 109,
        CompareDocuments            = 110,

        /// <summary>
        /// Integration categories start at 201.
        /// </summary>
        Autocad             = 201,
        Revit               = 202,
        Naviswork           = 203,
        Sketchup            = 204,
        SolidWorks          = 205,
        OfficeWord          = 206,
        OfficeExcel         = 207,
        OfficePowerPoint    = 208,
        OfficeOutlook       = 209,
        PbPDF               = 210,
        Brewery             = 211,
        Distillery          = 212,
        Stapler             = 213,
        UserMetaData        = 300,

        ProjectX = 400,

        // 151's Batch/BatchCommandManagerRedux.cs tracks a batch PDF event under the first three, 051's
        // Excel settings tab its save under SettingsDialog.
        PDF_from_CAD,
        PDF_from_SU,
        PDF_from_APPext,
        SettingsDialog,

        // The SolidWorks add-in (079's PushbuttonPlusBase) tracks its batch PDF command under it.
        Converting,

        // The Revit print plug-in (201) tracks its conversions under the first, its saved view
        // selections under the second.
        Conversion,
        RevitResources,

        // The main program's start tracks the plug-in manager's and the Excel quantity link's logged events
        // under the first two, the theme and colours it starts with under the third.
        PluginManager,
        ExcelQuantityLinking,
        RevuStartup,

        // The sign-in web window tracks how long the sign-in took, and how it ended, under it.
        SignInTiming,

        // The markup properties toolbar tracks unit and value edits of the selected measurements under it.
        AnnotationAction,

        // Preset scale list edits are tracked under it.
        PresetScales,

        // Page scale and precision writes are tracked under it.
        Settings,

        // The collaboration SDK tracks project file check-ins under the first, session follow requests under the second.
        StudioCheckIn,
        REALTIME_COLLAB,

        // The sign-in web view reports a page that failed to load (reason and exit code) under it.
        WebViewState,

        // The preferences' document panel tracks a change of the save mode to keeping revisions under it.
        PreferencesChanged,

        // The main program tracks under these: markup export/import (Export), help pages (Help), 3D file opens (Desktop),
        // batch compare (BatchCompare), documents opened in a tab (ViewTab), image captures (ReplayImage), menu clicks
        // (MenuItem), profile loads and exports (Ui) and workflow steps (Workflows).
        Export,
        Help,
        Desktop,
        BatchCompare,
        ViewTab,
        ReplayImage,
        MenuItem,
        Ui,
        Workflows,

        // The feature search box tracks its searches and picks under the first; the dock tab menu tracks hiding a tab under the second.
        FindToolsAndCommands,
        Action,

        // The main program's windows track under these: the markup tool strip and its menu (AnnotationToolStrip,
        // AnnotationToolMenu, AnnotationManager), the tool chest (General_Interaction_Metrics, Revu, Tools, ToolChestChat,
        // ToolChestStamping, ToolSetBeta, Legends, Markup, Redline_Addin_ToolChest), the pop-over (PopOver), the update notes
        // (InAppUpdate), workflows and the file manager's projects (Workflow, MyProjects), the themes and full screen
        // crosshairs (Wpf, RevuUI), dynamic XFA forms (XFA), the form editor (FormEditor), the search tab (Search, SearchTool,
        // VisualSearch) and the quantity takeoff setting (QuantityTakeoffSetting).
        AnnotationToolStrip,
        AnnotationToolMenu,
        AnnotationManager,
        General_Interaction_Metrics,
        Revu,
        Tools,
        ToolChestChat,
        ToolChestStamping,
        ToolSetBeta,
        Legends,
        Markup,
        Redline_Addin_ToolChest,
        PopOver,
        InAppUpdate,
        Workflow,
        MyProjects,
        Wpf,
        RevuUI,
        XFA,
        FormEditor,
        Search,
        SearchTool,
        VisualSearch,
        QuantityTakeoffSetting,

        // Overlays and layers (OverlayPages, Overlay, AddLayerRemakeLayersPages, DocDisplay), batch jobs (BatchTool,
        // Application), blank page inserts (INSERT_BLANK_PAGE), the clipboard (Copy, Delete), state tags (TeamStateTag),
        // dynamic fill (DynamicFill) and the subscription token cache (SubscriptionServices) are tracked under these.
        OverlayPages,
        Overlay,
        AddLayerRemakeLayersPages,
        DocDisplay,
        BatchTool,
        Application,
        INSERT_BLANK_PAGE,
        Copy,
        Delete,
        TeamStateTag,
        DynamicFill,
        SubscriptionServices,

        // The measurement and markup interactions track under these; MeasureArea names its events after the k* ones
        // ("AutofillWithkMarkupAreaCircled"), kNone meaning no event.
        Measure,
        Measurements,
        MeasureTool,
        MeasuringTools,
        SetScale,
        PageScale,
        MarkupMeasurePolyline,
        MarkupMeasurePerimeter,
        MarkupMeasureArcLength,
        PreferencesGeneral,
        MeasurementSubjectLabelPreference,
        DrawMarkup,
        Canvas,
        Editing,
        Annotation,
        TimeBasedContent,
        UserActions,
        kNone,
        kMarkupAreaCircled,
        kMarkupVolume,
        kEditSetScale,
        kEditSetScaleToMarkup,
        kEditCutout,

        // The collaboration sessions track meeting sessions made or changed (MeetingSessionCreateUpdate), joins (Join)
        // and the attendees' subscription reminders (Subscription) under these.
        MeetingSessionCreateUpdate,
        Join,
        Subscription,

        // The markup legend wizard tracks legends defined and markup types added to a legend under it.
        FeatureFacts,

        // The end of a calibration (the measure tools' two-point calibrate) is tracked under it.
        ESCAnnotationProperties,

        // The preferences' options panel tracks the full screen crosshairs being turned on under it.
        Input,

        // The main program's commands track under these: markup merges (Misc), the calibrate command (Calibrate) and
        // the welcome page opened from the help menu (Welcome).
        Misc,
        Calibrate,
        Welcome,

        // Joining by id tracks a session joined, a project joined and an id that matched neither under these.
        JoinSession,
        JoinProject,
        JoinFailed,

        // The Studio project's document and folder properties dialog tracks its opening under this.
        STUDIO_PROJECT_PROPERTIES_DIALOG,

        // The SharePoint document store tracks its connections, server version, check-out, check-in and version history under this.
        DMSSharePoint,

        // The WPF tool chest reports its tool set figures under this (the WinForms tool chest under ToolChest).
        ToolChest2,

        // A Studio project's dashboard tracks its drawing log exports under the first, the drawing sheets it opens
        // (cached or downloaded, and how many versions back) under the second.
        Projects,
        Sheets,

        // The promotion's announcement dialog tracks the answer given to it under this.
        Announcement,

        // The stitching tab tracks its clicks (matchlines, regions, import, export, clear) and its stitch runs under this.
        StitchingClick,

        // The popup list of the markups under a click tracks a markup picked from it, or stepped to with the keyboard, under this.
        Select
    }
}
