/*
 * Holds a spot light's position, three attenuation factors, direction and fall-off parameters,
 * read from a PRC stream after the common light fields. Read creates the object, lets the base
 * class read its shared data through ReadBase, then reads eleven doubles in a fixed order. Writing
 * is not supported and throws.
 */
#region Includes
using Mirilix.Core.NORTEVEX.PRC.Types;
#endregion

namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
    public class PRCSpotLight : APRCLight
    {
        #region Public-Methods

        #region Constructors
        /// <summary>
        /// 734 is passed to the base class as this entity's type code; every field starts at zero
        /// until Read fills it.
        /// </summary>
        public PRCSpotLight() : base(734u)
        {
            Location = BBVector3.Zero;
            ConstantAttenuationFactor = 0.0;
            LinearAttenuationFactor = 0.0;
            QuadAttenuationFactor = 0.0;
            Direction = BBVector3.Zero;
            FallOffAngle = 0.0;
            FallOffExponent = 0.0;
        }
        #endregion

        #endregion

        #region Internal-Methods
        internal static PRCSpotLight Read(PRCReader prcReader)
        {
            PRCSpotLight rObject = new PRCSpotLight();
            rObject.ReadBase(prcReader);

            // The stream order is: location x, y and z; constant, linear and quadratic
            // attenuation; direction x, y and z; fall-off angle; then exponent. Reordering these
            // reads shifts every later value.
            double x = prcReader.ReadDouble(null);
            double y = prcReader.ReadDouble(null);
            double z = prcReader.ReadDouble(null);
            rObject.Location = new BBVector3(x,y,z);
            rObject.ConstantAttenuationFactor = prcReader.ReadDouble(null);
            rObject.LinearAttenuationFactor = prcReader.ReadDouble(null);
            rObject.QuadAttenuationFactor = prcReader.ReadDouble(null);

            x = prcReader.ReadDouble(null);
            y = prcReader.ReadDouble(null);
            z = prcReader.ReadDouble(null);
            rObject.Direction = new BBVector3(x, y, z);

            rObject.FallOffAngle = prcReader.ReadDouble(null);
            rObject.FallOffExponent = prcReader.ReadDouble(null);
            return rObject;
        }
        #endregion

        #region Public-Properties

        public BBVector3 Location { get; private set; }

        public double ConstantAttenuationFactor { get; private set; }

        public double LinearAttenuationFactor { get; private set; }

        public double QuadAttenuationFactor { get; private set; }

        public BBVector3 Direction { get; private set; }

        public double FallOffAngle { get; private set; }

        public double FallOffExponent { get; private set; }

        #endregion
    
        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
