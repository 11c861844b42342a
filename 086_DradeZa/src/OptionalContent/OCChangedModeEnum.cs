namespace DradeZa.OptionalContent
{
    /// <summary>
    /// During the IOCDocProvider's OCGroupChanged callback, 
    /// this enum states the action that is being taken on the Optional Content Group
    /// allowing the callee to react accordingly.
    /// </summary>
    public enum OCChangedModeEnum
    {
        /// <summary>
        /// A full refreash of the OC Menu is requested
        /// </summary>
        FullRefresh,
        /// <summary>
        /// A non-visual change occurred in the OC Menu
        /// </summary>
        NoVisualChange,
        /// <summary>
        /// The OC Group is being renamed
        /// </summary>
        /// <remarks>
        /// <see cref="PDF.OptionalContent.OCGroup"/>.oldName will contain the old-name
        /// </remarks>
        Rename,
        /// <summary>
        /// The OC Group is being deleted
        /// </summary>
        Delete,
        /// <summary>
        /// The OC Group is being moved within the OC Menu
        /// </summary>
        Move,
        /// <summary>
        /// An annotation's optional content was set to a group that is on (OCGroup) or to none or
        /// a group that is off (OCCollection)
        /// </summary>
        OCGroup,
        OCCollection,
        /// <summary>
        /// Groups were loaded or unloaded; what shows does not change
        /// </summary>
        OCLoadStateChanged
    }
}
