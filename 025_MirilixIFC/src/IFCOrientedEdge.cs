/*
 * Reads an oriented edge, pairing an edge with a boolean orientation, from a token stream and
 * resolves its edge reference afterwards. The generator returns either a reference placeholder or
 * an object parsed from the attribute list. In that list the inherited edge attributes come first,
 * then the edge element, then the flag. Only EdgeElement takes part in reference resolution;
 * Orientation is a plain value set during parsing.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcOrientedEdge : IfcEdge
    {
        //*** CONSTRUCTORS ***
        #region Constructors

        public IfcOrientedEdge(int index = -1)
           : base(index)
        {}

        public IfcOrientedEdge(Data.IFCObjectReference objectReference)
           : base(objectReference)
        {}

        #endregion

        //*** MEMBERS DECLARATION ***
        #region Members Declaration

        public IfcEdge EdgeElement { get; set; }
        public bool    Orientation { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The attributes inherited from IfcEdge are consumed first, so EdgeElement and
            // Orientation come from the tokens after them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            EdgeElement = (IfcEdge)IfcEdge.GenerateIfcEdgeFromEntityTokenList(entityTokens, ref position);
            // Orientation is a bool with no reference form, so ResolveReferences leaves it as
            // parsed.
            Orientation = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
        }

        #endregion

        //*** STATIC METHOD ***
        #region Static Method

        public static Base.IFCBasicObject GenerateIfcOrientedEdgeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string strBuffer = entityTokens[position].EntityTokenBuffer;
            string strConcept = IFCDataTransformation.GetType(strBuffer);
            // Matching the type name steps on to the attribute list. Other tokens are checked for
            // a reference and are otherwise tried as the list themselves.
            if (strConcept == "IFCORIENTEDEDGE")
                position++;
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcOrientedEdge(new Data.IFCObjectReference(refIndex));
                }
            }

            IFCEntityTokenList subTokens = entityTokens[position] as IFCEntityTokenList;
            if (subTokens == null)
                return null;

            IfcOrientedEdge ifcObject = new IfcOrientedEdge(index);
            position++;
            int i = 0;
            ifcObject.GenerateMembersFromEntityTokens(subTokens.Children, ref i);
            return ifcObject;
        }
        
        #endregion
        //*** METHODS ***
        #region Methods

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
            int nIndex = 0;

            if ((EdgeElement != null) && EdgeElement.IsReference())
            {
                nIndex = EdgeElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    // A select-type placeholder is rebuilt as a plain IfcEdge carrying the
                    // referenced index, which then resolves its own attributes. An index missing
                    // from the dictionary leaves EdgeElement null.
                    if (!EdgeElement.IsSelectType())
                        EdgeElement = objectDictionary[nIndex] as IfcEdge;
                    else
                    {
                        EdgeElement = new IfcEdge(nIndex);
                        EdgeElement.ResolveReferences(objectDictionary);
                    }
                }
                else
                    EdgeElement = null;
            }
        }

        #endregion
    }
}
