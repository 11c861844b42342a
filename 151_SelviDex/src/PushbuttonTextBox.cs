using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities;

namespace SelviDex
{
    public class PushbuttonTextBox : TextBox
    {
        private object m_oAttachment;
        private object m_oData;
        private String m_sBufferedText;
        private short m_iPrecision;

        public PushbuttonTextBox()
            : base()
        {
            m_oData = null;
            m_sBufferedText = null;
            m_iPrecision = 0;
            // Added handler so that selecting everything 
            // on double click will not be undone when the
            // cursor is moved before the MouseUp.
            this.MouseEnter += new EventHandler(OnMouseEnter_Handler);

            // Added color in design mode so it could be indicated
            // that this isn't a normal TextBox
            if (this.DesignMode)
            {
                this.BackColor = Color.Aquamarine;
            }

        }

        public object Attachment
        {
            get
            {
                return m_oAttachment;
            }
            set
            {
                m_oAttachment = value;
            }
        }
        public object Data
        {
            get
            {
                return m_oData;
            }
            set
            {
                m_oData = value;
            }
        }

        public String Buffer
        {
            get
            {
                return m_sBufferedText;
            }
            set
            {
                m_sBufferedText = value;
            }
        }

        public short Precision
        {
            get
            {
                return m_iPrecision;
            }
            set
            {
                m_iPrecision = value;
            }
        }

        private void OnMouseEnter_Handler(object sender, EventArgs e)
        {
            m_sBufferedText = this.Text;
        }
    }
}
