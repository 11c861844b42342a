/*
 * Names the image kind for an alert, with None for none.
 */
namespace DradeZa.JavaScript
{
    public enum AlertImageTypeEnum
    {
        Error,
        Warning,
        Message,
        None
    }
}
