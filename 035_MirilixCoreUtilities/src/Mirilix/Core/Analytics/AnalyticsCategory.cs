namespace Mirilix.Core.Analytics
{
    /// <summary>
    /// This enum describes an event category. It maps to the event category that will be attached to a Mixpanel event.
    /// </summary>
    public enum AnalyticsCategory
    {
        // MRC system starting at 0 - general tracking and diagnostics,
        // MRC 70's: network status, 80's: diagnostics, 90's: events
        Unknown = 0,
        /// <summary>
        /// These numbers are what gets sent, not the names. Renumbering an entry would merge old
        /// and new data under one category. New general entries take the next free value after 42.
        /// </summary>
        ThreeDPDF = 1,
        Alignment = 2,
        AutoFormCreation = 3,
        BatchMarkupSummary = 4,
        BatchSignSeal = 5,
        CustomColumns = 6,
        DocumentManagement = 7,
        Edit = 8,
        File = 9,
        General = 10,
        Interface = 11,
        Layer = 12,
        Legend = 13,
        Markups = 14,
        MarkupsList = 15,
        MarkupsSummary = 16,
        Measurement = 17,
        Plugin = 18,
        Profiles = 19,
        RoomExtraction = 20,
        Scale = 21,
        Status = 22,
        Studio = 23,
        ToolChest = 24,
        AreaMeasurement = 25,
        Count = 26,
        Cutout = 27,
        DiameterMeasurement = 28,
        LengthMeasurement = 29,
        PerimeterMeasurement = 30,
        PolylengthMeasurement = 31,
        SketchTools = 32,
        VolumeMeasurement = 33,
        Flag = 34,
        Preferences = 35,
        InAppOnboarding = 36,
        InAppUpdates = 37,
        CaptureUserClick = 38,
        ExcelLiveLink = 39,
        DocumentView = 40,
        UndoManager = 41,
        RadiusMeasurement = 42,
        Export3D = 43,
        UserInformation = 44,

        // MRC 50-60 sets are reserved for Studio
        StudioProjects = 51,
        StudioSessions = 52,
        Drawings = 53, // Replaces the Studio Drawings naming
        // The drawing sheets' edit dialog reports its cancel, save and save time under it (54 is RevuSignIn in the core's other category list).
        FilingCabinet = 55,


        // Network status
        NetworkStatus = 70,

        // Diagnostic enumerations
        EventLogException = 80,
        UnhandledException = 81,
        DatabaseException = 82,
        /// <summary>
        /// An unexpected condition, but still recoverable.
        /// </summary>
        UnexpectedCondition = 90,
        HandledException = 91, // Meant to represent any "Non-fatal" exception that can be caught and continue functioning
        Dialog = 95, // Any kind of UI/UX prompt/window that appears due to files being missing, including call stack if needed
        Performance = 96, // Any latency or performance frame-rate issue
        Feature = 97, // A feature that is enabled/disabled in all Mirilix applications
        FatalException = 98, // This category is used for exceptions that the user cannot recover from
       
        // General tracking enumerateions
        AppSession = 99,
        ConfigurationEditor = 100,
        AnalyticsPreference = 101,
        Integrations = 102,
        CommandLine = 103,
        Document = 104,
        Page = 105,
        OCR = 106,
        SharePoint = 107,

        // Cross-platform MRC 200 sets
        Autocad = 201,
        Revit = 202,
        Naviswork = 203,
        SolidWorks = 205,
        OfficeWord = 206,
        OfficeExcel = 207,
        OfficePowerPoint = 208,
        OfficeOutlook = 209,
        PbPDF = 210,
        Brewery = 211,
        Distillery = 212,
        Stapler = 213,

        // Revu MRC 300 sets
        UserMetaData = 300,

        // Studio MRC 400 sets
        ProjectX = 400
    }
}
