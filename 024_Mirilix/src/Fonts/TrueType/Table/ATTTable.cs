/*
 * Abstract base for font tables that holds the read stream and the TTFont.TDE entry a table is
 * built from, both set once by the constructor and never reassigned here.
 */
namespace Mirilix.Fonts.TrueType.Table
{
    public abstract class ATTTable
    {
        #region Variables

        internal TTReadStream m_oTTStream;
        internal TTFont.TDE m_oTde;
       
        #endregion

        #region Constructors

        internal ATTTable(TTReadStream pReadStream, TTFont.TDE pTde)
        {
            m_oTTStream = pReadStream;
            m_oTde = pTde;
        }

        #endregion

        internal TTFont.TDE TDE
        {
            get { return m_oTde; }
        }

    }
}
