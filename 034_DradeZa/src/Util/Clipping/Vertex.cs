/*
 * Holds one point of a clipping outline in a LinkedList<Vertex>, together with the per-vertex
 * state the Polyline clipper reads and writes. That state covers its path role, whether it is an
 * inserted crossing, its Alpha, the Entry and Checked flags, and a Neighbor node. Setting Checked
 * also sets it on the Neighbor, so two linked vertices are consumed together. Perturb moves a
 * point by a small random offset scaled to its magnitude, using the Log10, Pow10 and PerturbFactor
 * helpers.
 */
namespace DradeZa.Util.Clipping
{
	using System;
	using System.Collections.Generic;
    
    using Mirilix.Core.Graphics;

	/// <summary>
	/// Vertex structure holds intersection information
	/// </summary>
	public class Vertex
	{
        private static readonly Random RANDOM = new Random();

        /// <summary>
        /// Offsets start this many decades below the magnitude that Log10 measures, e.g. 10^-1 for
        /// a measure near 1000.
        /// </summary>
        private const int PERTURB_START_DEPTH = 4;

        private float m_fX;
        private float m_fY;
        private bool m_bIntersect;
        private LinkedListNode<Vertex> m_oNeighbor;
        private VertexPathType m_ePathType;
        /// <summary>
        /// Set only through the constructor; ClipX passes the first distance returned by Intersect.
        /// </summary>
        private double m_fAlpha;
        private bool m_bEntry;
        private bool m_bChecked;
        private bool m_bPerturbed;

        public Vertex(BBPointF pPoint, VertexPathType pPathType)
        {
            m_fX = pPoint.X;
            m_fY = pPoint.Y;
            m_bIntersect = false;
            m_oNeighbor = null;
            m_fAlpha = 0;
            // Entry defaults to true; ClipX overwrites it only on crossings.
            m_bEntry = true;
            m_bChecked = false;
            m_bPerturbed = false;
            m_ePathType = pPathType;
        }

        /// <summary>
        /// Copies every field, including the Neighbor reference, so a clone still points at the
        /// original's neighbour node.
        /// </summary>
        protected Vertex(Vertex pClone)
        {
            m_fX = pClone.m_fX;
            m_fY = pClone.m_fY;
            m_bIntersect = pClone.m_bIntersect;
            m_oNeighbor = pClone.m_oNeighbor;
            m_fAlpha = pClone.m_fAlpha;
            m_bEntry = pClone.m_bEntry;
            m_bChecked = pClone.m_bChecked;
            m_ePathType = pClone.m_ePathType;
            m_bPerturbed = pClone.m_bPerturbed;
        }

        internal Vertex(BBPointF pPoint, bool pIntersect, double pAlpha, VertexPathType pPathType)
        {
            m_fX = pPoint.X;
            m_fY = pPoint.Y;
            m_bIntersect = pIntersect;
            m_oNeighbor = null;
            m_fAlpha = pAlpha;
            m_bEntry = true;
            m_bChecked = false;
            m_ePathType = pPathType;
            m_bPerturbed = false;
        }

        public virtual Vertex Clone()
        {
            return new Vertex(this);
        }

        public bool Intersect
        {
            get { return m_bIntersect; }
            set { m_bIntersect = value; }
        }

        public LinkedListNode<Vertex> Neighbor
        {
            get { return m_oNeighbor; }
            set { m_oNeighbor = value; }
        }

        public double Alpha
        {
            get { return m_fAlpha; }
        }

        public bool Entry
        {
            get { return m_bEntry; }
            set { m_bEntry = value; }
        }

        public bool Checked
        {
            get { return m_bChecked; }
            // The inequality test ends the mutual recursion: A sets B, B finds A already equal and
            // stops.
            set 
            { 
                m_bChecked = value;

                //Mark the neighbor as checked as well
                if (m_oNeighbor != null && m_oNeighbor.Value.Checked != value)
                    m_oNeighbor.Value.Checked = value;
            }
        }

        public VertexPathType PathType
        {
            get { return m_ePathType; }
            internal set { m_ePathType = value; }
        }

        /// <summary>
        /// True only for crossings that have not yet been walked.
        /// </summary>
        public bool Remaining
        {
            get { return m_bIntersect && !m_bChecked; }
        }

        public float X
        {
            get { return m_fX; }
            set { m_fX = value; }
        }

        public float Y
        {
            get { return m_fY; }
            set { m_fY = value; }
        }

        public BBPointF ToPointF()
        {
            return new BBPointF(m_fX, m_fY);
        }

        #region --- Public Methods ---

