/*
 * Builds a terminator symbol annotation from tokens and links it to an annotation curve
 * occurrence. The factory chooses between a reference placeholder and a full read.
 * GenerateMembersFromEntityTokens reads the inherited attributes and then the single curve
 * attribute. ResolveReferences swaps that attribute's placeholder for the dictionary object once
 * the objects are parsed.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcTerminatorSymbol : IfcAnnotationSymbolOccurrence
    { 
        public IfcTerminatorSymbol(int index = -1) : base(index)
        {
             
        }
        public IfcTerminatorSymbol(IFCObjectReference objectReference) : base(objectReference)
        {
           
        }
        
		/// <summary>
		/// After parsing this may be a placeholder holding only a reference index. After
		/// ResolveReferences it is the dictionary object, or null if the index is absent or the
		/// object is not a curve occurrence.
		/// </summary>
		public IfcAnnotationCurveOccurrence AnnotatedCurve { get; set; } 
		
     
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Read after the inherited attributes, from the same shared position.
			AnnotatedCurve = IfcAnnotationCurveOccurrence.GenerateIfcAnnotationCurveOccurrenceFromEntityTokenList(entityTokens, ref position) as IfcAnnotationCurveOccurrence;
        }

        public static IFCBasicObject GenerateIfcTerminatorSymbolFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // When the type name matches, it is skipped and the following list is read. A
            // reference token yields a placeholder, and other tokens are tried as the list
            // directly.
            if (theType == "IFCTERMINATORSYMBOL")
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTerminatorSymbol(new IFCObjectReference(referenceIndex));
                }
            }
            childNode = entityTokens[position] as IFCEntityTokenList;
            // A non-list token gives null, with position moved only past a matched type name.
            if (childNode == null) return null;
            var objectData = new IfcTerminatorSymbol(index);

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
			if ((AnnotatedCurve != null) && (AnnotatedCurve.IsReference()))
			{
				refIndex = AnnotatedCurve.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					// A non-select reference takes the dictionary object, and the as cast yields
					// null if it is not an IfcAnnotationCurveOccurrence. A select type gets a new
					// instance built from the index, which is then resolved in its turn.
					if (!AnnotatedCurve.IsSelectType())
						AnnotatedCurve = objectDictionary[refIndex] as IfcAnnotationCurveOccurrence;
					else
					{
						AnnotatedCurve = new IfcAnnotationCurveOccurrence(refIndex);
						AnnotatedCurve.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					AnnotatedCurve = null;
				}
			}

		}
    }
}
