using System;

namespace SelviDex.Batch
{
#pragma warning disable CS1591
    /// <summary>
    /// The state of a radio button
    /// </summary>
    public class RadioButtonState : IMultiSelectControlState<int>
    {
        public RadioButtonState()
        {
            // -1 means either that no value has been recorded yet or that the recorded values
            // differ.
            this.m_iRadioButton = -1;
        }

        #region Public Methods

        /// <summary>
        /// Record a new value
        /// </summary>
        /// <param name="key">the resource string to set</param>
        /// <param name="converter">a way to convert from string to the desired type</param>
        public void RecordValue(String key, Func<String, int> converter)
        {
            // Once two values disagree, the state freezes and Value stays -1 for every later call.
            // For example, recording 2 then 2 keeps 2, while recording 2, 3, 2 ends at -1.
            if (this.m_bFrozen)
            {
                return;
            }

            int setting = converter(key);

            if (this.m_iRadioButton == -1)
            {
                this.m_iRadioButton = setting;
            }
            else if (this.m_iRadioButton != setting)
            {
                this.m_bFrozen = true;
                this.m_iRadioButton = -1;
            }
        }

        public void SetControlState(System.Windows.Forms.Control control)
        {
        }

        #endregion Public Methods

        #region Public Properties

        public int Value
        {
            get
            {
                return this.m_iRadioButton;
            }
        }

        public Type SettingType
        {
            get
            {
                return typeof(int);
            }
        }

        #endregion Public Properties

        #region Private Members

        private int m_iRadioButton;

        /// <summary>
        /// Has different buckets
        /// </summary>
        private bool m_bFrozen;

        #endregion Private Members
    }
#pragma warning restore CS1591
}
