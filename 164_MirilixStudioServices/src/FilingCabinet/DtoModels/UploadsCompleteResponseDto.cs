// IDrawingsUploadClient.PostUploadsComplete and 087's DrawingsUploadClient return it
// (PostAsJsonAsync<UploadsCompleteRequestDto, UploadsCompleteResponseDto>); no caller reads a member of it (087's
// DrawingUploader keeps the answer unread), so it has none.
namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    /// <summary>
    /// The service's answer to closing an upload batch.
    /// </summary>
    public class UploadsCompleteResponseDto
    {
    }
}
