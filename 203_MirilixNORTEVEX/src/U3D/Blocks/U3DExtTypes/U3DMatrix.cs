/*
 * Serializes a 4×4 matrix to and from a U3D stream as sixteen 32-bit floats. Write and Read both
 * use the same row-by-row order, M11, M12, up to M44, so each one undoes the other.
 */
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public static class U3DMatrix
    {
        /// <summary>
        /// Each element is cast to float before writing, so if the matrix stores wider values, the
        /// extra precision is lost on a round trip.
        /// </summary>
        public static void Write(BBMatrix44 m, IU3DWriter writer)
        {
            writer.WriteF32((float)m.M11);
            writer.WriteF32((float)m.M12);
            writer.WriteF32((float)m.M13);
            writer.WriteF32((float)m.M14);
            writer.WriteF32((float)m.M21);
            writer.WriteF32((float)m.M22);
            writer.WriteF32((float)m.M23);
            writer.WriteF32((float)m.M24);
            writer.WriteF32((float)m.M31);
            writer.WriteF32((float)m.M32);
            writer.WriteF32((float)m.M33);
            writer.WriteF32((float)m.M34);
            writer.WriteF32((float)m.M41);
            writer.WriteF32((float)m.M42);
            writer.WriteF32((float)m.M43);
            writer.WriteF32((float)m.M44);
        }

        public static BBMatrix44 Read(U3DBlock pU3DBlock)
        {
            // Object initializer assignments run in the order they are written, so the sixteen
            // reads fill M11 through M44 row by row, matching Write. Reordering them would
            // scramble the matrix.
            return new BBMatrix44()
                       {
                           M11 = pU3DBlock.ReadF32(),M12 = pU3DBlock.ReadF32(),M13 = pU3DBlock.ReadF32(),M14 = pU3DBlock.ReadF32(),
                           M21 = pU3DBlock.ReadF32(),M22 = pU3DBlock.ReadF32(),M23 = pU3DBlock.ReadF32(),M24 = pU3DBlock.ReadF32(),
                           M31 = pU3DBlock.ReadF32(),M32 = pU3DBlock.ReadF32(),M33 = pU3DBlock.ReadF32(),M34 = pU3DBlock.ReadF32(),
                           M41 = pU3DBlock.ReadF32(),M42 = pU3DBlock.ReadF32(),M43 = pU3DBlock.ReadF32(),M44 = pU3DBlock.ReadF32()
                       };
        }
    }
}
