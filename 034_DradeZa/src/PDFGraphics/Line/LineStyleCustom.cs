/*
 * Holds a user-defined line style made of a name, an optional description and a LineStyleData, and
 * exposes it through ILineStyle. Save writes the Name attribute, then the data, then a Description
 * element when one is set. Load, which the XElement constructor calls, reads the same layout back.
 * Data hands out the held instance, while CloneData returns a copy made by LineStyleData.Clone.
 */
using System;
using System.Xml;
using System.Xml.Linq;

using DradeZa.PDFGraphics.Line.Components;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa.PDFGraphics.Line
{
    public class LineStyleCustom : ILineStyle
    {
        private const string KEY_NAME = "Name";
        private const string KEY_DESCRIPTION = "Description";
        private string m_sName;
        private string m_sDescription;
        private LineStyleData m_oData;
        private readonly bool _isAdvanced;


        public LineStyleCustom(string pName, string pDescription)
        {
            m_sName = pName;
            m_sDescription = pDescription;
            m_oData = new LineStyleData();
            _isAdvanced = false;
        }

        /// <summary>
        /// Load fills name, data and description from the element; the advanced flag comes only
        /// from the caller.
        /// </summary>
        public LineStyleCustom(XElement pXel, bool pIsAdvanced)
        {
            Load(pXel);
            _isAdvanced = pIsAdvanced;
        }

        public string Name
        {
            get
            {
                return m_sName;
            }
        }

        public string Description
        {
            get { return m_sDescription; }
        }

        public bool IsAdvanced
        {
            get { return _isAdvanced; }
        }

        public bool IsBuiltIn
        {
            get { return false; }
        }

        public bool IsCloud
        { 
            get { return false; }
        }

        #region Set Data
        public void SetName(string pName)
        {
            m_sName = pName;
        }

        public void SetDescription(string pDescription)
        {
            m_sDescription = pDescription;
        }

        public void Save(XmlWriter pXmlWriter)
        {
            // Name is written first because XmlWriter accepts attributes only before the element's
            // child content.
            pXmlWriter.WriteAttributeString(KEY_NAME, m_sName);
            m_oData.Save(pXmlWriter);
            // A null description writes no element, and Load turns the missing element back into
            // null.
            if (m_sDescription != null)
                pXmlWriter.WriteElementString(KEY_DESCRIPTION, m_sDescription);
        }

        public void Load(XElement pXel)
        {
            XAttribute name = pXel.Attribute(KEY_NAME);
            // The Name attribute is required; Attribute returns null when it is absent, and
            // reading Value then throws.
            m_sName = name.Value;
            m_oData = new LineStyleData(pXel);
            XElement descriptionEl = pXel.Element(KEY_DESCRIPTION);
            m_sDescription = descriptionEl != null ? descriptionEl.Value : null;
        }

        public LineStyleData Data
        {
            get { return m_oData; }
        }

        public LineStyleData CloneData()
        {
            return m_oData.Clone();
        }

        public void SetData(LineStyleData pNewData)
        {
             // Stores the given instance itself, so later changes the caller makes to pNewData
             // show up in this style.
             m_oData = pNewData;
        }
        #endregion 

        public string AnalyticsLineStyleString
        {
            get 
            {
                // Every non-advanced style reports "Custom"; advanced styles report their name
                // with spaces turned into underscores.
                if (!_isAdvanced)
                    return "Custom";
                else
                    return Name.Replace(" ", "_");
            }
        }
    }
}
