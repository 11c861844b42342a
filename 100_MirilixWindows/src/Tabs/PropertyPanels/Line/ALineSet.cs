using Mirilix.Core.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

using ILineStyle = Mirilix.Types.Core.Interfaces.ILineStyle;

namespace Mirilix.Windows.Tabs.PropertyPanels.Line
{
    /// <summary>
    /// Base of a line style set: its styles, and whether the set is hidden from the style lists.
    /// </summary>
    public abstract class ALineSet : IEnumerable<ILineStyle>
    {
        public enum LineSetTypeEnum
        {
            Custom,
            Standard
        }

        private const String KEY_HIDDEN = "Hidden";

        private readonly LineSetTypeEnum m_eType;
        private Boolean m_bHidden;

        protected List<ILineStyle> m_oStyles;

        protected ALineSet(LineSetTypeEnum pType)
        {
            m_eType = pType;
            m_bHidden = false;
            m_oStyles = new List<ILineStyle>();
        }

        public abstract String Title
        {
            get;
        }

        public abstract String Location
        {
            get;
        }

        public Boolean Hidden
        {
            get
            {
                return m_bHidden;
            }
            set
            {
                m_bHidden = value;
            }
        }

        public abstract Boolean Load();

        protected internal virtual void Parse(XmlNode pNode)
        {
            XmlNode oNode = pNode.SelectSingleNode(KEY_HIDDEN);
            m_bHidden = Boolean.Parse(oNode.FirstChild.Value);
        }

        protected internal virtual void Parse(XElement pXel)
        {
            XElement oXel = pXel.Element(KEY_HIDDEN);
            m_bHidden = Boolean.Parse(oXel.Value);
        }

        protected internal virtual void Save(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString(KEY_HIDDEN, m_bHidden.ToString());
        }

        public IEnumerator<ILineStyle> GetEnumerator()
        {
            return m_oStyles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_oStyles.GetEnumerator();
        }

        /// <summary>
        /// Missing LineSet
        /// </summary>
        public class LineSetMissingItem
        {
            private ALineSet m_oLineSet;

            public LineSetMissingItem(ALineSet pLineSet)
            {
                m_oLineSet = pLineSet;
            }

            public ALineSet LineSet
            {
                get
                {
                    return m_oLineSet;
                }
            }

            public override String ToString()
            {
                return CoreLoc.Translated.StrErrorLoadingLineStyleSet;
            }
        }
    }
}
