/*
 * Upload limit status with change notification. Inactive and Reached are added after Under,
 * Approaching and Over, which keep the DTO enum's numbers.
 */
using System.ComponentModel;

namespace Mirilix.Studio.Services.Permissions
{
    public enum UploadLimitStatusEnum
    {
        Under = 0,
        Approaching = 1,
        Over = 2,
        Inactive = 3,
        Reached = 4
    }

    public interface IDrawingLimits : INotifyPropertyChanged
    {
        UploadLimitStatusEnum UploadStatus { get; set; }
    }
}
