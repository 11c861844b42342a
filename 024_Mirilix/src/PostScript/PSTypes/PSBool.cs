/*
 * Wraps a PostScript boolean that cannot be changed after construction; Clone copies the value,
 * and ToString gives the lowercase PostScript literal.
 */
using Mirilix.PostScript;
using Mirilix.PostScript.Dictionaries;
using Mirilix.Fonts;

namespace Mirilix.PostScript.PSTypes
{
	public class PSBool : PSObject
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
			get
			{
				return m_bValue;
			}
		}

		public override PSObject Clone()
		{
			return new PSBool(this);
		}

        public override void AddTreeNodes(ITreeNodeFactory pFactory, ITreeNode pTreeNode)
        {
            // The tree label uses .NET bool formatting, so it reads "Bool: True" or "Bool: False",
            // unlike the lowercase ToString.
            ITreeNode oTreeNode = pFactory.Create("Bool: " + m_bValue);
            pTreeNode.AddChild(oTreeNode);
        }

        public override string ToString()
        {
            if (m_bValue == false)
            {
                return "false";
            }

            return "true";
        }
	}
}
