/*
 * Upload limit status for transfer; Under is zero, the default.
 */
namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public enum UploadLimitStatusDtoEnum
    {
        Under = 0,
        Approaching = 1,
        Over = 2
    }
}
