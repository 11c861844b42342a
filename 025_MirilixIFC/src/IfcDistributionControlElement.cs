namespace Mirilix.IFC
{
    using System.Collections.Generic;

    /// <summary>
    /// The IfcDistributionControlElement which is subtype of IfcDistributionElement.
    /// A distribution control element belongs to a distribution system and acts
    /// as a control that may act upon the distribution of product through the
    /// distribution system.
    /// EXAMPLE HVAC control. Is connected.
    /// ATTRIBUTE ControlElementId is a name used to uniquely identify the device.
    /// </summary>
    public class IfcDistributionControlElement : IfcDistributionElement
    {
        /// <summary>
        /// Index defaults to -1 when the record is built without a numbered slot in the model file.
        /// </summary>
        public IfcDistributionControlElement(int index = -1)
            : base(index)
        {
        }

        public IfcDistributionControlElement(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Gets or sets ControlElementId
        /// </summary>
        public IfcIdentifier ControlElementId { get; set; }

        /// <summary>
        /// generate attributes from a list of entity tokens.
        /// </summary>
        /// <param name="entityTokens">0 based list.</param>
        /// <param name="position">postion to start.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Parent attributes come first in the token stream, so they must be read before
            // ControlElementId.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // ControlElementId follows all inherited attributes and may be null when the token is
            // optional.
            this.ControlElementId = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// generate a instance or instances from the entity tokens list.
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Base.IFCBasicObject GenerateIfcDistributionControlElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token still consumes one slot so later attributes stay aligned.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            if (type == "IFCDISTRIBUTIONCONTROLELEMENT")
            {
                ++position;
            }
            else
            {
                // A reference produces a placeholder whose members stay empty until
                // ResolveReferences runs.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcDistributionControlElement(new Data.IFCObjectReference(referenceIndex));
                }
            }

            // The token after the type name, or the current token when there is none, must be the
            // attribute list.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcDistributionControlElement result = new IfcDistributionControlElement(index);
            ++position;
            // Children are parsed with their own position starting at 0; the outer position
            // advances by one for the whole list.
            int localPostion = 0;
            result.GenerateMembersFromEntityTokens(tokenList.Children, ref localPostion);
            return result;
        }

        public override void ResolveReferences(Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // Only a reference placeholder is replaced; an inline identifier is left unchanged.
            if (this.ControlElementId != null && this.ControlElementId.IsReference())
            {
                referenceIndex = this.ControlElementId.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.ControlElementId.IsSelectType())
                    {
                        // The cast gives null if the entry is not an IfcIdentifier.
                        this.ControlElementId = objectDictionary[referenceIndex] as IfcIdentifier;
                    }
                    else
                    {
                        this.ControlElementId = new IfcIdentifier(referenceIndex);
                        this.ControlElementId.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference with no entry in the dictionary is cleared rather than left
                    // dangling.
                    this.ControlElementId = null;
                }
            }
        }
    }
}
