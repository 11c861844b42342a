/*
 * A loop segment that starts from one point index and is built and extended just as the base class
 * does.
 */
namespace Mirilix.Util._3D.ParameterizedLoops
{
    public class DegenerateSegment : ALoopSegment
    {
        public DegenerateSegment(int pIndex, ParameterizedLoop pLoop) : base(pIndex, pLoop) {
        }

        public override string ToString()
        {
            return "DegenerateSegment[ " + m_oList.Count + "]<" + m_oList.First.Value + "-" + m_oList.Last.Value + ">";
        }
    }
}
