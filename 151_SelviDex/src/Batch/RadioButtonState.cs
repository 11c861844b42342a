/*
 * Combines int values recorded from several settings into one radio choice. The first value is
 * kept; the first differing value sets Value to -1 and freezes it, so later calls do nothing. For
 * example, 2, 2 gives 2, while 2, 3, 2 gives -1.
 */
using System;

namespace SelviDex.Batch
{
	public class RadioButtonState : IMultiSelectControlState<int>
	{
		public RadioButtonState()
		{
			m_iRadioButton = -1;
		}

		public void RecordValue(string key, Func<string, int> converter)
		{
			if(m_bFrozen)
			{
				return;
			}

			int current = converter(key);

			// First value, store it
			if(-1 == m_iRadioButton)
			{
				m_iRadioButton = current;
			}
				// They are not the same. Display blank.
			else if(m_iRadioButton != current)
			{
				m_bFrozen = true;
				m_iRadioButton = -1;
			}
		}

		public void SetControlState(System.Windows.Forms.Control control)
		{
		}

		public int Value
		{
			get 
			{
				return m_iRadioButton;
			}
		}

		public Type SettingType
		{
			get
			{
				return typeof(int);
			}
		}

		private int m_iRadioButton;
		private bool m_bFrozen;
	}
}
