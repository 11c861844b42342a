/*
 * Reads and resolves a telecom address entity whose attributes mix single labels with lists of
 * labels. GenerateIfcTelecomAddressFromEntityTokenList picks between a reference placeholder and a
 * full read. GenerateMembersFromEntityTokens reads the inherited attributes, then two lists, one
 * label, another list and a final label, in that order. ResolveReferences later replaces reference
 * placeholders in both the single fields and the list entries, using the dictionary of parsed
 * objects.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcTelecomAddress : IfcAddress
    { 
        public IfcTelecomAddress(int index = -1) : base(index)
        {
             
        }
        public IfcTelecomAddress(IFCObjectReference objectReference) : base(objectReference)
        {
           
        }
        
		/// <summary>
		/// Once GenerateMembersFromEntityTokens has run on a non-null token list, each of the three
		/// lists is non-null, and it is empty when its token was not a list.
		/// </summary>
		public List<IfcLabel> TelephoneNumbers { get; set; } 
		
		public List<IfcLabel> FacsimileNumbers { get; set; } 
		
		public IfcLabel PagerNumber { get; set; } 
		
		public List<IfcLabel> ElectronicMailAddresses { get; set; } 
		
		public IfcLabel WWWHomePageURL { get; set; } 
		
     
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// childPosition, childCount and iteration are shared by the three list attributes and
			// reset before each one.
			var childPosition = 0;
			var childCount = 0;
			var iteration = 0;
			IFCEntityTokenList multiTokenNode;
			TelephoneNumbers = new List<IfcLabel>();
			// One outer token is consumed per list attribute whether or not it is a list, so an
			// optional marker in this slot leaves an empty list and keeps later attributes
			// aligned. This index has no bounds check, so the caller must supply a token for every
			// attribute.
			multiTokenNode = entityTokens[position++] as IFCEntityTokenList;
			if ((multiTokenNode != null) && (multiTokenNode.Children != null))
			{
				childPosition = 0;
				iteration = 0;
				childCount = multiTokenNode.Children.Count();
				// Two limits stop the loop: childPosition reaching the end, and iteration capping
				// the passes at childCount so that a read which does not advance cannot repeat
				// forever. For example, three children, each read advancing by one, give three
				// items.
				while ((iteration++ < childCount) && (childPosition < childCount))
				{
					var item = IfcLabel.GenerateIfcLabelFromEntityTokenList(multiTokenNode.Children, ref childPosition) as IfcLabel;
					TelephoneNumbers.Add(item);
				}
			}
			FacsimileNumbers = new List<IfcLabel>();
			multiTokenNode = entityTokens[position++] as IFCEntityTokenList;
			if ((multiTokenNode != null) && (multiTokenNode.Children != null))
			{
				childPosition = 0;
				iteration = 0;
				childCount = multiTokenNode.Children.Count();
				while ((iteration++ < childCount) && (childPosition < childCount))
				{
					var item = IfcLabel.GenerateIfcLabelFromEntityTokenList(multiTokenNode.Children, ref childPosition) as IfcLabel;
					FacsimileNumbers.Add(item);
				}
			}
			// PagerNumber sits between the facsimile and email lists in token order, so it is read
			// here with the outer position.
			PagerNumber = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
			ElectronicMailAddresses = new List<IfcLabel>();
			multiTokenNode = entityTokens[position++] as IFCEntityTokenList;
			if ((multiTokenNode != null) && (multiTokenNode.Children != null))
			{
				childPosition = 0;
				iteration = 0;
				childCount = multiTokenNode.Children.Count();
				while ((iteration++ < childCount) && (childPosition < childCount))
				{
					var item = IfcLabel.GenerateIfcLabelFromEntityTokenList(multiTokenNode.Children, ref childPosition) as IfcLabel;
					ElectronicMailAddresses.Add(item);
				}
			}
			WWWHomePageURL = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
        }

        public static IFCBasicObject GenerateIfcTelecomAddressFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var tokenBuffer = entityTokens[position].EntityTokenBuffer;
            var theType = IFCDataTransformation.GetType(tokenBuffer);

            IFCEntityTokenList childNode;
            if (theType == "IFCTELECOMADDRESS")
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTelecomAddress(new IFCObjectReference(referenceIndex));
                }
            }
            childNode = entityTokens[position] as IFCEntityTokenList;
            if (childNode == null) return null;
            var objectData = new IfcTelecomAddress(index);

            position++;
            var subPosition = 0;
            objectData.GenerateMembersFromEntityTokens(childNode.Children, ref subPosition);
            return objectData;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
			// List entries that are references are replaced in place. An entry whose key is
			// missing becomes null rather than being removed, so the list keeps its length and
			// order.
			if (TelephoneNumbers != null)
			{
				for (var i = 0; i < TelephoneNumbers.Count; i++)
				{
					if ((TelephoneNumbers[i] != null) && (TelephoneNumbers[i].IsReference()))
					{
						refIndex = TelephoneNumbers[i].ObjectReference.ReferenceIndex;
						IfcLabel val = null;
						if (objectDictionary.ContainsKey(refIndex))
						{
							if (!TelephoneNumbers[i].IsSelectType())
								val = objectDictionary[refIndex] as IfcLabel;
							else
							{
								val = new IfcLabel(refIndex);
								val.ResolveReferences(objectDictionary);
							}

						}

						// RemoveAt followed by Insert at the same index swaps the entry without
						// shifting the others, so the loop index stays valid.
						TelephoneNumbers.RemoveAt(i);
						TelephoneNumbers.Insert(i, val);

					}

				}

			}

			if (FacsimileNumbers != null)
			{
				for (var i = 0; i < FacsimileNumbers.Count; i++)
				{
					if ((FacsimileNumbers[i] != null) && (FacsimileNumbers[i].IsReference()))
					{
						refIndex = FacsimileNumbers[i].ObjectReference.ReferenceIndex;
						IfcLabel val = null;
						if (objectDictionary.ContainsKey(refIndex))
						{
							if (!FacsimileNumbers[i].IsSelectType())
								val = objectDictionary[refIndex] as IfcLabel;
							else
							{
								val = new IfcLabel(refIndex);
								val.ResolveReferences(objectDictionary);
							}

						}

						FacsimileNumbers.RemoveAt(i);
						FacsimileNumbers.Insert(i, val);

					}

				}

			}

			// Single fields follow the same rule as the list entries, except that a missing key
			// clears the field itself.
			if ((PagerNumber != null) && (PagerNumber.IsReference()))
			{
				refIndex = PagerNumber.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!PagerNumber.IsSelectType())
						PagerNumber = objectDictionary[refIndex] as IfcLabel;
					else
					{
						PagerNumber = new IfcLabel(refIndex);
						PagerNumber.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					PagerNumber = null;
				}
			}

			if (ElectronicMailAddresses != null)
			{
				for (var i = 0; i < ElectronicMailAddresses.Count; i++)
				{
					if ((ElectronicMailAddresses[i] != null) && (ElectronicMailAddresses[i].IsReference()))
					{
						refIndex = ElectronicMailAddresses[i].ObjectReference.ReferenceIndex;
						IfcLabel val = null;
						if (objectDictionary.ContainsKey(refIndex))
						{
							if (!ElectronicMailAddresses[i].IsSelectType())
								val = objectDictionary[refIndex] as IfcLabel;
							else
							{
								val = new IfcLabel(refIndex);
								val.ResolveReferences(objectDictionary);
							}

						}

						ElectronicMailAddresses.RemoveAt(i);
						ElectronicMailAddresses.Insert(i, val);

					}

				}

			}

			if ((WWWHomePageURL != null) && (WWWHomePageURL.IsReference()))
			{
				refIndex = WWWHomePageURL.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!WWWHomePageURL.IsSelectType())
						WWWHomePageURL = objectDictionary[refIndex] as IfcLabel;
					else
					{
						WWWHomePageURL = new IfcLabel(refIndex);
						WWWHomePageURL.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					WWWHomePageURL = null;
				}
			}

		}
    }
}
