/*
 * Ambient light with no fields beyond those of APRCLight; reading it is just ReadBase, run after
 * ReadLight has consumed the type tag.
 */
using System;

namespace Mirilix.PRC.Types.Graphics
{
    public class PRCAmbientLight : APRCLight
    {
        #region Constructor

        public PRCAmbientLight()
            : base((uint)PRCType.AmbientLight)
        {

        }

        #endregion

        #region Methods

        internal static PRCAmbientLight ReadAmbientLight(PRCReader a)
        {
            var ambientLight = new PRCAmbientLight();
            ambientLight.ReadBase(a);
            return ambientLight;
        }

        internal override void Write(PRCWriter pWriter)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
