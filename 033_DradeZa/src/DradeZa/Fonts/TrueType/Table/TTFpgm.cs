#region usings

using Mirilix.Fonts.TrueType.Table.Instructions;

#endregion

namespace Mirilix.Fonts.TrueType.Table
{
    //**************************************************
    class TTFpgm : ATTTable
    {
        //**********
        private TTFont m_oFont;

        //**********
        private bool m_IsRunned;

        //**********
        public TTFpgm
            (
            TTFont pFont,
            TTReadStream pReadStream, TTFont.TDE pTde
            )
            : base(pReadStream, pTde)
        {
            m_oFont = pFont;
            m_IsRunned = false;
        }

        //**********
        /// <summary>
        /// This only needs to be run once. Per the TT Programming Guide, the tables that use these instructions are supposed 
        /// to be in memory all of the time, and the assuption (that the TT Interpreter State), is calculated once. Using the 
        /// FreeType2 as my model here, we can just call run once, and be fine.
        /// </summary>
        /// <param name="pInterpreter"></param>
        public void Run(Interpreter pInterpreter)
        {
            if (m_IsRunned) { return; }

            //**********
            byte[] pFpgmBuffer = m_oTde.GetBuffer(m_oTTStream);
            pInterpreter.Run(pFpgmBuffer, (int)m_oTde.Length, Interpreter.ProgramEnum.Fpgm);

            //**********
            m_IsRunned = true;
        }
    }
}
