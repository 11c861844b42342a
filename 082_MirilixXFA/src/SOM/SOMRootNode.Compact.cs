namespace Mirilix.XFA.SOM {
    /// <summary>
    /// represents the root nodes in the dom
    /// </summary>
    public enum SOMRootNode {
        /// <summary>
        /// Root DOMs a SOM expression may start from; None means no root is named.
        /// </summary>
        Data,
        Template, 
        ConnectionSet, 
        Form, 
        Layout, 
        Host, 
        Record, 
        DataWindow, 
        Event,
        Configuration,
        XFA,
        SourceSet,
        LocaleSet,
        None
  }
}
