namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The values stored in User.EmailValidated: 0 until the user follows the validation link, 1 after.
    /// </summary>
    public enum UserEmailValidatedStatus
    {
        false_ = 0,
        true_ = 1
    }
}
