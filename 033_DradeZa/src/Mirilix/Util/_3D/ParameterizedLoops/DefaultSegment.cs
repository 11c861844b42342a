/*
 * A loop segment that starts from one point index and, through the base AddVertex, appends later
 * points at its end.
 */
namespace Mirilix.Util._3D.ParameterizedLoops
{
    public class DefaultSegment : ALoopSegment
    {
        public DefaultSegment(int pIndex, ParameterizedLoop pLoop)
            : base(pIndex, pLoop) {
        }

        public override string ToString()
        {
            return "DefaultSegment[ " + m_oList.Count + "]<" + m_oList.First.Value + "-" + m_oList.Last.Value + ">";
        }
    }
}
