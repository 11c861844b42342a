/*
 * Lists model visibility states as uint values, with NotVisible as zero.
 */
namespace Mirilix.U3D.Blocks
{
    public enum ModelVisible : uint
    {
        NotVisible = 0,
        Front = 1,
        Back = 2,
        /// <summary>
        /// The value 3 equals Front (1) and Back (2) combined bitwise.
        /// </summary>
        FrontAndBack = 3
    }
}
