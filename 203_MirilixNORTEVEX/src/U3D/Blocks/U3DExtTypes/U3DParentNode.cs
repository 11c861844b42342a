using System;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{

    /// <summary>
    /// Encapsulation of a U3DParentNode that is found in multiple modifier chains in a U3D file.
    /// </summary>
    public class U3DParentNode
    {
        /************************************ Members ************************************/

        protected BBMatrix44 m_oMatrix = new BBMatrix44();

        private String m_strName;

        public String Name { get { return m_strName; } private set { m_strName = value; } }

        public BBMatrix44 Matrix { get { return m_oMatrix; } set { this.m_oMatrix = value; } }

        /************************************ Constructors ************************************/
        /// <summary>
        /// Create a new instance of this class.
        /// </summary>
        /// <param name="name">The name given to the parent node</param>
        public U3DParentNode(String name)
        {
            this.Name = name;
            m_oMatrix.M11 = m_oMatrix.M22 = m_oMatrix.M33 = m_oMatrix.M44 = 1;
        }

        /// <summary>
        /// Create a new instance of this class
        /// </summary>
        /// <param name="name">The name given to the parent node</param>
        /// <param name="pMatrix">The matrix transforms applied to the node.</param>
        public U3DParentNode(String name, BBMatrix44 pMatrix)
        {
            this.Name = name;
            m_oMatrix = pMatrix;
        }

        /// <summary>
        /// Create an instance of this class by loading it from  
        /// a U3D block read from file.
        /// </summary>
        /// <param name="pU3DBlock">The block to use</param>
        internal U3DParentNode(U3DBlock pU3DBlock)
        {
            this.Name = pU3DBlock.ReadString();
            this.Matrix = U3DMatrix.Read(pU3DBlock);
        }

        /// <summary>
        /// Write the parent node to file
        /// </summary>
        /// <param name="writer">The writer to use</param>
        public void Write(IU3DWriter writer)
        {
            writer.WriteString(this.Name);
            U3DMatrix.Write(this.Matrix, writer);
        }

        /// <summary>
        /// The size of the class in bytes
        /// </summary>
        /// <returns>the require size</returns>
        public int GetSize()
        {
            int nSize = 2;
            if (Name != null)
                nSize += Name.Length;
            nSize += 64;
            return nSize;
        }


        public override string ToString()
        {
            return Name;
        }
    }
}
