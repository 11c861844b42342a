/*
 * Wraps a single DBText entity and exposes its style name, string, height and rotation through
 * ITextHandler, narrowing the double values to float.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Mirilix.Utilities.Plugin;


namespace Mirilix.AcadAddin.Common
{
    class TextHandler : ITextHandler
    {
        private DBText m_oText;

        public TextHandler( DBText text ) { m_oText = text; }

        #region ITextHandler Members

        public string TextStyleName
        {
            get { return m_oText.TextStyleName ; }
        }

        public string Text
        {
            get { return m_oText.TextString; }
        }

        public float TextHeight
        {
            // Height and rotation lose precision in the cast to float.
            get { return (float)m_oText.Height; }
        }

        public float Rotation
        {
            get { return (float)m_oText.Rotation; }
        }

        public Entity AcadEntity
        {
            get { return m_oText; }
        }

        #endregion
    }
}
