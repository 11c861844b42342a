/*
 * Overlays a double with two 32-bit unsigned integers in the same eight bytes: i covers bytes 0 to
 * 3 and i2 covers bytes 4 to 7.
 */
#region Includes
using System;
using System.Runtime.InteropServices;
#endregion


namespace Mirilix.Core.NORTEVEX.PRC.Types.Double
{
     [StructLayout(LayoutKind.Explicit, Size = 8, CharSet = CharSet.Ansi)]
    public struct PRCDouble
    {
         public PRCDouble(uint u1, uint u2)
         {
             // Value is set first only for definite assignment; the integer writes then overwrite
             // all eight bytes.
             Value = 0.0f;
             i2 = u1;
             i = u2;
         }

         public PRCDouble(double pValue)
         {
             i = 0;
             i2 = 0;
             Value = pValue;
         }
        [FieldOffset(0)]
        public double Value;

        [FieldOffset(0)]
        public uint i;

        [FieldOffset(4)]
        public uint i2;
    }
}
