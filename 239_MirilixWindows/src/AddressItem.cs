namespace Mirilix.Windows
{
	/// <summary>
	/// Wrapper of a TreeNodeExplorer
	/// In our Combobox drop down, we don't want to store whole list of TreeNodeExplorers.
	/// Because we only access the downer level folder lists when the user browses the tree node folders.
	/// So it is a costly storage, we follow the same idea as winXP default address combobox,
	/// plus, we need a lar~ge ICON storage if we want to store the whole list.
	/// </summary>
	internal class AddressItem
	{
		private TreeNodeExplorer m_oTne;
		private int	m_iIndent;
		private bool m_bIsMyComputer;

		/// <summary>
		/// Ctor 
		/// </summary>
		public AddressItem(TreeNodeExplorer pTne, int pIndent)
		{
			m_oTne = pTne;
			m_iIndent = pIndent;
			// Every item starts as an ordinary entry; the owner has to set IsMyComputer afterwards
			// for the computer's root item.
			m_bIsMyComputer = false;
		}

		/// <summary>
		/// Set the indent to the AddressItem. This affects the stand-alone "FormatedName" property.
		/// </summary>
		public int Indent
		{
			// The indent is write-only and is read only when FormatedName is built, so changing it
			// takes effect on the next read of the display text.
			set {m_iIndent = value;}
		}

        /// <summary>
        /// Is this the AddressItem belongs to MyComputer
        /// </summary>
        public bool IsMyComputer
		{
            get
            {
                return m_bIsMyComputer;
            }
            set
            {
                m_bIsMyComputer = value;
            }
		}

        /// <summary>
        /// Get the tree path
        /// </summary>
        public string TreePath
        {
            get
            {
                return m_oTne.FullPath;
            }
        }

        /// <summary>
        /// Get the folder path, if it is a folder
        /// </summary>
        public string FolderPath
        {
            get
            {
                return m_oTne.FolderPath;
            }
        }

		/// <summary>
		/// Get the formatted text name for displaying
		/// </summary>
		public string FormatedName
		{
			get
			{
				// Each depth level adds two spaces, so an indent of 3 gives six leading spaces
				// before the node text. A negative indent makes the string constructor throw
				// ArgumentOutOfRangeException.
				return (new string(' ', m_iIndent * 2) + m_oTne.Text);
			}
		}
		
		/// <summary>
		/// Get the non-indent branch name
		/// </summary>
		public string Name
		{
			get
			{
				return m_oTne.Text;
			}
		}

        /// <summary>
        /// Get the node
        /// </summary>
        public TreeNodeExplorer Node
        {
            get
            {
                return m_oTne;
            }
        }
		/// <summary>
		/// Override to print debuging info
		/// </summary>
		public override string ToString()
		{
			// This joins the tree path and the node text, so it differs from FormatedName and
			// carries no indent.
			return	m_oTne.FullPath + " - " + m_oTne.Text;
		}
	}
}
