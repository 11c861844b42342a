using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// <para>The IfcTextStyleForDefinedFont class defines the colour and background to be used for text.</para>
    /// </summary>
    /// <example>
    /// <code>
    /// TEXTSTYLEFORDEFINEDFONT(#ColourRGB, #ColourRGB)
    /// </code>
    /// </example>
    public class IfcTextStyleForDefinedFont : IFCBasicObject
    {
        /// <summary>
        /// The constructor for the IfcTextStyleForDefinedFont entity.
        /// </summary>
        public IfcTextStyleForDefinedFont(int index = -1) : base(index) { }

        /// <summary>
        /// The constructor for the IfcTextStyleForDefinedFont entity.
        /// </summary>
        public IfcTextStyleForDefinedFont(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// The colour of the glyph.
        /// </summary>
        public IfcColour Colour { get; set; }

        /// <summary>
        /// The colour of the background that may be displayed behind the glyph.
        /// </summary>
        public IfcColour BackgroundColour { get; set; }


        /// <summary>
        /// Generate Members From EntityTokens
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null token list leaves both colours unset.
            if (entityTokens == null) { return; }

            // The base attributes come first and advance position, so the colour tokens follow
            // them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The glyph colour comes before the background colour, and each read advances position
            // by the tokens it used.
            Colour = (IfcColour)IfcColour.GenerateIfcColourFromEntityTokenList(entityTokens, ref position);
            BackgroundColour = (IfcColour)IfcColour.GenerateIfcColourFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        ///  Generate Ifc Text Style For Defined Font From Entity Token List
        /// </summary>
        public static IFCBasicObject GenerateIfcTextStyleForDefinedFontFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {

            // Running past the end counts as an omitted value. Null is returned and position does
            // not move.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;//default the value to $
            }

            // An optional marker is used up and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            //if the entity token is a reference to a new object
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // When the type name matches, it is skipped so the attribute list that follows is
            // parsed in place.
            if (type == "IFCTEXTSTYLEFORDEFINEDFONT")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A non-negative reference index gives back a placeholder, which ResolveReferences
                // later replaces.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTextStyleForDefinedFont(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Null is returned without advancing when neither a matching type nor a reference is
            // followed by an attribute list.
            if (entityTokenList == null) { return null; }

            IfcTextStyleForDefinedFont container = new IfcTextStyleForDefinedFont(index);
            position++;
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

            // A reference that is missing from the dictionary sets the colour to null. A select
            // type is rebuilt and resolves its own reference.
            if (Colour != null && Colour.IsReference())
            {
                index = Colour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!Colour.IsSelectType())
                    {
                        // The as cast gives null when the stored object is not a colour.
                        Colour = objectDictionary[index] as IfcColour;
                    }
                    else
                    {
                        Colour = new IfcColour(index);
                        Colour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Colour = null;
                }
            }

            if (BackgroundColour != null && BackgroundColour.IsReference())
            {
                index = BackgroundColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!BackgroundColour.IsSelectType())
                    {
                        BackgroundColour = objectDictionary[index] as IfcColour;
                    }
                    else
                    {
                        BackgroundColour = new IfcColour(index);
                        BackgroundColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    BackgroundColour = null;
                }
            }
        }
    }
}
