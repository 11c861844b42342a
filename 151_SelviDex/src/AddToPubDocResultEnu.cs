namespace SelviDex
{
    /// <summary>
    /// Results from <see cref="ANativeDoc.AddToPubDoc(APlugin, PushbuttonPub, AddToPubDocSettings)"/>
    /// </summary>
    public enum AddToPubDocResultEnu
    {
        /// <summary>
        /// Warning that a plug-in is not installed
        /// </summary>
        pbWarnMissingDependency = 2,

        /// <summary>
        /// Cannot use ALL for AutoCAD Plot type
        /// </summary>
        pbWarnAcadPlotTypeNotSupportAnnotations = 1,

        /// <summary>
        /// Completed successfully
        /// </summary>
        pbAddToPubDocSuccessful = 0,
        
        /// <summary>
        /// User cancelled
        /// </summary>
        pbUserCancelled = -1,
        
        /// <summary>
        /// Runtime error
        /// </summary>
        pbRuntimeError = -2,
        
        /// <summary>
        /// Failed to create bookmarks, links or comments
        /// </summary>
        pbCreateMirilixComponentsFailed = -3,
        
        /// <summary>
        /// Failed to create a native CAD application
        /// </summary>
        pbNativeAppActiveXFailure = -4,
        
        /// <summary>
        /// Native CAD application cannot find the PageSetup
        /// </summary>
        pbNativePlotSettingsNotExist = -5,
        
        /// <summary>
        /// Failed to adjust coordinates for annotation
        /// </summary>
        pbLocateAnnotationCoordSysFailed = -6,
        
        /// <summary>
        /// Failed to set Plotter search directory
        /// </summary>
        pbAcadSetPlotterSearchFolderFailed = -7,
        
        /// <summary>
        /// Failed to set AutoCAD Plotter
        /// </summary>
        pbAcadSetPlotterFailed = -8,

        /// <summary>
        /// Failed to set AutoCAD Media
        /// </summary>
        pbAcadSetMediaFailed = -9,

        /// <summary>
        /// Failed to set AutoCAD View
        /// </summary>
        pbAcadSetViewFailed = -10,

        /// <summary>
        /// PS Printer driver not available
        /// </summary>
        pbAcadPsPrinterDriverNotAvail = -11,

        /// <summary>
        /// Failed to add .pd file into PubDoc
        /// </summary>
        pbAddPstoPubDocFailed = -12,

        /// <summary>
        /// Specified layout name does not exist
        /// </summary>
        pbLayoutNotExist = -13,
    }
}
