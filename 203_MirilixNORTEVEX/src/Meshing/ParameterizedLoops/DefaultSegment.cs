namespace Mirilix.NORTEVEX.Meshing.ParameterizedLoops
{
    /// <summary>
    /// A DefaultSegment is used initially during creation of a ParameterizedLoop.
    /// It is simply just added on as vertices are discovered,
    /// but they will eventually be spliced out and turned into other types of segments
    /// through the steps of analysing a ParameterizedLoop.
    /// </summary>
    public class DefaultSegment : ALoopSegment
    {
        public DefaultSegment(int pIndex, ParameterizedLoop pLoop)
            : base(pIndex, pLoop) { }

        public override string ToString()
        {
            return "DefaultSegment[ " + m_oList.Count + "]<" +
                m_oList.First.Value + "-" + m_oList.Last.Value + ">"; ;
        }
    }
}
