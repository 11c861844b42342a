/*
 * Base for TrueType table readers: each table keeps the shared TTReadStream and its TTFont.TDE
 * entry, so subclasses such as TTFpgm can read their own bytes from the stream later, when needed.
 */
#region usings

using DradeZa.Fonts.TrueType.Table.Instructions;

#endregion

namespace DradeZa.Fonts.TrueType.Table
{
    //**************************************************
    /// <summary>
    /// Abstract class for any TrueType table.
    /// </summary>
    abstract class ATTTable
    {
        //**********
        protected TTReadStream m_oTTStream;

        //**********
        protected TTFont.TDE m_oTde;

        //**********
        public ATTTable
            (
            TTReadStream pReadStream, TTFont.TDE pTde
            )
        {
            m_oTTStream = pReadStream;
            m_oTde = pTde;
        }

        //**********
        //GETTERS
        //**********
        public TTFont.TDE TDE { get { return m_oTde; } }
    }
}
