namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A file picked in the file browser that IStudioDialogService.PresentSystemFileBrowser shows.
    /// </summary>
    public class FileModel
    {
        public FileModel(string pFilePath)
        {
            FilePath = pFilePath;
        }

        public string FilePath { get; }
    }
}
