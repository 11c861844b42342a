/*
 * Adapts an MText entity to ITextHandler, reading each value from the wrapped object on every
 * access rather than caching it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SelviDex;

namespace Mirilix.AcadAddin.Common
{
    class MTextHandler : ITextHandler
    {
        private MText m_oText = null;

        #region Constructors

        /// <summary>
        /// The MText is stored without a null check, so a null argument fails on the first property
        /// access.
        /// </summary>
        public MTextHandler(MText text)
        {
            m_oText = text;
        }

        #endregion

        #region ITextHandler Members
        public string TextStyleName
        {
	        get 
	        { 
                // The style name is returned only when the entity's COM object can be viewed as
                // AcadMText; otherwise the result is an empty string.
                Mirilix.Interop.acad.AcadMText aco = Mirilix.Interop.acad.Utilities.As<Mirilix.Interop.acad.AcadMText>(m_oText.AcadObject);
                if (aco == null)
                    return string.Empty;

		        return m_oText.TextStyleName;
	        }
        }


        public string Text
        {
	        get 
	        { 
		        return m_oText.Text;
	        }
        }

        public float TextHeight
        {
	        get 
	        {
                // Height is narrowed from double to float.
                return (float) m_oText.TextHeight;
	        }
        }

        public float Rotation
        {
	        get 
	        { 
		         // Rotation is in radians and is narrowed to float.
		         return (float) m_oText.Rotation;
	        }
        }

        public Autodesk.AutoCAD.DatabaseServices.Entity AcadEntity
        {
            // Exposes the wrapped MText itself.
            get { return m_oText; }
        }



        #endregion
    }
}
