namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Base Class for all Studio Requests.
    /// </summary>
    public class StudioRequest
    {
        /// <summary>
        /// Empty base type; carries no shared request fields.
        /// </summary>
        public StudioRequest()
        { }
    }
}
