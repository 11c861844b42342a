/*
 * Loop segment that starts from one vertex index; it adds nothing to the base list except its own
 * text form.
 */
namespace Mirilix.NORTEVEX.Meshing.ParameterizedLoops
{
    public class DegenerateSegment : ALoopSegment
    {
        public DegenerateSegment(int pIndex, ParameterizedLoop pLoop)
            : base(pIndex, pLoop) { }

        public override string ToString()
        {
            return "DegenerateSegment[ " + m_oList.Count + "]<" +
                m_oList.First.Value + "-" + m_oList.Last.Value + ">"; ;
        }
    }
}
