/*
 * Directional light that, after the base fields from APRCLight, reads a direction as three doubles
 * and then an intensity.
 */
using System;
using SlimDX;
using DradeZa.PDFGraphics3D;

namespace Mirilix.PRC.Types.Graphics
{
    public class PRCDirectionalLight : APRCLight
    {
        #region Properties

        public Vector3 Direction { get; private set; }

        public double Intensity { get; private set; }

        #endregion

        #region Constructor

        public PRCDirectionalLight()
            : base((uint)PRCType.DirectionalLight)
        {
            this.Direction = Vector3.Zero;
            this.Intensity = 0.0f;
        }

        #endregion

        #region Methods

        internal static PRCDirectionalLight ReadDirectionalLight(PRCReader a)
        {
            var directionalLight = new PRCDirectionalLight();
            directionalLight.ReadBase(a);
            // Each component is narrowed to float as it is read and again when the Vector3 is
            // built, so the direction keeps only single precision while Intensity stays a full
            // double.
            double x = (float)a.ReadDouble();
            double y = (float)a.ReadDouble();
            double z = (float)a.ReadDouble();
            directionalLight.Direction = new Vector3((float)x, (float)y, (float)z);
            directionalLight.Intensity = a.ReadDouble();
            return directionalLight;
        }

        internal override void Write(PRCWriter pWriter)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
