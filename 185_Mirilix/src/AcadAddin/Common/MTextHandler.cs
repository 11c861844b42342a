/*
 * Exposes an MText entity's text, style name, height and rotation through ITextHandler. It wraps
 * the entity given to the constructor and reads it again on each property access. TextStyleName
 * first checks that the entity's COM object can be viewed as AcadMText and returns an empty string
 * when it cannot. The other properties read the managed entity directly, narrowing doubles to
 * float.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Mirilix.Interop.acad;
using Mirilix.Windows.Utilities.Plugin;
using SelviDex;

namespace Mirilix.AcadAddin.Common
{
    class MTextHandler : ITextHandler
    {
        #region Fields
        private MText m_oText;

        #endregion

        #region Constructors
        public MTextHandler(MText text)
        {
            m_oText = text;
        }
        #endregion

        #region ITextHandler

        public string TextStyleName
        {
            get
            {
                AcadMText mText = null;
                mText = Interop.acad.Utilities.As<AcadMText>(m_oText.AcadObject);
                if (mText == null)
                {
                    return String.Empty;
                }
                return m_oText.TextStyleName;
            }
        }

        public string Text
        {
            get { return m_oText.Text; }
        }

        public float TextHeight
        {
            get
            {
                return (float)m_oText.TextHeight;
            }
        }

        public float Rotation
        {
            get
            {
                return (float)m_oText.Rotation;
            }
        }

        /// <summary>
        /// Returns the wrapped entity itself, not a copy.
        /// </summary>
        public Entity AcadEntity
        {
            get { return m_oText; }
        }

        #endregion
    }
}
