/*
 * Records the indices that one triangle corner uses: position, normal, diffuse, attribute, and
 * four texture-coordinate slots. Both constructors give the corner its own four-slot texture
 * array. The copy constructor copies position, normal, diffuse and the four texture indices, while
 * AttributeIndex stays at its default of 0.
 */
namespace Mirilix.NORTEVEX.Meshing {
    public class TriangleCorner {
        private uint _normalIndex;
        private uint[] _textureIndex;
        private uint _positionIndex;
        private uint _diffuseIndex;
        private int _attributeIndex;

        public uint NormalIndex {
            get { return this._normalIndex; }
            set { _normalIndex = value; }
        }

        public uint[] TextureIndex {
            get { return this._textureIndex; }
            set { _textureIndex = value; }
        }

        public uint PositionIndex {
            get { return this._positionIndex; }
            set { _positionIndex = value; }
        }

        public uint DiffuseIndex {
            get { return this._diffuseIndex; }
            set { _diffuseIndex = value; }
        }

        public int AttributeIndex {
            get { return this._attributeIndex; }
            set { _attributeIndex = value; }
        }

        public TriangleCorner() {
            TextureIndex = new uint[4];
        }

        public TriangleCorner( TriangleCorner pOther ) {
            TextureIndex = new uint[4];
            PositionIndex = pOther.PositionIndex;
            NormalIndex = pOther.NormalIndex;
            DiffuseIndex = pOther.DiffuseIndex;
            // Reads exactly four entries, so the source's TextureIndex must have at least four.
            for ( int i = 0; i < 4; i++ ) {
                TextureIndex[i] = pOther.TextureIndex[i];
            }
        }

        public override string ToString() {
            // Leaves out the texture and attribute indices, giving text such as "P:5 N:2 D:0".
            return "P:" + PositionIndex + " N:" + NormalIndex + " D:" + DiffuseIndex;          
        }
    }
}
