/*
 * Pairs one redaction code string with the set that owns it; the parent is fixed at construction,
 * the value can be changed, and ToString returns the value, so the entry shows as that text.
 */
using DradeZa;

namespace Mirilix.Windows.Redaction
{
	public class RedactionCodeEntry 
	{
		private RedactionCodeSet m_oParent;
		private string m_sValue;
		
		public RedactionCodeEntry( RedactionCodeSet pParent, string pValue )
		{
			m_oParent = pParent;
			m_sValue = pValue;
		}

		public RedactionCodeSet Parent
		{
			get
			{
				return m_oParent;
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
