namespace DradeZa.PDFGraphics3D.Scene
{
    /// <summary>
    /// Whether an object follows the camera and whether it keeps a fixed size.
    /// </summary>
    public enum SpecialMode
    {
        None = 0,
        FixedToCamera = 1,
        FixedToCameraFixedSize = 2,
        FixedSize = 3,
        SelectionOptimizedMesh = 4 // appended (wave 3): named by Part3DMarkup, which only compares it
    }
}
