/*
 * Holds a spot light's position, attenuation factors, direction and fall-off settings, which Read
 * fills from a PRCReader after the shared light fields. The constructor zeroes every value, and
 * Read then overwrites each one in the fixed order the stream supplies them.
 */
using Mirilix.PRC.Content.FileStructure;
using SlimDX;

namespace Mirilix.PRC.Types.Graphics
{
    public class PRCSpotLight : APRCLight
    {
        #region Properties

        public Vector3 Location { get; private set; }

        public double ConstantAttenuationFactor { get; private set; }

        public double LinearAttenuationFactor { get; private set; }

        public double QuadAttenuationFactor { get; private set; }

        public Vector3 Direction { get; private set; }

        public double FallOffAngle { get; private set; }

        public double FallOffExponent { get; private set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Passes 734 to the APRCLight base; every property starts at zero until Read fills it.
        /// </summary>
        public PRCSpotLight() : base(734)
        {
            Location = Vector3.Zero;
            ConstantAttenuationFactor = 0.0f;
            LinearAttenuationFactor = 0.0f;
            QuadAttenuationFactor = 0.0f;
            Direction = Vector3.Zero;
            FallOffAngle = 0.0f;
            FallOffExponent = 0.0f;
        }

        #endregion Constructor

        #region Methods

        internal static PRCSpotLight Read(PRCReader pReader)
        {
            var spotLight = new PRCSpotLight();

            // The base light fields come before the spot-light fields in the stream, so ReadBase
            // must run first.
            spotLight.ReadBase(pReader);

            // Coordinates arrive as doubles and are narrowed to float for the SlimDX Vector3, so
            // precision beyond single is lost; the attenuation and fall-off values stay double.
            var locationX = (float)pReader.ReadDouble();
            var locationY = (float)pReader.ReadDouble();
            var locationZ = (float)pReader.ReadDouble();
            spotLight.Location = new Vector3(locationX, locationY, locationZ);

            spotLight.ConstantAttenuationFactor = pReader.ReadDouble();
            spotLight.LinearAttenuationFactor = pReader.ReadDouble();
            spotLight.QuadAttenuationFactor = pReader.ReadDouble();

            var directionX = (float)pReader.ReadDouble();
            var directionY = (float)pReader.ReadDouble();
            var directionZ = (float)pReader.ReadDouble();
            spotLight.Direction = new Vector3(directionX, directionY, directionZ);

            spotLight.FallOffAngle = pReader.ReadDouble();
            spotLight.FallOffExponent = pReader.ReadDouble();

            return spotLight;
        }

        #endregion Methods
    }
}
