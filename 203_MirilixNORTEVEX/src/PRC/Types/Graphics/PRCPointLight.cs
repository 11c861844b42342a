/*
 * Models a point light and reads it from a PRC stream. Read lets ReadBase consume the fields
 * shared by all lights first. It then reads the location as three doubles, followed by the
 * constant, linear and quadratic attenuation factors, in that order.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Graphics {
    public class PRCPointLight : APRCLight {
        private BBVector3 _location;
        private double _constFactor;
        private double _linearFactor;
        private double _quadFactor;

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

        public PRCPointLight() : base(PointLightType) {
            Location = BBVector3.Zero;
            ConstantAttenuationFactor = 0;
            LinearAttenuationFactor = 0;
            QuadAttenuationFactor = 0;
        }

        internal static PRCPointLight Read(PRCReader reader)
        {
            PRCPointLight retval = new PRCPointLight();
            // The base fields come before the point-light fields in the stream, so this call must
            // run first.
            retval.ReadBase(reader);
            double x = reader.ReadDouble();
            double y = reader.ReadDouble();
            double z = reader.ReadDouble();
            retval.Location = new BBVector3(x, y, z);
            // The three factors follow the location in this exact order. A default-constructed
            // light sits at the origin with all three factors at 0.
            retval.ConstantAttenuationFactor = reader.ReadDouble();
            retval.LinearAttenuationFactor = reader.ReadDouble();
            retval.QuadAttenuationFactor = reader.ReadDouble();
            return retval;
        }
    }
}
