/*
 * Models a spot light and reads it from a PRC stream. After ReadBase consumes the fields common to
 * all lights, Read takes the location and the constant, linear and quadratic attenuation factors.
 * It then reads the direction, and finally the falloff angle and exponent. The leading layout
 * matches the point light's, with direction and falloff appended after it.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Graphics {
    public class PRCSpotLight : APRCLight {
        private BBVector3 _location;
        private double _constFactor;
        private double _linearFactor;
        private double _quadFactor;
        private BBVector3 _direction;
        private double _fallOffAngle;
        private double _fallOffExponent;

        public BBVector3 Location {
            get { return _location; }
            private set { _location = value; }
        }

        public double ConstantAttenuationFactor {
            get { return _constFactor; }
            private set { _constFactor = value; }
        }

        public double LinearAttenuationFactor {
            get { return _linearFactor; }
            private set { _linearFactor = value; }
        }

        public double QuadAttenuationFactor {
            get { return _quadFactor; }
            private set { _quadFactor = value; }
        }

        public BBVector3 Direction {
            get { return _direction; }
            private set { _direction = value; }
        }

        public double FallOffAngle {
            get { return _fallOffAngle; }
            private set { _fallOffAngle = value; }
        }

        public double FallOffExponent {
            get { return _fallOffExponent; }
            private set { _fallOffExponent = value; }
        }

        public PRCSpotLight() : base(SpotLightType) {
            Location = BBVector3.Zero;
            ConstantAttenuationFactor = 0;
            LinearAttenuationFactor = 0;
            QuadAttenuationFactor = 0;
            Direction = BBVector3.Zero;
            FallOffAngle = 0;
            FallOffExponent = 0;
        }

        internal static PRCSpotLight Read(PRCReader reader)
        {
            PRCSpotLight retval = new PRCSpotLight();
            // The common light fields come first in the stream, so ReadBase must run before any
            // spot-light read.
            retval.ReadBase(reader);
            double x = reader.ReadDouble();
            double y = reader.ReadDouble();
            double z = reader.ReadDouble();
            retval.Location = new BBVector3(x, y, z);
            retval.ConstantAttenuationFactor = reader.ReadDouble();
            retval.LinearAttenuationFactor = reader.ReadDouble();
            retval.QuadAttenuationFactor = reader.ReadDouble();
            // x, y and z are reused for the direction, which follows the three attenuation
            // factors. Reading it earlier would take attenuation values as coordinates.
            x = reader.ReadDouble();
            y = reader.ReadDouble();
            z = reader.ReadDouble();
            retval.Direction = new BBVector3(x, y, z);
            // Angle and exponent are the last two doubles. The default constructor leaves both,
            // like every other field, at zero.
            retval.FallOffAngle = reader.ReadDouble();
            retval.FallOffExponent = reader.ReadDouble();
            return retval;
        }
    }
}
