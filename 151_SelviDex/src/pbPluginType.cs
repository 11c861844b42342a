namespace SelviDex
{
    /// <summary>
    /// The type of native plug-in
    /// </summary>
    public enum pbPluginType
    {
        /// <summary>
        /// AutoCAD native application
        /// </summary>
        AutoCAD,

        /// <summary>
        /// REVIT native application
        /// </summary>
        Revit,

        /// <summary>
        /// NavisWorks native application
        /// </summary>
        NavisWorks,

        /// <summary>
        /// SolidWorks native application
        /// </summary>
        SolidWorks,

        /// <summary>
        /// Word native application
        /// </summary>
        Word,

        /// <summary>
        /// Excel native application
        /// </summary>
        Excel,

        /// <summary>
        /// PowerPoint native application
        /// </summary>
        PowerPoint,

        /// <summary>
        /// Outlook native application
        /// </summary>
        Outlook,

        /// <summary>
        /// Inventor native application
        /// </summary>
        Inventor
    }
}
