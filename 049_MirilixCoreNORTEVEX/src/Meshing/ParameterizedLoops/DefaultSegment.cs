/*
 * Loop segment that starts holding the single vertex index given to its constructor and keeps the
 * base append behaviour; ToString reports its count and end indices.
 */
namespace Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops
{
    public class DefaultSegment : ALoopSegment
    {
        public DefaultSegment(int pIndex, ParameterizedLoop pLoop) 
            : base(pIndex, pLoop)
        {
        }

        public override string ToString()
        {
            return "DefaultSegment[ " + this.m_oList.Count + "]<" + this.m_oList.First.Value + "-" + this.m_oList.Last.Value + ">";
        }
    }
}
