/*
 * Groups the corners that meet at one vertex-buffer index by how close their normals are. A corner
 * joins this group when its normal's dot product with the first corner's normal reaches the
 * threshold. Otherwise it passes to a chained SharedCorner with the same index, and that one
 * repeats the test. Each group then gives one averaged, normalized normal.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX;

namespace Mirilix.Framework.View.BB3D
{
    public class SharedCorner
    {
        private int m_iOriginalVBIndex;
        private List<Corner> m_aoCorner;
        private SharedCorner m_oSharedCorner;

        public SharedCorner(int pOriginalVBIndex)
        {
            m_iOriginalVBIndex = pOriginalVBIndex;
            m_aoCorner = new List<Corner>();
        }
        public Int32 OriginalVBIndex { get { return m_iOriginalVBIndex; } }
        /// <summary>
        /// An empty group gives the zero vector. All counts of two or more reduce to the same
        /// normalized average.
        /// </summary>
        public BBVector3 Normal
        {
            get
            {                
                int iCount = m_aoCorner.Count;
                switch(iCount)
                {
                    case 0: return BBVector3.Zero;
                    case 1: return m_aoCorner[0].Normal;
                    // With two or more corners the average is normalized to unit length.
                    case 2: return BBVector3.Normalize((m_aoCorner[0].Normal + m_aoCorner[1].Normal) / 2.0);
                    case 3: return BBVector3.Normalize((m_aoCorner[0].Normal + m_aoCorner[1].Normal + m_aoCorner[2].Normal) / 3.0);
                    case 4: return BBVector3.Normalize((m_aoCorner[0].Normal + m_aoCorner[1].Normal + m_aoCorner[2].Normal + m_aoCorner[3].Normal) / 4.0);
                    default:
                        {
                            BBVector3 oNormal = BBVector3.Zero;
                            foreach(Corner c in m_aoCorner)
                            {
                                oNormal += c.Normal;
                            }
                            oNormal /= (double)m_aoCorner.Count;
                            oNormal.Normalize();
                            return oNormal;
                        }
                }
            }
        }
        public List<Corner> Corners { get { return m_aoCorner; } }

        public struct Corner
        {
            public int IBIndex;
            public BBVector3 Normal;
        }
        /// <summary>
        /// The threshold is compared with a dot product, so for unit normals it acts as a cosine.
        /// For example, 0.5 admits normals within 60° of the first corner. Later corners are tested
        /// only against the first corner, not against the average.
        /// </summary>
        internal void AddCorner(int pIndex, BBVector3 pNormal, float pfMinAngle)
        {
            if(m_aoCorner.Count == 0)
            {
                m_aoCorner.Add(new Corner() { IBIndex = pIndex, Normal = pNormal });
                return;
            }
            Corner c = m_aoCorner[0];
            if(BBVector3.Dot(c.Normal, pNormal) >= pfMinAngle)
            {
                m_aoCorner.Add(new Corner() { IBIndex = pIndex, Normal = pNormal });
            }
            else
            {
                if(m_oSharedCorner == null) { m_oSharedCorner = new SharedCorner(m_iOriginalVBIndex); }
                m_oSharedCorner.AddCorner(pIndex, pNormal, pfMinAngle);
            }
        }
        public SharedCorner GetSharedcornerFriend() { return m_oSharedCorner; }
    }
}
