using System;
using System.Collections.Generic;

namespace Mirilix.Hydra.Collections
{
	/// <summary>
	/// Finds one pattern in texts with the Boyer-Moore-Horspool skip table, ignoring case unless
	/// asked to match it (the watchers look for an output folder's name in changed paths).
	/// </summary>
	public class CIBMSearcher
	{
		private readonly string m_sPattern;
		private readonly bool m_bMatchCase;
		private readonly Dictionary<char, int> m_oSkip = new Dictionary<char, int>();

		public CIBMSearcher(string pPattern, bool pMatchCase)
		{
			m_bMatchCase = pMatchCase;
			m_sPattern = Fold(pPattern ?? "");
			for (int i = 0; i < m_sPattern.Length - 1; i++)
			{
				m_oSkip[m_sPattern[i]] = m_sPattern.Length - 1 - i;
			}
		}

		/// <summary>The index of the first match in pText at or after pStart, or -1.</summary>
		public int Search(string pText, int pStart)
		{
			if (pText == null)
			{
				return -1;
			}
			int m = m_sPattern.Length;
			if (m == 0)
			{
				return pStart <= pText.Length ? pStart : -1;
			}
			int pos = pStart;
			while (pos + m <= pText.Length)
			{
				int j = m - 1;
				while (j >= 0 && Fold(pText[pos + j]) == m_sPattern[j])
				{
					j--;
				}
				if (j < 0)
				{
					return pos;
				}
				int skip;
				pos += m_oSkip.TryGetValue(Fold(pText[pos + m - 1]), out skip) ? skip : m;
			}
			return -1;
		}

		private string Fold(string s)
		{
			return m_bMatchCase ? s : s.ToUpperInvariant();
		}

		private char Fold(char c)
		{
			return m_bMatchCase ? c : char.ToUpperInvariant(c);
		}
	}
}
