namespace Mirilix.Studio.Services.FilingCabinet
{
    /// <summary>
    /// Feature DTO.
    /// </summary>
    public class FeatureDto
    {
        /// <summary>
        /// Name value.
        /// </summary>
        public string Name;
    }
}
