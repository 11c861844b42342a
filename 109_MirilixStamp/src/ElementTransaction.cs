namespace Mirilix.Stamp
{
    using System;
    using System.Windows;
    using System.Windows.Threading;
    using Mirilix.Core.Utilities;

    /// <summary>
    /// Element transaction class.
    /// </summary>
    public class ElementTransaction : Transaction
    {
        /// <summary>
        /// Private transaction type.
        /// </summary>
        private TransactionTypes m_eType;

        /// <summary>
        /// Private UI element.
        /// </summary>
        private UIElement m_oElement;

        /// <summary>
        /// Private UI element.
        /// </summary>
        private UIElement m_oOldData;

        /// <summary>
        /// Private UI element.
        /// </summary>
        private UIElement m_oNewData;

        /// <summary>
        /// Private integer.
        /// </summary>
        private int m_iIndex;

        /// <summary>
        /// Private s label.
        /// </summary>
        private string m_sLabel;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ElementTransaction"/> class.
        /// </summary>
        /// <param name="pType">Type.</param>
        /// <param name="pElement">UI Element.</param>
        /// <param name="pOldData">Old data.</param>
        /// <param name="pNewData">New data.</param>
        /// <param name="pIndex">Index.</param>
        /// <param name="pLabel">Label.</param>
        public ElementTransaction(TransactionTypes pType, UIElement pElement, UIElement pOldData, UIElement pNewData, int pIndex, string pLabel)
        {
            // The element, old state, index and label are kept for every transaction type.
            this.m_eType = pType;
            this.m_oElement = pElement;
            this.m_oOldData = pOldData;
            this.m_iIndex = pIndex;
            this.m_sLabel = pLabel;
            // New data is kept only for edits. For other types it stays null until the setter
            // assigns it.
            if (this.m_eType == TransactionTypes.Edit)
            {
                this.m_oNewData = pNewData;
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public TransactionTypes Type
        {
            get { return this.m_eType; }
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        public UIElement Element
        {
            get { return this.m_oElement; }
        }

        /// <summary>
        /// Gets the old data element.
        /// </summary>
        public UIElement OldData
        {
            get { return this.m_oOldData; }
        }

        /// <summary>
        /// Gets or sets the new data element.
        /// </summary>
        public UIElement NewData
        {
            get { return this.m_oNewData; }
            // The setter lets new data be added after construction, for example when an edit is
            // complete.
            set { this.m_oNewData = value; }
        }

        /// <summary>
        /// Gets or sets the element index.
        /// </summary>
        public int Index
        {
            get { return this.m_iIndex; }
            // The index can be changed after construction, so it need not match the index passed
            // to the constructor.
            set { this.m_iIndex = value; }
        }

        /// <summary>
        /// Gets the Label.
        /// </summary>
        public string Label
        {
            get { return this.m_sLabel; }
        }
    }
}
