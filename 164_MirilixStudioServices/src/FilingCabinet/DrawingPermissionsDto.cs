namespace Mirilix.Studio.Services.FilingCabinet
{
    /// <summary>
    /// Drawing Permission Dto.
    /// </summary>
    public class DrawingPermissionsDto
    {
        /// <summary>
        /// Action value.
        /// </summary>
        public string Action;

        /// <summary>
        /// Effect value.
        /// </summary>
        public bool Effect;

        /// <summary>
        /// Gets a value indicating whether the action is denied.
        /// </summary>
        public bool Denied => Effect;
    }
}
