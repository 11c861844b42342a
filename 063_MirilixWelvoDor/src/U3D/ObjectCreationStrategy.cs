namespace Mirilix.WelvoDor.U3D
{
    /// <summary>
    /// How Revit elements are turned into 3D objects
    /// </summary>
    public enum ObjectCreationStrategy
    {
        /// <summary>
        /// One object per element
        /// </summary>
        CompleteObject,

        /// <summary>
        /// One object per material of an element
        /// </summary>
        SplitObjectOnMaterial
    }
}
