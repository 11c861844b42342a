/*
 * Reads a parameterized profile definition, which adds a two-dimensional placement to the
 * attributes inherited from IfcProfileDef. It resolves that placement when it was given as a
 * reference. An optional token gives null, a reference gives a placeholder, and a type name or a
 * list gives a fully read object.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcParameterizedProfileDef : IfcProfileDef
    {
        //*** CONSTRUCTORS ***
        #region Constructors

        public IfcParameterizedProfileDef(int index = -1)
           : base(index)
        {}

        public IfcParameterizedProfileDef(Data.IFCObjectReference objectReference)
           : base(objectReference)
        {}

        #endregion

        //*** MEMBERS DECLARATION ***
        #region Members Declaration

        public IfcAxis2Placement2D Position { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Inherited profile attributes are read first, so Position is taken from the token
            // after the last of them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Position = (IfcAxis2Placement2D)IfcAxis2Placement2D.GenerateIfcAxis2Placement2DFromEntityTokenList(entityTokens, ref position);
        }
        #endregion
        
        //*** STATIC METHOD ***
        #region Static Method

        public static Base.IFCBasicObject GenerateIfcParameterizedProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // A match consumes the type name. A reference returns a placeholder without reading
            // any list, and any other token is tried as the list itself.
            if (strConcept == "IFCPARAMETERIZEDPROFILEDEF")
                position++;
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcParameterizedProfileDef(new Data.IFCObjectReference(refIndex));
                }
            }

            IFCEntityTokenList subTokens = entityTokens[position] as IFCEntityTokenList;
            // When no list is found, null is returned and the caller's position is left on that
            // token.
            if (subTokens == null)
                return null;

            IfcParameterizedProfileDef ifcObject = new IfcParameterizedProfileDef(index);
            position++;
            int i = 0;
            // Members are read with their own cursor, while the caller's position has already
            // stepped past the list.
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

            // Attributes handled by IfcProfileDef are resolved before Position.
            base.ResolveReferences(objectDictionary);
            int nIndex = 0;

            if ((Position != null) && Position.IsReference())
            {
                nIndex = Position.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    // A plain reference takes the dictionary object when it is an
                    // IfcAxis2Placement2D and null otherwise. A select placeholder is rebuilt with
                    // the referenced index and resolves itself. An index missing from the
                    // dictionary sets Position to null.
                    if (!Position.IsSelectType())
                        Position = objectDictionary[nIndex] as IfcAxis2Placement2D;
                    else
                    {
                        Position = new IfcAxis2Placement2D(nIndex);
                        Position.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Position = null;
            }
        }

        #endregion
    }
}
