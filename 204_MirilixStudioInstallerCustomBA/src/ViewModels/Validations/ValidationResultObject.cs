namespace Mirilix.Studio.Installer.CustomBA.ViewModels.Validations
{
    /// <summary>
    /// Outcome of one field check: Valid, and the message to show when it is not (null when valid,
    /// which IDataErrorInfo reads as "no error").
    /// </summary>
    public class ValidationResultObject
    {
        public static readonly ValidationResultObject ValidResult = new ValidationResultObject(true, null);

        public ValidationResultObject(bool valid, string message)
        {
            this.Valid = valid;
            this.Message = message;
        }

        public bool Valid { get; }

        public string Message { get; }
    }
}
