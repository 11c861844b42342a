/*
 * Holds a document trailer together with a revision number; the constructor sets both and they are
 * exposed read-only.
 */
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;

namespace DradeZa
{
    internal class RevisionItem
    {
        private Trailer m_oRevTrailer;
        private int m_iRevNumver;

        public RevisionItem(Trailer pCurrentTrailer, int pRevNumber)
        {
            m_oRevTrailer = pCurrentTrailer;
            m_iRevNumver = pRevNumber;
        }

        public int RevNumber
        {
            get { return m_iRevNumver; }
        }

        internal Trailer CurrentTrailer
        {
            get { return m_oRevTrailer; }
        }
    }
}
