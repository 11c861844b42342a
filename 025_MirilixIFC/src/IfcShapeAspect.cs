/*
 * Builds an IfcShapeAspect from a parsed entity record, then swaps its reference placeholders for
 * the real objects. The static generator reads the token at the caller's position, and the outcome
 * depends on that token. An optional marker gives null, and a reference gives a placeholder that
 * holds only an index. A typed record or a bare token list is parsed member by member from the
 * list's children. Members are read in a fixed order: base members first, then the shape list,
 * name, description, flag and owning shape. ResolveReferences needs a dictionary keyed by
 * reference index; a placeholder whose index is missing becomes null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcShapeAspect : IFCBasicObject
    {
        public IfcShapeAspect(int index = -1) : base(index) { }
        /// <summary>
        /// Creates an object that carries only a reference index until the owner's
        /// ResolveReferences replaces it.
        /// </summary>
        public IfcShapeAspect(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Filled in token order. Entries can be null when a child could not be parsed or when a
        /// reference was not found during resolution.
        /// </summary>
        public List<IfcShapeModel> ShapeRepresentations { get; set; }
        public IfcLabel Name { get; set; }
        public IfcText Description { get; set; }
        public bool ProductDefinitional { get; set; }
        public IfcProductDefinitionShape PartOfProductDefinitionShape { get; set; }

        #region Generators

        /// <summary>
        /// Reads this entity's attributes from the children of its token list and advances position
        /// past each one. The base call consumes the inherited attributes first, so the tokens must
        /// appear in that order.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // roughLoopBreaker is the read position inside the nested list, and each item
            // generator advances it. multiPurposeCounter caps the iterations at the child count,
            // so a generator that returns without advancing cannot loop forever.
            int roughLoopBreaker = 0;
            int i = 0;
            int multiPurposeCounter = 0;
            IFCEntityTokenList multiPurposeEntityTokenList = null;
            // The list is created before the token is checked, so after parsing the property is
            // empty rather than null when no list is present.
            ShapeRepresentations = new List<IfcShapeModel>();
            // The shape list occupies one token, and position moves past it whether or not it is a
            // list, which keeps the later attributes aligned.
            multiPurposeEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (multiPurposeEntityTokenList != null && multiPurposeEntityTokenList.Children != null)
            {
                roughLoopBreaker = 0;
                multiPurposeCounter = 0;
                i = multiPurposeEntityTokenList.Children.Count();
                // Example: the children #5, #6 and #7 give three reference items. roughLoopBreaker
                // goes 0, 1, 2, 3, and the loop ends at 3. A null result from a child that cannot
                // be parsed is still added, so Count can exceed the number of usable items.
                while (multiPurposeCounter++ < i && roughLoopBreaker < i)
                {
                    IfcShapeModel item = (IfcShapeModel)IfcShapeModel.GenerateIfcShapeModelFromEntityTokenList(multiPurposeEntityTokenList.Children, ref roughLoopBreaker);
                    ShapeRepresentations.Add(item);
                }
            }
            // The remaining readers share position and each consumes its own tokens, so their
            // order must follow the attribute order of the record.
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            ProductDefinitional = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
            PartOfProductDefinitionShape = (IfcProductDefinitionShape)IfcProductDefinitionShape.GenerateIfcProductDefinitionShapeFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null when no token is left. A typed record whose next token is not a list
        /// returns null after consuming only the type token. An untyped token that is neither a
        /// reference nor a list returns null without advancing.
        /// </summary>
        public static IFCBasicObject GenerateIfcShapeAspectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(buffer);
            // Consuming the type name leaves position on the attribute list that follows it.
            if (tokenType == "IFCSHAPEASPECT")
            {
                ++position;
            }
            else
            {
                // Any other token is tried as a reference. A non-negative index yields a
                // placeholder and consumes exactly one token.
                int refernceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (refernceIndex >= 0)
                {
                    ++position;
                    return new IfcShapeAspect(new IFCObjectReference(refernceIndex));
                }
            }

            // Reaching this point means either the type token was consumed or the current token is
            // an untyped list; both cases need a list at position.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcShapeAspect obj = new IfcShapeAspect(index);
            ++position;
            int infinitLoopChecker = 0;
            // Members are parsed from the list's own children with a fresh counter starting at 0,
            // while the outer position has already moved past the list.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref infinitLoopChecker);

            return obj;
        }

        #endregion

        #region Resolve References

        /// <summary>
        /// Replaces each member that is still a reference. For a non-select reference, the
        /// dictionary entry is cast, so an entry of another type also gives null. For a select-type
        /// reference, a new object is built with the referenced index, and that object then
        /// resolves itself.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
            if (ShapeRepresentations != null)
            {
                int count = ShapeRepresentations.Count;
                for (int i = 0; i < count; ++i)
                {
                    if (ShapeRepresentations[i] != null && ShapeRepresentations[i].IsReference())
                    {
                        referenceIndex = ShapeRepresentations[i].ObjectReference.ReferenceIndex;
                        IfcShapeModel shapeModelValue = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!ShapeRepresentations[i].IsSelectType())
                            {
                                shapeModelValue = objectDictionary[referenceIndex] as IfcShapeModel;
                            }
                            else
                            {
                                shapeModelValue = new IfcShapeModel(referenceIndex);
                                shapeModelValue.ResolveReferences(objectDictionary);
                            }
                        }
                        // Remove then insert at the same slot replaces the element in place. Count
                        // stays unchanged, so the loop bound stays valid; a missing index stores
                        // null in that slot.
                        ShapeRepresentations.RemoveAt(i);
                        ShapeRepresentations.Insert(i, shapeModelValue);
                    }
                }
            }
            // A scalar reference whose index is not in the dictionary is set to null. After
            // resolution each member is therefore a resolved object, an inline value or null.
            if (Name != null && Name.IsReference())
            {
                referenceIndex = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Name.IsSelectType())
                    {
                        Name = objectDictionary[referenceIndex] as IfcLabel;
                    }
                    else
                    {
                        Name = new IfcLabel(referenceIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Name = null;
                }
            }
            if (Description != null && Description.IsReference())
            {
                referenceIndex = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Description.IsSelectType())
                    {
                        Description = objectDictionary[referenceIndex] as IfcText;
                    }
                    else
                    {
                        Description = new IfcText(referenceIndex);
                        Description.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Description = null;
                }
            }
            if (PartOfProductDefinitionShape != null && PartOfProductDefinitionShape.IsReference())
            {
                referenceIndex = PartOfProductDefinitionShape.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!PartOfProductDefinitionShape.IsSelectType())
                    {
                        PartOfProductDefinitionShape = objectDictionary[referenceIndex] as IfcProductDefinitionShape;
                    }
                    else
                    {
                        PartOfProductDefinitionShape = new IfcProductDefinitionShape(referenceIndex);
                        PartOfProductDefinitionShape.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PartOfProductDefinitionShape = null;
                }
            }
        }

        #endregion
    }
}
