/*
 * Reads a valve type entity from a token stream and resolves its one own attribute, the predefined
 * valve kind, which comes after the inherited flow controller attributes. The reader accepts a
 * type-name token plus a token list, a bare list, or a reference. ResolveReferences lets the base
 * class resolve its attributes first.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// Entity IfcValveType from the ifc2x3_tc1 release:
    /// NOTE  See also IfcFlowControllerType. The IfcValve corresponds to the IAI object IfcValve.
    ///
    /// </summary>
    public class IfcValveType : IfcFlowControllerType
    {
        public IfcValveType(int index = -1) : base(index) { }

        public IfcValveType(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcValveTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// PredefinedType is read last, from the token after the inherited attributes, so it must
        /// follow them in the list.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            PredefinedType = (IfcValveTypeEnum)IfcValveTypeEnum.GenerateIfcValveTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// An optional token gives null and is skipped, and a reference gives a placeholder.
        /// Otherwise the attribute list after the type name is parsed with its own counter starting
        /// from 0.
        /// </summary>
        public static IFCBasicObject GenerateIfcValveTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string bufferstring = entityTokens[position].EntityTokenBuffer;
            string datatype = IFCDataTransformation.GetType(bufferstring);

            if (datatype == "IFCVALVETYPE")
                position += 1;
            else
            {
                int referenceindex = IFCDataTransformation.GetReferenceIndex(bufferstring);
                if (referenceindex >= 0)
                {
                    position += 1;
                    return new IfcValveType(new IFCObjectReference(referenceindex));
                }
            }

            // Reached after the type name, with position on the next token, or when the current
            // token is neither the name nor a reference; a token that is not a list yields null.
            IFCEntityTokenList datalist = entityTokens[position] as IFCEntityTokenList;
            if (datalist == null)
                return null;

            IfcValveType obj = new IfcValveType(index);

            position += 1;
            int tokenposition = 0;
            obj.GenerateMembersFromEntityTokens(datalist.Children, ref tokenposition);

            return obj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int referenceindex = 0;
            // A missing index sets the enum to null, and a select-type placeholder is rebuilt with
            // the reference index and resolves itself.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                referenceindex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceindex))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[referenceindex] as IfcValveTypeEnum;
                    }
                    else
                    {
                        PredefinedType = new IfcValveTypeEnum(referenceindex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PredefinedType = null;
                }
            }
        }
    }
}
