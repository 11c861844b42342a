/*
 * Holds one parsed graphics operation as a kind plus a loosely typed argument array. Callers can
 * grow the array, overwrite it in place, or mark the command dropped.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    public class GCommand
    {
        public GCommandEnum CommandEnum;
        public object[] CommandData;

        public GCommand(GCommandEnum pCommandEnum, params object[] pCommandData)
        {
            CommandEnum = pCommandEnum;
            CommandData = pCommandData;
        }

        /// <summary>
        /// A call that passes only the kind binds to this overload rather than the params one, so
        /// CommandData starts as null, not as an empty array.
        /// </summary>
        public GCommand(GCommandEnum pCommandEnum)
        {
            CommandEnum = pCommandEnum;
            CommandData = null;
        }

        /// <summary>
        /// Grows the array by one and appends at the end, so data {a, b} becomes {a, b, x}.
        /// CommandData must be non-null here, so commands built with the kind-only constructor or
        /// after Drop cannot take parameters this way.
        /// </summary>
        internal void AddParam(object pCommandData)
        {
            int nSize = CommandData.Length + 1;
            object[] aData = new object[nSize];
            CommandData.CopyTo(aData, 0);
            aData[nSize - 1] = pCommandData;
            CommandData = aData;
        }

        internal void Reset(GCommandEnum pCommandEnum, params object[] pCommandData)
        {
            CommandEnum = pCommandEnum;
            CommandData = pCommandData;
        }

        /// <summary>
        /// Replaces only the first argument in place and keeps the array and its other entries; the
        /// array needs at least one element.
        /// </summary>
        internal void ResetSimple(GCommandEnum pCommandEnum, object pCommandData)
        {
            CommandEnum = pCommandEnum;
            CommandData[0] = pCommandData;
        }

        internal void Drop()
        {
            CommandData = null;
            CommandEnum = GCommandEnum.DroppedCommand;
        }

        internal bool IsClipCmd
        {
            get
            {
                return CommandEnum == GCommandEnum.ClipNonZeroWinding || CommandEnum == GCommandEnum.ClipOddEven;
            }
        }

        public override string ToString()
        {
            return CommandEnum.ToString();
        }
    }
}
