/*
 * Holds a font's control value table. The constructor decodes the raw table as big-endian signed
 * 16-bit values in font units, and Load converts each value to a scaled 26.6 value using the
 * font's current scale. The getters and setters work on that scaled list, so Load must run before
 * GetVal or either setter. Run executes the font's prep program through the given interpreter once
 * per instance.
 */
using DradeZa.Fonts.TrueType.Table.Instructions;
using System.Collections.Generic;

namespace DradeZa.Fonts.TrueType.Table
{
    internal class TTCvt : ATTTable
    {
        private TTFont m_oFont;
        private List<int> m_oFUnitValues;
        private List<int> m_oScaledValues;
        private bool m_bPrepRun;

        public TTCvt(TTFont pFont, TTReadStream pReadStream, TTFont.TDE pTde)
          : base(pReadStream, pTde)
        {
            this.m_oFont = pFont;
            this.m_oFUnitValues = new List<int>();
            byte[] buffer = pTde.GetBuffer(pReadStream);
            int index = 0;
            for (int capacity = buffer.Length / 2; index < capacity; ++index)
            {
                byte num1 = buffer[index * 2];
                byte num2 = buffer[index * 2 + 1];
                // Two bytes form one signed value, high byte first: 0xFF 0x38 gives -200. A
                // trailing odd byte is dropped by the halving.
                this.m_oFUnitValues.Add((int)(short)(((int)num1 << 8) + (int)num2));
            }
        }

        public void Load()
        {
            float num1 = this.m_oFont.GetScale();
            int count = this.m_oFUnitValues.Count;
            this.m_oScaledValues = new List<int>(count);
            for (int index = 0; index < count; ++index)
            {
                int num2 = this.m_oFUnitValues[index];
                this.m_oScaledValues.Add(FixedPoint.FloatToF26Dot6((float)num2 * num1));
            }
        }

        public void Run(Interpreter pInterpreter)
        {
            if (this.m_bPrepRun)
                return;
            byte[] prep = this.m_oFont.Prep;
            if (prep != null)
                pInterpreter.Run(prep, this.m_oFont.PrepLength, Interpreter.ProgramEnum.Prep);
            this.m_bPrepRun = true;
        }

        public int GetVal(int pLocation)
        {
            return this.m_oScaledValues[pLocation];
        }

        public void SetFUnit(int pLocation, short pFunit)
        {
            this.m_oScaledValues[pLocation] = FixedPoint.FloatToF26Dot6((float)pFunit * this.m_oFont.GetScale());
        }

        public void SetF26Dot6(int pLocation, int pPixels)
        {
            this.m_oScaledValues[pLocation] = pPixels;
        }
    }
}
