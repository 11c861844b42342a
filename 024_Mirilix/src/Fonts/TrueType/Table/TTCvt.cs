/*
 * Reads a table buffer as a list of signed 16-bit big-endian values, and Load then scales each one
 * by the font's PixelFactor into a working list through FixedPoint.FloatToF26Dot6. Run executes
 * the font's Prep program through an Interpreter only once per instance. GetVal and the two
 * setters use the working list, so Load must be called before them.
 */
using System.Collections.Generic;
using Mirilix.Fonts.TrueType.Table.Instructions;

namespace Mirilix.Fonts.TrueType.Table
{
    public class TTCvt:ATTTable
    {

        private TTFont m_oFont;
        private List<int> m_oBaseValues; //read values;
        private List<int> m_oWorkingValues; //after pixel factor and prep run, and hinting
        /// <summary>
        /// Set by the first Run and never cleared in this class, so calling Load again does not
        /// make Prep run again.
        /// </summary>
        private bool m_bRun;

        internal TTCvt(TTFont pFont, TTReadStream pReadStream, TTFont.TDE pTde):base(pReadStream,pTde)
        {
            m_oFont = pFont;
            m_oBaseValues = new List<int>();
            var bytes = pTde.GetBuffer(pReadStream);
            // An odd trailing byte is ignored, so a 5-byte buffer gives 2 values.
            int numVals = bytes.Length/2;
            for (int i = 0; i < numVals; i++)
            {
                
                var b1 = bytes[i*2];
                var b2 = bytes[(i*2) + 1];
                
                // The short cast sign-extends, so bytes 0xFF and 0x38 give 65336, which becomes
                // -200.
                m_oBaseValues.Add((short)((b1 << 8) + b2));
                
            }
        }

        //up to a TTF to run the cvt - not this.
        internal void Load()
        {
            float factor = m_oFont.PixelFactor;
            
            int numVals = m_oBaseValues.Count;
            // A new list replaces the old one, so values changed earlier through SetFUnit or
            // SetF26Dot6 are lost.
            m_oWorkingValues = new List<int>(numVals);
            for (int i = 0; i < numVals; i++)
            {
                var baseValue = m_oBaseValues[i];
                m_oWorkingValues.Add(FixedPoint.FloatToF26Dot6(baseValue*factor));
            }
            
        }

        internal void Run(Interpreter pInterpreter)
        {
            if (m_bRun)
            {
                return;
            }
            var prepProgram = m_oFont.Prep;
            if (prepProgram != null)
            {
                // m_bRun is set below even when Prep is null, so a font without a Prep program is
                // not checked again.
                pInterpreter.Run(prepProgram, m_oFont.PrepLength, Interpreter.ProgramEnum.Prep);
            }
            m_bRun = true;
        }

        internal int GetVal(int pLocation)
        {
            // Throws if Load has not built the working list yet or if pLocation is out of range.
            return m_oWorkingValues[pLocation];
        }

        internal void SetFUnit(int pLocation, short pFunit)
        {
            // The value is in font units and is scaled by the current PixelFactor, the same
            // conversion that Load uses.
            m_oWorkingValues[pLocation] = FixedPoint.FloatToF26Dot6(pFunit*m_oFont.PixelFactor);
        }

        internal void SetF26Dot6(int pLocation, int pPixels)
        {
            // The value is stored unchanged, so the caller must already have it in 26.6 form.
            m_oWorkingValues[pLocation] = pPixels;
        }

    }
}
