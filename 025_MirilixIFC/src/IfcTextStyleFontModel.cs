using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// <para>An IfcTextStyleFontModel defines the font characteristics for text literals</para>
    /// </summary>
    public class IfcTextStyleFontModel : IfcPreDefinedTextFont
    {
        /// <summary>
        /// Constructor for the IfcTextStyleFontModel entity.
        /// </summary>
        public IfcTextStyleFontModel(int index = -1) : base(index) { }

        /// <summary>
        /// Constructor for the IfcTextStyleFontModel entity.
        /// </summary>
        public IfcTextStyleFontModel(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// The name of the fonts to be used in order of preference.
        /// </summary>
        public List<IfcTextFontName> FontFamily { get; set; }

        /// <summary>
        /// Particular style characteristic of the text characters, e.g. italic.
        /// </summary>
        public IfcFontStyle FontStyle { get; set; }

        /// <summary>
        /// Particular variant characteristic of the text characters, e.g. small caps.
        /// </summary>
        public IfcFontVariant FontVariant { get; set; }

        /// <summary>
        /// 	Particular weight characteristic of the text characters, e.g. bold, normal, or light.
        ///		For the types of the particular enumerations, refer to the HTML “font-weight” descriptor given for a @font-face at-rule in CSS 3:
        ///		https://www.w3.org/TR/css3-fonts/#font-weight-prop
        /// </summary>
        public IfcFontWeight FontWeight { get; set; }

        /// <summary>
        /// 	The size of the fonts to be used (positive value).
        /// </summary>
        public IfcSizeSelect FontSize { get; set; }


        /// <summary>
        /// Generate Members From Entity Tokens
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {

            // A null token list leaves every member unset, including FontFamily, which stays null
            // rather than becoming an empty list.
            if (entityTokens == null) { return; }
            // The base class reads its own attributes first and advances position past them, so
            // the fields below start at the first token after the inherited ones.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int index = 0, total = 0, sizeOfList = 0;
            IFCEntityTokenList entityTokenList = null;

            // FontFamily is always replaced with a new list, so a missing or empty family token
            // yields an empty list, not null.
            FontFamily = new List<IfcTextFontName>();
            // The family attribute takes exactly one token whether or not it is a list, so the
            // following attributes stay aligned even when this slot is not a list.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                index = 0;
                total = 0;
                sizeOfList = entityTokenList.Children.Count();
                // total caps the loop at one pass per child, so a name parser that fails to
                // advance index cannot spin forever; index stops it once every child is used.
                while (total++ < sizeOfList && index < sizeOfList)
                {
                    // Each call advances index past the tokens it used. A child that cannot be
                    // parsed may add a null entry to the list.
                    IfcTextFontName ifcObject = (IfcTextFontName)IfcTextFontName.GenerateIfcTextFontNameFromEntityTokenList(entityTokenList.Children, ref index);
                    FontFamily.Add(ifcObject);
                }
            }

            // Order matters: style, variant, weight and size are read in the order the record
            // lists them, and each call moves position on by the tokens it consumes.
            FontStyle = (IfcFontStyle)IfcFontStyle.GenerateIfcFontStyleFromEntityTokenList(entityTokens, ref position);
            FontVariant = (IfcFontVariant)IfcFontVariant.GenerateIfcFontVariantFromEntityTokenList(entityTokens, ref position);
            FontWeight = (IfcFontWeight)IfcFontWeight.GenerateIfcFontWeightFromEntityTokenList(entityTokens, ref position);
            FontSize = (IfcSizeSelect)IfcSizeSelect.GenerateIfcSizeSelectFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate Ifc Text Style Font Model From Entity Token List
        /// </summary>
        public static IFCBasicObject GenerateIfcTextStyleFontModelFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {

            // Running past the end is treated like an omitted value and returns null without
            // moving position.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;//default the value to $
            }

            // An optional marker still takes a slot, so position moves past it before null is
            // returned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            //if the entity token is a reference to a new object
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // When the type name matches, the name token is skipped and the attribute list that
            // follows is parsed in place.
            if (type == "IFCTEXTSTYLEFONTMODEL")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // Otherwise a non-negative index means the token is a reference to another record.
                // A placeholder holding only that index is returned and is swapped for the real
                // object in ResolveReferences.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTextStyleFontModel(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // If neither a matching type nor a reference is found and no attribute list follows,
            // null is returned and position is left as it was.
            if (entityTokenList == null) { return null; }

            IfcTextStyleFontModel container = new IfcTextStyleFontModel(index);
            position++;
            // Attribute tokens are indexed from zero within the child list, independent of the
            // outer position.
            int subposition = 0;
            container.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subposition);
            return container;
        }

        /// <summary>
        /// <para>Any Ifc Object that have reference to the Ifc Object Dictionary will have to implement this method to make sure that all the reference are being resolved.</para>
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // The base references are resolved first, then each field that is still a placeholder.
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);

            int index = 0;

            if (FontFamily != null)
            {
                for (int fontNameCount = FontFamily.Count, nameIndex = 0; nameIndex < fontNameCount; nameIndex++)
                {
                    // Null entries and entries that already hold values are left as they are. Only
                    // placeholder entries are swapped.
                    if (FontFamily[nameIndex] != null && FontFamily[nameIndex].IsReference())
                    {
                        index = FontFamily[nameIndex].ObjectReference.ReferenceIndex;

                        IfcTextFontName ifcObject = null;
                        // A reference that is not in the dictionary becomes a null entry in the
                        // list, so the list keeps its length and order.
                        if (objectDictionary.ContainsKey(index))
                        {
                            // A plain type takes the stored object directly. A select type is
                            // rebuilt around the index and resolves itself against the dictionary.
                            if (!FontFamily[nameIndex].IsSelectType())
                            {
                                ifcObject = objectDictionary[index] as IfcTextFontName;
                            }
                            else
                            {
                                ifcObject = new IfcTextFontName(index);
                                ifcObject.ResolveReferences(objectDictionary);
                            }
                        }

                        //because it is a list, we want to remove the reference and insert the object at it's location
                        FontFamily.RemoveAt(nameIndex);
                        // Putting the new entry back at the same slot keeps the font names in
                        // their order of preference, and the loop count stays valid.
                        FontFamily.Insert(nameIndex, ifcObject);
                    }
                }
            }


            if (FontStyle != null && FontStyle.IsReference())
            {
                index = FontStyle.ObjectReference.ReferenceIndex;
                // A reference with no matching entry in the dictionary clears the field instead of
                // leaving a placeholder behind.
                if (objectDictionary.ContainsKey(index))
                {
                    if (!FontStyle.IsSelectType())
                    {
                        // If the stored object is of another type, the as cast gives null.
                        FontStyle = objectDictionary[index] as IfcFontStyle;
                    }
                    else
                    {
                        FontStyle = new IfcFontStyle(index);
                        FontStyle.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FontStyle = null;
                }
            }

            if (FontVariant != null && FontVariant.IsReference())
            {
                index = FontVariant.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!FontVariant.IsSelectType())
                    {
                        FontVariant = objectDictionary[index] as IfcFontVariant;
                    }
                    else
                    {
                        FontVariant = new IfcFontVariant(index);
                        FontVariant.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FontVariant = null;
                }
            }

            if (FontWeight != null && FontWeight.IsReference())
            {
                index = FontWeight.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!FontWeight.IsSelectType())
                    {
                        FontWeight = objectDictionary[index] as IfcFontWeight;
                    }
                    else
                    {
                        FontWeight = new IfcFontWeight(index);
                        FontWeight.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FontWeight = null;
                }
            }

            if (FontSize != null && FontSize.IsReference())
            {
                index = FontSize.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!FontSize.IsSelectType())
                    {
                        FontSize = objectDictionary[index] as IfcSizeSelect;
                    }
                    else
                    {
                        FontSize = new IfcSizeSelect(index);
                        FontSize.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FontSize = null;
                }
            }
        }
    }
}