        public override string ToString()
        {
            var oBuilder = new System.Text.StringBuilder();
            oBuilder.Append(this.ToPointF().ToString());
            oBuilder.Append(' ');

            switch (m_ePathType)
            {
                case VertexPathType.Start:
                    oBuilder.Append("Start");
                    break;
                case VertexPathType.Close:
                    oBuilder.Append("Close");
                    break;
                case VertexPathType.Line:
                    oBuilder.Append("Line");
                    break;
                case VertexPathType.BezierSpline:
                    oBuilder.Append("Bezier");
                    break;
                default:
                    break;
            }

            oBuilder.Append(" :");

            if (m_bIntersect)
                oBuilder.Append(" Intersect");

            if (m_bEntry)
                oBuilder.Append(" Entry");

            if (m_bChecked)
                oBuilder.Append(" Checked");
            
            return oBuilder.ToString();
        }

        public float Distance(Vertex pVertex)
        {
            return GraphicUtil.LineLength(this.ToPointF(), pVertex.ToPointF());
        }

        #endregion

        #region --- Perturb ---

        /// <summary>
        /// Rounds the magnitude to its nearest power of ten, with cut-offs at 5 times each power.
        /// For example, 300 gives 2 and 600 gives 3. Zero gives 0, and values outside the table
        /// fall back to Math.Log10 plus 0.5, truncated toward zero.
        /// </summary>
        private int Log10(float p)
        {
            p = Math.Abs(p);

            if (BBMath.IsZero(p)) return 0;

            if (p > 500000)		  return (int)(Math.Log10(p) + 0.5);
            else if (p > 50000)   return 5;
            else if (p > 5000)    return 4;
            else if (p > 500)     return 3;
            else if (p > 50)      return 2;
            else if (p > 5)       return 1;
            else if (p > 0.5f)    return 0;
            else if (p > 0.05f)   return -1;
            else if (p > 0.005f)  return -2;
            else if (p > 0.0005f) return -3;
            else if (p > 0.00005f) return -4;
            else if (p > 0.000005f) return -5;
            else return (int)(Math.Log10(p) + 0.5);
        }

        /// <summary>
        /// Table lookup of 10 to the given power for -5 through 7, with Math.Pow for anything else.
        /// </summary>
        private float Pow10(int pExp)
        {
            switch (pExp)
            {
                case -5: return 0.00001f;
                case -4: return 0.0001f;
                case -3: return 0.001f;
                case -2: return 0.01f;
                case -1: return 0.1f;
                case 0: return 1f;
                case 1: return 10f;
                case 2: return 100f;
                case 3: return 1000f;
                case 4: return 10000f;
                case 5: return 100000f;
                case 6: return (float)1e+06;
                case 7: return (float)1e+07;
                default: return (float)(Math.Pow(10, pExp));
            }
        }

        /// <summary>
        /// Scales 10^(Log10(p) - 4) by a band chosen by pPower. pPower 0 gives the exact power, and
        /// 1 to 5 give the random ranges noted, some of them negative. pPower 6 and above, or a
        /// negative value, shifts the exponent by pPower - 5, so each further step is ten times
        /// larger.
        /// </summary>
        private float PerturbFactor(float p, int pPower)
        {
            int i = Log10(p) - PERTURB_START_DEPTH;

            switch (pPower)
            {
                case 0: return Pow10(i);
                case 1: return Pow10(i) * (0.5f + (float)RANDOM.NextDouble() * 0.5f);       // 0.5 - 1
                case 2: return Pow10(i) * (-0.5f + (float)RANDOM.NextDouble() * -0.5f);       // -0.5 - -1
                case 3: return Pow10(i) * (1f + (float)RANDOM.NextDouble() * 0.5f);             // 1 - 1.5
                case 4: return Pow10(i) * (1f + (float)RANDOM.NextDouble());                   // 1 - 2
                case 5: return Pow10(i) * (-1f + -(float)RANDOM.NextDouble());                 // -1 - -2
                default: return Pow10(i + pPower - 5) * (0.5f + (float)RANDOM.NextDouble() * 0.5f);
            }
        }

        /// <summary>
        /// Nudges both coordinates with separate random draws, using p as the magnitude; p mixes
        /// this point's coordinates with its distance to pVertex. If float rounding swallows the
        /// offset, pPower grows and the loop retries with a larger step. Example: at (1000, 200)
        /// beside (1010, 200), p = 1210, Log10 gives 3, and pPower 0 adds 0.1 to each coordinate.
        /// </summary>
        public void Perturb(Vertex pVertex, int pPower)
        {
            m_bPerturbed = true;

            float fXStart = m_fX;
            float fYStart = m_fY;

            do
            {
                float p = m_fX + m_fY + Math.Abs(m_fX - pVertex.m_fX) + Math.Abs(m_fY - pVertex.m_fY);

                m_fX += PerturbFactor(p, pPower);
                m_fY += PerturbFactor(p, pPower);

                ++pPower;

            } while (m_fX == fXStart && m_fY == fYStart);
        }

        #endregion

        #region --- Reset ---
        /// <summary>
        /// Does nothing for plain vertices; VertexStart overrides it to clear its figure flag.
        /// </summary>
        public virtual void Reset()
        {
        }

        #endregion
	}
}
