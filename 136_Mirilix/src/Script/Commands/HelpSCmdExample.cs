/*
 * Holds one help example for a script command: its example type and its text, both set once in the
 * constructor and read back through properties.
 */
namespace Mirilix.Script.Commands
{
    internal class HelpSCmdExample
    {
        #region Fields

        private SCmdExampleType m_eExampleType;
        private string m_sExample;

        #endregion Fields

        #region Constructor

        public HelpSCmdExample(SCmdExampleType pExampleType, string pExample)
        {
            m_eExampleType = pExampleType;
            m_sExample = pExample;
        }

        #endregion Constructor

        #region Properties

        public SCmdExampleType ExampleType
        {
            get { return m_eExampleType; }
        }

        public string Example
        {
            get { return m_sExample; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns only the text, so anything that formats this object as a string shows the
        /// example without its type.
        /// </summary>
        public override string ToString()
        {
            return m_sExample;
        }

        #endregion Methods
    }
}
