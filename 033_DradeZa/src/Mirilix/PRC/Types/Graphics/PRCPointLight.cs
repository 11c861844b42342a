/*
 * Reads a PRC point light of type 732: the fields shared by all lights, then a position and three
 * attenuation factors.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace Mirilix.PRC.Types.Graphics
{
    public class PRCPointLight
        : APRCLight
    {
        #region Public properties

        /// <summary>
        /// The location of the point light.
        /// </summary>
        public Vector3 Location
        {
            get { return _location; }
            private set { _location = value; }
        }

        /// <summary>
        /// The constant attenuation factor of the light.
        /// </summary>
        public double ConstantAttenuationFactor
        {
            get { return _constantAttenuationFactor; }
            private set { _constantAttenuationFactor = value; }
        }

        /// <summary>
        /// The linear attenuation factor of the light.
        /// </summary>
        public double LinearAttenuationFactor
        {
            get { return _linearAttenuationFactor; }
            private set { _linearAttenuationFactor = value; }
        }

        /// <summary>
        /// The quadratic attenuation factor of the light.
        /// </summary>
        public double QuadAttenuationFactor
        {
            get { return _quadAttenuationFactor; }
            private set { _quadAttenuationFactor = value; }
        }

        #endregion

        /// <summary>
        /// Starts at the origin with all attenuation factors at zero, and Read overwrites them.
        /// </summary>
        public PRCPointLight()
            : base(732)
        {
            Location = Vector3.Zero;
            ConstantAttenuationFactor = 0.0;
            LinearAttenuationFactor = 0.0;
            QuadAttenuationFactor = 0.0;
        }

        #region Private members

        private Vector3 _location;
        private double _constantAttenuationFactor;
        private double _linearAttenuationFactor;
        private double _quadAttenuationFactor;

        #endregion

        /// <summary>
        /// No type code is checked here; reading starts at the shared light data.
        /// </summary>
        internal static PRCPointLight Read(PRCReader pReader)
        {
            PRCPointLight pLight = new PRCPointLight();

            // ReadBase must run first because the shared light fields come before the point-light
            // fields in the stream.
            pLight.ReadBase(pReader);

            // The position arrives as three doubles, which are narrowed to float for the SlimDX
            // Vector3.
            float x = (float)pReader.ReadDouble();
            float y = (float)pReader.ReadDouble();
            float z = (float)pReader.ReadDouble();

            pLight.Location = new Vector3(x, y, z);

            // The factors are read in the order constant, linear, quadratic.
            pLight.ConstantAttenuationFactor = pReader.ReadDouble();
            pLight.LinearAttenuationFactor = pReader.ReadDouble();
            pLight.QuadAttenuationFactor = pReader.ReadDouble();
            
            return pLight;
        }
    }
}
