/*
 * A single call takes a save-as path and returns nothing; no source file is passed in.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface ISaveAsFileMarshallingService
    {
        void ExtractWorkingCopyTo(string pSaveAsPath);
    }
}
