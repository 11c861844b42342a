/*
 * Builds an annotation surface object from a list of parsed entity tokens and later swaps its
 * reference placeholders for real objects. The static generator returns either a placeholder that
 * holds only a reference index or a new instance whose nested token list is read by
 * GenerateMembersFromEntityTokens. That method reads the inherited attributes first, then Item and
 * TextureCoordinates, through one shared position counter. ResolveReferences looks each
 * placeholder's index up in a dictionary of parsed objects, so it has to run after parsing has
 * filled that dictionary.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// IfcAnnotationSurface
    /// </summary>
    public class IfcAnnotationSurface: IfcGeometricRepresentationItem
    {
        #region Constructors

        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="index"></param>
        public IfcAnnotationSurface(int index = -1) : base(index)
        {
        }

        /// <summary>
        ///  Constructors with IFCObjectReference
        /// </summary>
        /// <param name="objectReference"></param>
        public IfcAnnotationSurface(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// geometrischesitem
        /// </summary>
        public IfcGeometricRepresentationItem Item { get; set; }

        /// <summary>
        /// texturkoordinaten
        /// </summary>
        public IfcTextureCoordinate TextureCoordinates { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Attributes are read in record order. The base call moves position past the inherited
        /// ones, so Item and TextureCoordinates must be read after it and in this order, or each
        /// would take a neighbour's token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Item = (IfcGeometricRepresentationItem)IfcGeometricRepresentationItem.GenerateIfcGeometricRepresentationItemFromEntityTokenList(entityTokens, ref position);
            // Position is shared, so this read starts at the token where the read of Item stopped.
            TextureCoordinates = (IfcTextureCoordinate)IfcTextureCoordinate.GenerateIfcTextureCoordinateFromEntityTokenList(entityTokens, ref position);
        }

        #endregion

        #region Static

        /// <summary>
        /// A null list, or a position at or past the count, returns null and leaves position
        /// unchanged. An optional token is stepped over and yields null. Any other token becomes a
        /// placeholder or a fully parsed instance.
        /// </summary>
        public static IFCBasicObject GenerateIfcAnnotationSurfaceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var item = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(item);
            // When the token names this entity, the attribute list follows it, so position moves
            // past the name and the next token is read as the list.
            if (type == "IFCANNOTATIONSURFACE")
            {
                position++;
            }
            else
            {
                // Any other token is tried as a reference: a non-negative index gives a
                // placeholder, and position moves one step forward.
                var reference = IFCDataTransformation.GetReferenceIndex(item);
                if (reference >= 0)
                {
                    position++;
                    return new IfcAnnotationSurface(new IFCObjectReference(reference));
                }
            }

            var tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }
            var ifcObj = new IfcAnnotationSurface(index);
            position++;
            // The children are counted from the start of the nested list, separately from the
            // outer position, which has already moved past the whole list.
            var newPosistion = 0;
            ifcObj.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosistion);
            return ifcObj;
        }

        #endregion

        #region Referencing
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;

            if(Item != null && Item.IsReference())
            {
                refIndex = Item.ObjectReference.ReferenceIndex;
                // An index that is missing from the dictionary sets the property to null instead
                // of keeping the placeholder.
                if(objectDictionary.ContainsKey(refIndex))
                {
                    // For a plain type the stored object is used directly; the as cast gives null
                    // if the stored object is of another type.
                    if(Item.IsSelectType() == false)
                    {
                        Item = objectDictionary[refIndex] as IfcGeometricRepresentationItem;
                    }
                    else
                    {
                        // For a select type a new wrapper is built with the index, and it resolves
                        // its own references from the same dictionary.
                        Item = new IfcGeometricRepresentationItem(refIndex);
                        Item.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Item = null;
                }
            }

            if(TextureCoordinates != null && TextureCoordinates.IsReference())
            {
                refIndex = TextureCoordinates.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(TextureCoordinates.IsSelectType() == false)
                    {
                        TextureCoordinates = objectDictionary[refIndex] as IfcTextureCoordinate;
                    }
                    else
                    {
                        TextureCoordinates = new IfcTextureCoordinate(refIndex);
                        TextureCoordinates.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TextureCoordinates = null;
                }
            }
        }
        #endregion
    }
}
