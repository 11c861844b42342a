/*
 * Loop segment that starts with a single vertex index and adds nothing to the base behaviour
 * beyond a ToString naming its count and end indices.
 */
namespace Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops
{
    public class DegenerateSegment : ALoopSegment
    {
        public DegenerateSegment(int pIndex, ParameterizedLoop pLoop)
            : base(pIndex, pLoop)
        {

        }

        public override string ToString()
        {
            return "DegenerateSegment[ " + this.m_oList.Count + "]<" + this.m_oList.First.Value + "-" + this.m_oList.Last.Value + ">";
        }
    }
}
