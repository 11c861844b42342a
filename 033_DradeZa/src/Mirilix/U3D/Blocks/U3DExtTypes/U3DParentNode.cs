using System;
using Mirilix.U3D;
using SlimDX;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Parent node for the parent tree. This data structure is contained 
    /// in both Model Blocks and Node Blocks
    /// </summary>
    public class U3DParentNode
    {
        /// <summary>
        /// Name of the node
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Transformation of the node, which describes the translation, rotation or scale 
        /// to be applied to the node
        /// </summary>
        public Matrix Matrix
        {
            get
            {
                return m_oMatrix;
            }
            set
            {
                m_oMatrix = value;
            }
        }
        protected Matrix m_oMatrix;


        public U3DParentNode( string name )
        {
            Name = name;
            this.Matrix = new Matrix();

            //Identity matrix
            m_oMatrix.M11 = 1.0f;
            m_oMatrix.M22 = 1.0f;
            m_oMatrix.M33 = 1.0f;
            m_oMatrix.M44 = 1.0f;
        }

        internal U3DParentNode( U3DBlock pU3DBlock )
        {
            Name = pU3DBlock.ReadString();
            Matrix = U3DMatrix.Read( pU3DBlock );
        }

        public void Write( IU3DWriter writer )
        {
            writer.WriteString( Name );
            U3DMatrix.Write( Matrix, writer );
        }

        public int GetSize()
        {
            int lSize = 2; // Size of the string length
            if( Name != null )
            {
                lSize += Name.Length; // Size of the String
            }
            lSize += 64; // Size of a matrix (4x4 floatint)
            return lSize;
        }

        public override string ToString()
        {
            return Name;
        }

    }
}
