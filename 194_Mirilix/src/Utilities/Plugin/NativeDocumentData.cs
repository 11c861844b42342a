namespace Mirilix.Utilities.Plugin
{
    /// <summary>
    /// Identifies a native file by its file name.
    /// </summary>
    public class NativeDocumentData
    {
        /// <summary>
        /// The filename of the associated native file
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        #region Local Variables

        private string m_Name;

        #endregion Local Variables
    }
}
