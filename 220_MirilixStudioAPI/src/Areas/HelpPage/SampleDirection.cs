namespace Mirilix.Studio.API.Areas.HelpPage
{
    /// <summary>
    /// Indicates whether the sample is used for request or response.
    /// </summary>
    public enum SampleDirection
    {
        /// <summary>
        /// Explicit values keep request and response samples distinct when the direction is stored
        /// or compared.
        /// </summary>
        Request = 0,
        Response = 1
    }
}
