/*
 * Stores a 3D box as six doubles, an L-prefixed and an H-prefixed value for each axis, mapped to
 * short BSON element names.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Bim
{
    public class BoundingBox3D
    {
        
        [BsonElement("lx")]
        public double Lx { get; set; }
        
        [BsonElement("ly")]
        public double Ly { get; set; }
        
        [BsonElement("lz")]
        public double Lz { get; set; }
        
        [BsonElement("hx")]
        public double Hx { get; set; }
        
        [BsonElement("hy")]
        public double Hy { get; set; }
        
        [BsonElement("hz")]
        public double Hz { get; set; }

        /// <summary>
        /// Leaves all six values at zero, so an instance built without arguments is a box with no
        /// extent at the origin.
        /// </summary>
        public BoundingBox3D() {
            Lx = 0;
            Ly = 0;
            Lz = 0;
            Hx = 0;
            Hy = 0;
            Hz = 0;
        }
        
        /// <summary>
        /// Assigns the values in argument order; nothing checks that each H value is at least its
        /// matching L value.
        /// </summary>
        public BoundingBox3D( double lx, double ly, double lz, double hx, double hy, double hz) {
            this.Lx = lx;
            this.Ly = ly;
            this.Lz = lz;
            this.Hx = hx;
            this.Hy = hy;
            this.Hz = hz;
        }
    }
}
