/*
 * Represents a triangle face as three corner index records plus a face-level attribute index. The
 * constructor fills every slot with a fresh TriangleCorner, and ToString joins the three corner
 * strings with " | ".
 */
namespace Mirilix.NORTEVEX.Meshing {
    public class TriangleFace {

        private TriangleCorner[] _corners;
        private int _attributeIndex;

        public TriangleCorner[] Corners {
            get { return this._corners; }
            set { _corners = value; }
        }

        public int AttributeIndex {
            get { return this._attributeIndex; }
            set { _attributeIndex = value; }
        }

        public TriangleFace() {
            Corners = new TriangleCorner[3];
            for ( int i = 0; i < 3; i++ ) {
                Corners[i] = new TriangleCorner();
            }
        }

        public override string ToString() {
            string result = "";
            // No separator follows the last corner, so the text always contains exactly two
            // separators.
            for ( int i = 0; i < 3; i++ ) {
                result += Corners[i].ToString();
                if ( i < 2 )
                    result += " | ";
            }
            return result;
        }
        
    }
}
