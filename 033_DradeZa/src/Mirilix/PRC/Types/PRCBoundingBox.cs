/*
 * Stores two corner vectors exactly as given, without comparing them. Read takes Min then Max
 * between the reader's Indent and Dedent calls, and Write emits them in that same order, so the
 * two stay in step.
 */
using Mirilix.PRC.Types.Misc;

namespace Mirilix.PRC.Types
{
    public class PRCBoundingBox
    {
        protected PRCVector3d m_oMinCorner;

        protected PRCVector3d m_oMaxCorner;

        public PRCVector3d MinCorner
        {
            get
            {
                return this.m_oMinCorner;
            }
            set
            {
                this.m_oMinCorner = value;
            }
        }

        public PRCVector3d MaxCorner
        {
            get
            {
                return this.m_oMaxCorner;
            }
            set
            {
                this.m_oMaxCorner = value;
            }
        }

        public PRCBoundingBox(PRCVector3d pMinCorner, PRCVector3d pMaxCorner)
        {
            this.m_oMinCorner = pMinCorner;
            this.m_oMaxCorner = pMaxCorner;
        }

        public static PRCBoundingBox Read(PRCReader prcReader)
        {
            prcReader.Indent("BoundingBox");
            PRCVector3d min = PRCVector3d.Read(prcReader, "Min");
            PRCVector3d max = PRCVector3d.Read(prcReader, "Max");
            prcReader.Dedent("BoundingBox");
            return new PRCBoundingBox(min, max);
        }

        /// <summary>
        /// Writes only the two vectors, with no section markers; swapping the two calls would
        /// exchange the corners on the next Read.
        /// </summary>
        public void Write(PRCWriter pWriter)
        {
            PRCVector3d minCorner = this.MinCorner;
            minCorner.Write(pWriter);
            this.MaxCorner.Write(pWriter);
        }
    }
}
