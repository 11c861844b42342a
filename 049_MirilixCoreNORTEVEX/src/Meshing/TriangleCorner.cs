/*
 * Holds per-corner index data for an output triangle: position, normal, diffuse and attribute
 * indices plus four texture indices. TriangleFace groups three corners and carries a face
 * attribute.
 */
using System;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    public class TriangleCorner
    {
        
        public UInt32 NormalIndex { get; set; }
        public UInt32[] TextureIndex { get; set; }
        public UInt32 PositionIndex {get;set;}
        public UInt32 DiffuseIndex { get; set; }
        public int AttributeIndex { get; set; }
        
        public TriangleCorner()
        {
            this.TextureIndex = new UInt32[4];
        }

        /// <summary>
        /// Copies into a fresh four-slot array, so the copy's texture indices change independently;
        /// pOther needs at least four texture entries, and AttributeIndex is not copied and stays
        /// 0.
        /// </summary>
        public TriangleCorner(TriangleCorner pOther)
        {
            this.TextureIndex = new UInt32[4];

            this.PositionIndex = pOther.PositionIndex;
            this.NormalIndex = pOther.NormalIndex;
            this.DiffuseIndex = pOther.DiffuseIndex;
            for(int i = 0; i < 4; ++i)
            {
                this.TextureIndex[i] = pOther.TextureIndex[i];   
            }
        }

        /// <summary>
        /// Leaves out the texture and attribute indices.
        /// </summary>
        public override string ToString()
        {
            return "P:" + this.PositionIndex +
                " N:" + this.NormalIndex +
                " D:" + this.DiffuseIndex;
        }
    }

    public class TriangleFace
    {
        public TriangleCorner[] Corners { get; set; }
        public int AttributeIndex { get; set; }
        public TriangleFace()
        {
            // Each corner is created up front, so Corners has no null entries after construction.
            this.Corners = new TriangleCorner[3];
            for (int i = 0; i < 3; ++i)
            {
                this.Corners[i] = new TriangleCorner();
            }
        }

        public override string ToString()
        {
            string tmp = "";
            for (int i = 0; i < 3; ++i)
            {
                tmp += this.Corners[i].ToString();
                if (i < 2) tmp += " | ";
            }
            return tmp;
        }
        
    }
}
