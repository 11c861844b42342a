/*
 * Email action codes, where SessionRenewal and AccountRecovery use negative values.
 */
namespace Mirilix.Studio.Data
{
    public enum EmailAction
    {
        LostPassword = 1,
        AccountValidation = 2,
        SessionRenewal = -3,
        AccountRecovery = -4,
        ChangeNotifications = 3
    }
}
