namespace Mirilix.StampEditor
{
    public class StampEditorConst
    {
        /// <summary>
        /// Ways to fit an imported image into the stamp. The values are set explicitly from 0 to 2.
        /// </summary>
        public enum ImageImportEnum
        {
            PlaceImage      = 0,    // Place image at original resolution
            ScaleImage      = 1,    // Scale image
            ResizeStamp     = 2,    // Resize stamp to fit image
        }
    }
}
