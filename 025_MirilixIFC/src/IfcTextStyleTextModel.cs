using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// <para>An IfcTextStyleTextModel defines the text layout characteristics for text literals</para>
    /// <para>Example: TEXTSTYLETEXTMODEL($,$,$,'START',$,$,$)</para>
    /// </summary>
    public class IfcTextStyleTextModel : IFCBasicObject
    {
        /// <summary>
        /// Constructor for the IfcTextStyleTextModel entity.
        /// </summary>
        public IfcTextStyleTextModel(int index = -1) : base(index) { }

        /// <summary>
        /// Constructor for the IfcTextStyleTextModel entity.
        /// </summary>
        public IfcTextStyleTextModel(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// <para>Distance along the base line (normal to the text path) by which the block of text should be indented.</para>
        /// <para>This quantity may be negative.</para>
        /// <para>Default value is zero, so that lines are not indented and the text starts at the origin of the placement.</para>
        /// </summary>
        public IfcSizeSelect TextIndent { get; set; }

        /// <summary>
        /// Alignment of the text within inline containers, e.g. centered.
        /// </summary>
        public IfcTextAlignment TextAlign { get; set; }

        /// <summary>
        /// Lines are decorated, e.g. underlined or with an overline or a line-through.
        /// </summary>
        public IfcTextDecoration TextDecoration { get; set; }

        /// <summary>
        /// Distance between letters (often known as kerning). This may be either positive or negative.
        /// </summary>
        public IfcSizeSelect LetterSpacing { get; set; }

        /// <summary>
        /// Distance between words. This may be either positive or negative.
        /// </summary>
        public IfcSizeSelect WordSpacing { get; set; }

        /// <summary>
        /// 	Modification to the capitalisation of the text.
        /// </summary>
        public IfcTextTransformation TextTransform { get; set; }

        /// <summary>
        /// 	Distance between line beginnings (often known as interline spacing or line pitch).
        /// </summary>
        public IfcSizeSelect LineHeight { get; set; }

        /// <summary>
        /// Generate Members From Entity Tokens
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {

            // A null token list leaves all seven layout fields unset.
            if (entityTokens == null) { return; }

            // The base attributes are read first and advance position past their tokens.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The seven attributes are read in record order: indent, alignment, decoration, letter
            // spacing, word spacing, transform and line height. Reordering these calls would
            // assign values to the wrong fields.
            TextIndent = (IfcSizeSelect)IfcSizeSelect.GenerateIfcSizeSelectFromEntityTokenList(entityTokens, ref position);
            TextAlign = (IfcTextAlignment)IfcTextAlignment.GenerateIfcTextAlignmentFromEntityTokenList(entityTokens, ref position);
            TextDecoration = (IfcTextDecoration)IfcTextDecoration.GenerateIfcTextDecorationFromEntityTokenList(entityTokens, ref position);
            LetterSpacing = (IfcSizeSelect)IfcSizeSelect.GenerateIfcSizeSelectFromEntityTokenList(entityTokens, ref position);
            WordSpacing = (IfcSizeSelect)IfcSizeSelect.GenerateIfcSizeSelectFromEntityTokenList(entityTokens, ref position);
            TextTransform = (IfcTextTransformation)IfcTextTransformation.GenerateIfcTextTransformationFromEntityTokenList(entityTokens, ref position);
            LineHeight = (IfcSizeSelect)IfcSizeSelect.GenerateIfcSizeSelectFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate Ifc Text Style Text Model From Entity Token List
        /// </summary>
        public static IFCBasicObject GenerateIfcTextStyleTextModelFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {

            // Running past the end is treated as an omitted value and returns null without moving
            // position.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;//default the value to $
            }

            // An optional marker is used up and gives null, so that field stays unset.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            //if the entity token is a reference to a new object
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // When the type name matches, it is skipped and the attribute list that follows is
            // parsed.
            if (type == "IFCTEXTSTYLETEXTMODEL")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A non-negative index gives a placeholder that ResolveReferences later replaces
                // with the stored object.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTextStyleTextModel(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // With neither a matching type nor a reference followed by a list, null is returned
            // and position stays where it was.
            if (entityTokenList == null)
            { return null; }

            IfcTextStyleTextModel container = new IfcTextStyleTextModel(index);
            position++;
            // Attribute positions count from zero within the child list.
            int subposition = 0;
            container.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subposition);
            return container;
        }

        /// <summary>
        /// <para>Any Ifc Object that have reference to the Ifc Object Dictionary will have to implement this method to make sure that all the reference are being resolved.</para>
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);

            int index = 0;

            // Each field is resolved on its own. A reference that is missing from the dictionary
            // sets only that field to null.
            if (TextIndent != null && TextIndent.IsReference())
            {
                index = TextIndent.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // A plain type takes the stored object, or null if the as cast fails. A select
                    // type is rebuilt around the index and resolves itself.
                    if (!TextIndent.IsSelectType())
                    {
                        TextIndent = objectDictionary[index] as IfcSizeSelect;
                    }
                    else
                    {
                        TextIndent = new IfcSizeSelect(index);
                        TextIndent.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TextIndent = null;
                }
            }

            // Alignment follows the same rule: a reference with no dictionary entry clears the
            // field.
            if (TextAlign != null && TextAlign.IsReference())
            {
                index = TextAlign.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!TextAlign.IsSelectType())
                    {
                        TextAlign = objectDictionary[index] as IfcTextAlignment;
                    }
                    else
                    {
                        TextAlign = new IfcTextAlignment(index);
                        TextAlign.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TextAlign = null;
                }
            }

            if (TextDecoration != null && TextDecoration.IsReference())
            {
                index = TextDecoration.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!TextDecoration.IsSelectType())
                    {
                        TextDecoration = objectDictionary[index] as IfcTextDecoration;
                    }
                    else
                    {
                        TextDecoration = new IfcTextDecoration(index);
                        TextDecoration.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TextDecoration = null;
                }
            }

            if (LetterSpacing != null && LetterSpacing.IsReference())
            {
                index = LetterSpacing.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!LetterSpacing.IsSelectType())
                    {
                        LetterSpacing = objectDictionary[index] as IfcSizeSelect;
                    }
                    else
                    {
                        LetterSpacing = new IfcSizeSelect(index);
                        LetterSpacing.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LetterSpacing = null;
                }
            }

            if (WordSpacing != null && WordSpacing.IsReference())
            {
                index = WordSpacing.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!WordSpacing.IsSelectType())
                    {
                        WordSpacing = objectDictionary[index] as IfcSizeSelect;
                    }
                    else
                    {
                        WordSpacing = new IfcSizeSelect(index);
                        WordSpacing.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    WordSpacing = null;
                }
            }

            // The transformation is not a select type, so it normally takes the stored object
            // directly.
            if (TextTransform != null && TextTransform.IsReference())
            {
                index = TextTransform.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!TextTransform.IsSelectType())
                    {
                        TextTransform = objectDictionary[index] as IfcTextTransformation;
                    }
                    else
                    {
                        TextTransform = new IfcTextTransformation(index);
                        TextTransform.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TextTransform = null;
                }
            }

            if (LineHeight != null && LineHeight.IsReference())
            {
                index = LineHeight.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!LineHeight.IsSelectType())
                    {
                        LineHeight = objectDictionary[index] as IfcSizeSelect;
                    }
                    else
                    {
                        LineHeight = new IfcSizeSelect(index);
                        LineHeight.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LineHeight = null;
                }
            }
        }
    }
}
