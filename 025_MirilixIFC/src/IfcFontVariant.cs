namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// Holds one text value read directly from a token rather than a full record.
    /// </summary>
    public class IfcFontVariant : IFCBasicObject
    {
        public string Value { get; set; }

        /// <summary>
        /// The empty constructor.
        /// </summary>
        public IfcFontVariant(int index = -1) : base(index) { }

        /// <summary>
        /// The constructor with model object reference.
        /// </summary>
        public IfcFontVariant(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// This method generates the members of the object from a given entity token list.
        /// </summary> 
        /// <param name="entityTokens">The entity token list to populate the object with data.</param>
        /// <param name="position">The number of entity tokens that have been transferred.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // Do not go on if the entity token list is null
            if (entityTokens == null)
            {
                return;
            }

            // Invoke the base method.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Generate members.
            this.Value = IFCDataTransformation.Convert2String(entityTokens, ref position);
        }

        /// <summary>
        /// This method generates an object data from a given entity token list.
        /// </summary> 
        /// <param name="entityTokens">The entity token list to populate the object with data.</param>
        /// <param name="position">The number of entity tokens that have been transferred.</param>
        /// <param name="index">The index of the object data that to be generated.</param>
        /// <returns>A new object generated.</returns>
        public static IFCBasicObject GenerateIfcFontVariantFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or a position past the end yields null without moving the position.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed and gives null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Create the base object.
            var basicObj = new IfcFontVariant(index);

            var entityToken = entityTokens[position].EntityTokenBuffer;
            var typeName = IFCDataTransformation.GetType(entityToken);
            // When the type name matches, the value sits in the following token list, and both
            // tokens are consumed.
            if (typeName == "IFCFONTVARIANT")
            {
                position++;

                // Get the entity token list.
                var entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                {
                    // Returning here leaves the position one past the type name.
                    return null;
                }

                // Fill the inner member.
                var nums = 0;
                basicObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nums);

                position++;
            }
            else
            {
                // Get the reference number.
                var referenceNumber = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceNumber >= 0)
                {
                    position++;
                    // A reference returns a placeholder with no value set.
                    return new IfcFontVariant(new IFCObjectReference(referenceNumber));
                }
                // Otherwise the token itself is read as the bare value, and the conversion
                // advances the position.
                basicObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return basicObj;
        }
    }
}
