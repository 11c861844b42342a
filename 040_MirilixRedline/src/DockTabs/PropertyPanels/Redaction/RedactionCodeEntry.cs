/*
 * Pairs one string value with the RedactionCodeSet that owns it; the owner is fixed at
 * construction while the value can be changed, and ToString returns the value.
 */
namespace Mirilix.Redline.DockTabs.PropertyPanels.Redaction
{
	public class RedactionCodeEntry
	{
		private RedactionCodeSet m_RCS;
		private string m_sValue;

		public RedactionCodeEntry(RedactionCodeSet pParent, string pValue)
		{
			m_RCS = pParent;
			m_sValue = pValue;
		}

		public RedactionCodeSet Parent
		{
			get
			{
				return m_RCS;
			}
		}

		public string Value
		{
			get
			{
				return m_sValue;
			}
			set
			{
				m_sValue = value;
			}
		}


		public override string ToString()
		{
			return m_sValue;
		}
	}
}
