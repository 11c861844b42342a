/*
 * Defines a class whose constructor accepts two meshes, each given as a position list and an index
 * list.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.BooleanOps
{
    public class BooleanOperator
    {
        private List<PolyFace> mFaces;

       public BooleanOperator(List<BBVector3> pSrcPositions, List<int> pSrcIndices, List<BBVector3> pCutPositions, List<int> pCutIndices)
       {

       }
          
    }

}
