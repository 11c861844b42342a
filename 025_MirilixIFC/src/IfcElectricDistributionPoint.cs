/*
 * Parses an electric distribution point entity from tokens and later replaces its reference
 * placeholders with the real objects. Parsing runs in two layers: the static factory finds the
 * entity's attribute list, and the protected override fills members from the list's children. The
 * override calls the base class first, so inherited attributes are consumed before this type's two
 * own attributes. ResolveReferences must run after all objects are in the index dictionary,
 * because until then either member may be only a reference holder.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcElectricDistributionPoint : IfcFlowController
    {
        public IfcElectricDistributionPoint(int index = -1) : base(index)
        {
        }

        public IfcElectricDistributionPoint(IFCObjectReference objectReference) : base(objectReference)
        {

        }

        /// <summary>
        /// Null when the attribute was optional and omitted, or when resolution found no matching
        /// object.
        /// </summary>
        public IfcElectricDistributionPointFunctionEnum DistributionPointFunction { get; set; }

        public IfcLabel UserDefinedFunction { get; set; }
        #region virtual methods
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            // Order matters: inherited attributes come first in the list, so the base must consume
            // them before these two are read.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The enum generator moves position past what it consumes, so the label read on the
            // next line starts at the following attribute.
            DistributionPointFunction = IfcElectricDistributionPointFunctionEnum.GenerateIfcElectricDistributionPointFunctionEnumFromEntityTokenList(entityTokens, ref position) as IfcElectricDistributionPointFunctionEnum;

            UserDefinedFunction = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
        }


        public static IFCBasicObject GenerateIfcElectricDistributionPointFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            //Syntax:

            //    IfcElectricDistributionPoint
            //           = SUBTYPE OF(IfcFlowController);
            //            DistributionPointFunction : IfcElectricDistributionPointFunctionEnum;
            //            UserDefinedFunction       : IfcLabel;
            //    WHERE
            //            WR01: SELF\IfcObject.ObjectType EXISTS AND(SELF\IfcObject.ObjectType <> '')
            //            OR(DistributionPointFunction <> IfcElectricDistributionPointFunctionEnum.USERDEFINED);
            //    END_ENTITY;



            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string nextToken = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(nextToken);

            // Only the type name token is skipped here. The attribute list is read below, in code
            // shared with the untyped path.
            if (typeName == "IFCELECTRICDISTRIBUTIONPOINT")
            {
                ++position;
            }
            else
            {
                //check if it is a reference
                int reference = IFCDataTransformation.GetReferenceIndex(nextToken);
                if (reference >= 0)
                {
                    ++position;
                    // A reference yields an empty placeholder that holds only the index; its
                    // members are filled during ResolveReferences.
                    return new IfcElectricDistributionPoint(new IFCObjectReference(reference));
                }
            }

            // Reached for a typed entity or for a bare attribute list. Any other token returns
            // null without moving position further.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return null;

            IfcElectricDistributionPoint elem = new IfcElectricDistributionPoint(index);
            // Steps over the whole list as one token; its children are parsed with their own
            // cursor starting at zero.
            ++position;
            int tmpPos = 0;
            elem.GenerateMembersFromEntityTokens(tokenList.Children, ref tmpPos);
            return elem;
        }

        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            // Base resolution runs first, so inherited members are resolved before this type's own
            // members.
            base.ResolveReferences(objectDictionary);

            int reference = 0;
            if (DistributionPointFunction != null && DistributionPointFunction.IsReference())
            {
                reference = DistributionPointFunction.ObjectReference.ReferenceIndex;

                // An index missing from the dictionary clears the member instead of leaving a
                // placeholder that points nowhere.
                if (objectDictionary.ContainsKey(reference))
                {
                    if (!DistributionPointFunction.IsSelectType())
                    {
                        // The cast with as gives null if the stored object has a different type.
                        DistributionPointFunction = objectDictionary[reference] as IfcElectricDistributionPointFunctionEnum;
                    }
                    else
                    {
                        // For a select type, a new object is built with the reference as its index
                        // and is then asked to resolve itself.
                        DistributionPointFunction = new IfcElectricDistributionPointFunctionEnum(reference);
                        DistributionPointFunction.ResolveReferences(objectDictionary);
                    }

                }
                else
                    DistributionPointFunction = null;
            }
            if (UserDefinedFunction != null && UserDefinedFunction.IsReference())
            {
                reference = UserDefinedFunction.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(reference))
                {
                    if (!UserDefinedFunction.IsSelectType())
                    {
                        UserDefinedFunction = objectDictionary[reference] as IfcLabel;
                    }
                    else
                    {
                        UserDefinedFunction = new IfcLabel(reference);
                        UserDefinedFunction.ResolveReferences(objectDictionary);
                    }

                }
                else
                    UserDefinedFunction = null;
            }
        }
        #endregion
    }
}
