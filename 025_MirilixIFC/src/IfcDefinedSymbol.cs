/*
 * Parses an entity with a symbol definition, held as a select of possible symbol kinds, and a 2D
 * transformation target, on top of the members read by IfcGeometricRepresentationItem. The static
 * generator returns a reference placeholder or builds the object from a nested token list, and
 * GenerateMembersFromEntityTokens reads base members, then the definition, then the target on one
 * shared position. ResolveReferences then replaces any placeholder member with the dictionary
 * object at its index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    //============================================================
    // Entity IfcDefinedSymbol
    //============================================================
    public class IfcDefinedSymbol : IfcGeometricRepresentationItem
    {
        #region Constructor/Destructor
        public IfcDefinedSymbol(int index = -1) : base(index)
        {
        }
        public IfcDefinedSymbol(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Properties
        public IfcDefinedSymbolSelect Definition { get; set; }
        public IfcCartesianTransformationOperator2D Target { get; set; }
        #endregion
        #region Other methods
        /// <summary>
        /// Order matters: the definition generator has to consume its tokens before the target
        /// generator reads from the position it leaves behind.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Definition = (IfcDefinedSymbolSelect)IfcDefinedSymbolSelect.GenerateIfcDefinedSymbolSelectFromEntityTokenList(entityTokens, ref position, -1);
            Target = (IfcCartesianTransformationOperator2D)IfcCartesianTransformationOperator2D.GenerateIfcCartesianTransformationOperator2DFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// After null, end-of-list and optional-marker checks, a reference token becomes a
        /// placeholder. Otherwise the attribute list sits either after an IFCDEFINEDSYMBOL type
        /// token or at the current position. Position ends two tokens on in the first case and one
        /// in the second, since the children are read with their own counter.
        /// </summary>
        public static IFCBasicObject GenerateIfcDefinedSymbolFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            // If it is a member of a select type, the type with be attached,
            // otherwise, it starts at the list, so we need to enter the list
            string entityToken = entityTokens[position].EntityTokenBuffer;
            string typeToken = IFCDataTransformation.GetType(entityToken);
            if (typeToken == "IFCDEFINEDSYMBOL")
                position++;
            else
            {
                // Check whether it is a reference.
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcDefinedSymbol(new IFCObjectReference(iReferenceIndex));
                }
            }
            IFCEntityTokenList listToken = entityTokens[position] as IFCEntityTokenList;
            // A missing list yields null even though position may already have moved past a type
            // token.
            if (listToken == null)
                return null;
            IfcDefinedSymbol obj = new IfcDefinedSymbol(index);
            position++;
            int iPos = 0;
            obj.GenerateMembersFromEntityTokens(listToken.Children, ref iPos);
            return obj;
        }

        /// <summary>
        /// Placeholders are resolved member by member; a reference index absent from the
        /// dictionary, or an entry the as cast rejects, leaves that member null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int ii = 0;
            if (Definition != null && Definition.IsReference())
            {
                ii = Definition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(ii))
                {
                    // A definition placeholder that is itself a select is recreated with the
                    // reference index as its own index and resolved recursively, so the select
                    // chooses its alternative from the dictionary entry.
                    if (Definition.IsSelectType())
                    {
                        Definition = new IfcDefinedSymbolSelect(ii);
                        Definition.ResolveReferences(objectDictionary);
                    }
                    else
                        Definition = objectDictionary[ii] as IfcDefinedSymbolSelect;
                }
                else
                    Definition = null;
            }

            if (Target != null && Target.IsReference())
            {
                ii = Target.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(ii))
                {
                    // The same rule applies to the target; when it is not a select, the dictionary
                    // entry is used directly if it is the expected operator type.
                    if (Target.IsSelectType())
                    {
                        Target = new IfcCartesianTransformationOperator2D(ii);
                        Target.ResolveReferences(objectDictionary);
                    }
                    else
                        Target = objectDictionary[ii] as IfcCartesianTransformationOperator2D;
                }
                else
                    Target = null;
            }
        }
        #endregion
    }
}
