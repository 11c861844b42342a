namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    /// <summary>
    /// Updating the server copy checks the file in and back out, so its marshal serves both the
    /// check-out and the check-in steps.
    /// </summary>
    public interface IUpdateServerCopyFileMarshallingService : ICheckoutFileMarshallingService, ICheckinFileMarshallingService
    {
    }
}
