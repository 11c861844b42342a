/*
 * Resource paths for file-action icons, both resolved per theme through the <theme> token.
 */
namespace Mirilix.Core.Image
{
    public class FileImages
    {
        public const string Combine = "Resources/File/combine<theme>.svg";
        public const string SaveAs = "Resources/File/save_as<theme>.svg";
    }
}
