/*
 * Stores a start and an end parameter index as a pair that cannot change after construction, read
 * back through IndexStart and IndexEnd.
 */
namespace Mirilix.Script.Commands
{
    public class HelpSCmdParamGroup
    {
        #region Fields

        private int m_iIndexStart;
        private int m_iIndexEnd;

        #endregion Fields

        #region Constructor

        public HelpSCmdParamGroup(int pIndexStart, int pIndexEnd)
        {
            m_iIndexStart = pIndexStart;
            m_iIndexEnd = pIndexEnd;
        }

        #endregion Constructor

        #region Public Properties

        public int IndexStart
        {
            get { return m_iIndexStart; }
        }

        public int IndexEnd
        {
            get { return m_iIndexEnd; }
        }

        #endregion Public Properties
    }
}
