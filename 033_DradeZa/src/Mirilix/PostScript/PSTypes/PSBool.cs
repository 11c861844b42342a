using System.Windows.Forms;

namespace Mirilix.PostScript.PSTypes
{
	/// <summary>
	/// An immutable true or false value.
	/// </summary>
	internal class PSBool : PSObject
	{
        private bool m_bValue;

        public PSBool(bool pValue)
		{
			m_bValue = pValue;
		}

		private PSBool(PSBool pBool)
		{
			m_bValue = pBool.Value;
		}

		public bool Value
		{
			get { return m_bValue; }
		}

		public override PSObject Clone()
		{
			return new PSBool(this);
		}

		/// <summary>
		/// Adds it self along with the classes contained in the object to the tree node for debugging
		/// </summary>
		/// <param name="pTreeNode"></param>
		public override void AddTreeNodes(TreeNode pTreeNode)
		{
			TreeNode node = new TreeNode("Bool: " + m_bValue.ToString());
			pTreeNode.Nodes.Add(node);
		}

		public override string ToString()
		{
			// Gives the lowercase PostScript spelling and not the .NET "True" or "False".
			if (!m_bValue)
				return "false";
			return "true";
		}
	}
}
