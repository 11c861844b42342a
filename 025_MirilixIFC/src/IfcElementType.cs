/*
 * Parses and resolves an IfcElementType, which adds an ElementType label to the IfcTypeProduct
 * attributes. The static factory skips the type name and fills a new object from the next token
 * list, or returns a placeholder when the token is a reference. GenerateMembersFromEntityTokens
 * lets the base consume its positional tokens before reading the label. ResolveReferences replaces
 * a placeholder label with its dictionary entry after the base has resolved its own members.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcElementType : IfcTypeProduct
    {
		#region constructors
        public IfcElementType(int index = -1)
            : base(index)
        {
        }

        public IfcElementType(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
		#endregion constructors

        /// <summary>
        /// Holds a parsed label, a reference placeholder awaiting resolution, or null after a
        /// failed lookup.
        /// </summary>
        public IfcLabel ElementType
        {
            get;
            set;
        }

		#region methods
        /// <summary>
        /// The label is the token right after the inherited attributes, so the base call must run
        /// first. Subclasses that call this base then continue reading from the position it leaves.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.ElementType = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position); 
        }

        /// <summary>
        /// Returns null for a null list, for a position at or past the end, for an optional token
        /// (which is consumed) and when no token list is found. A named entity at position 0 leaves
        /// position at 2.
        /// </summary>
        public static IFCBasicObject GenerateIfcElementTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // Only this exact name is skipped; a subclass's name is handled by that subclass's own
            // factory.
            if (type == "IFCELEMENTTYPE")
            {
                position = position + 1;
            }
            else
            {
                int objRefIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (objRefIndex >= 0)
                {
                    position = position + 1;
                    return new IfcElementType(new IFCObjectReference(objRefIndex));
                }
            }
            // Reached after the name was skipped, or when the token was neither a name nor a
            // reference.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcElementType resObject = new IfcElementType(index);
            position = position + 1;
            int subPosition = 0;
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
            // A placeholder label is replaced by its entry; a wrong entry type or a missing key
            // leaves null. A select type is rebuilt from the index and resolved recursively.
            if (this.ElementType != null && this.ElementType.IsReference())
            {
                objectIndex = this.ElementType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!(this.ElementType.IsSelectType()))
                    {
                        this.ElementType = objectDictionary[objectIndex] as IfcLabel;
                    }
                    else
                    {
                        this.ElementType = new IfcLabel(objectIndex);
                        this.ElementType.ResolveReferences(objectDictionary);
                    }
                
                }
                else
                {
                    this.ElementType = null;
                }
            }
        }
		#endregion methods
    }
}
