/*
 * Builds an IfcElementAssembly from parsed entity tokens, then swaps its reference placeholders
 * for the objects they point to. The static factory reads either a reference token, which gives a
 * placeholder holding only the index, or a token list whose children go to
 * GenerateMembersFromEntityTokens. That method lets the base class consume its tokens first, then
 * reads AssemblyPlace and then PredefinedType. ResolveReferences runs after parsing, once the
 * dictionary holds the targets; it resolves inherited members before this class's own.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcElementAssembly : IfcElement
    {
		#region constructors
        public IfcElementAssembly(int index = -1)
            : base(index)
        {
        }

        public IfcElementAssembly(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
		#endregion constructors

        public IfcAssemblyPlaceEnum AssemblyPlace
        {
            get;
            set;
        }

        /// <summary>
        /// Becomes null when its token is optional, because the enum factory returns null in that
        /// case; otherwise it holds a value or a placeholder until resolution.
        /// </summary>
        public IfcElementAssemblyTypeEnum PredefinedType
        {
            get;
            set;
        }

		#region methods
        /// <summary>
        /// Tokens are read by position, so the base call must come first to move position past the
        /// inherited attributes. The next two tokens then belong to AssemblyPlace and
        /// PredefinedType in that order, and swapping the two reads would give each attribute the
        /// other's token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.AssemblyPlace = (IfcAssemblyPlaceEnum)IfcAssemblyPlaceEnum.GenerateIfcAssemblyPlaceEnumFromEntityTokenList(entityTokens, ref position); 
			this.PredefinedType = (IfcElementAssemblyTypeEnum)IfcElementAssemblyTypeEnum.GenerateIfcElementAssemblyTypeEnumFromEntityTokenList(entityTokens, ref position); 
        }

        /// <summary>
        /// Returns null when the list is null, when position is at or past the end, or when no
        /// token list is found. An optional token also returns null but is consumed. Example:
        /// tokens [IFCELEMENTASSEMBLY, (list)] at position 0 leave position at 2 and fill a new
        /// object from the list's children.
        /// </summary>
        public static IFCBasicObject GenerateIfcElementAssemblyFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            String tokenBuffer = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(tokenBuffer);
            if (type == "IFCELEMENTASSEMBLY")
            {
                position = position + 1;
            }
            else
            {
                // A non-negative index marks a reference, so the result is a placeholder that
                // carries only that index until references are resolved.
                int objRefIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (objRefIndex >= 0)
                {
                    position = position + 1;
                    return new IfcElementAssembly(new IFCObjectReference(objRefIndex));
                }
            }
            // Reached after the type name was skipped, or when the token was neither a name nor a
            // reference; in that case the current token itself must be the attribute list.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcElementAssembly resObject = new IfcElementAssembly(index);
            position = position + 1;
            int subPosition = 0;
			// Children are parsed with their own counter starting at 0, so the caller's position
			// moves only past the list itself.
			resObject.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
            return resObject;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int objectIndex = 0;
            // A placeholder member is swapped for its dictionary entry. The as cast leaves null
            // when the entry has another type, and a missing key also sets null. A select-type
            // member instead gets a new object built with the index and resolved recursively.
            if (this.AssemblyPlace != null && this.AssemblyPlace.IsReference())
            {
                objectIndex = this.AssemblyPlace.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!(this.AssemblyPlace.IsSelectType()))
                    {
                        this.AssemblyPlace = objectDictionary[objectIndex] as IfcAssemblyPlaceEnum;
                    }
                    else
                    {
                        this.AssemblyPlace = new IfcAssemblyPlaceEnum(objectIndex);
                        this.AssemblyPlace.ResolveReferences(objectDictionary);
                    }
                
                }
                else
                {
                    this.AssemblyPlace = null;
                }
            }
            // PredefinedType goes through the same lookup, reusing objectIndex.
            if (this.PredefinedType != null && this.PredefinedType.IsReference())
            {
                objectIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!(this.PredefinedType.IsSelectType()))
                    {
                        this.PredefinedType = objectDictionary[objectIndex] as IfcElementAssemblyTypeEnum;
                    }
                    else
                    {
                        this.PredefinedType = new IfcElementAssemblyTypeEnum(objectIndex);
                        this.PredefinedType.ResolveReferences(objectDictionary);
                    }
                
                }
                else
                {
                    this.PredefinedType = null;
                }
            }
        }
		#endregion methods
    }
}
