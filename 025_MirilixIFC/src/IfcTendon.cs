/*
 * Builds a tendon reinforcing element from tokens and resolves its eight measure and type
 * attributes. The factory decides between a reference placeholder and a full read of the attribute
 * list. GenerateMembersFromEntityTokens reads the inherited attributes, then these eight in the
 * order declared. ResolveReferences replaces each attribute that is still a reference with the
 * object from the dictionary, or with null when the index is absent.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcTendon : IfcReinforcingElement
    { 
        public IfcTendon(int index = -1) : base(index)
        {
             
        }
        public IfcTendon(IFCObjectReference objectReference) : base(objectReference)
        {
           
        }
        
		/// <summary>
		/// Null when this slot holds an optional marker, since the enumeration factory returns null
		/// for it.
		/// </summary>
		public IfcTendonTypeEnum PredefinedType { get; set; } 
		
		public IfcPositiveLengthMeasure NominalDiameter { get; set; } 
		
		public IfcAreaMeasure CrossSectionArea { get; set; } 
		
		public IfcForceMeasure TensionForce { get; set; } 
		
		public IfcPressureMeasure PreStress { get; set; } 
		
		public IfcNormalisedRatioMeasure FrictionCoefficient { get; set; } 
		
		public IfcPositiveLengthMeasure AnchorageSlip { get; set; } 
		
		public IfcPositiveLengthMeasure MinCurvatureRadius { get; set; } 
		
     
        /// <summary>
        /// Position is shared by ref across all eight reads, so each one begins at the token after
        /// the previous attribute. The three IfcPositiveLengthMeasure fields are told apart only by
        /// their place in this order.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The enumeration factory maps a bare enumeration token in place, so a plain value
			// such as .STRAND. needs no type wrapper in this slot.
			PredefinedType = IfcTendonTypeEnum.GenerateIfcTendonTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcTendonTypeEnum;
			NominalDiameter = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
			CrossSectionArea = IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens, ref position) as IfcAreaMeasure;
			TensionForce = IfcForceMeasure.GenerateIfcForceMeasureFromEntityTokenList(entityTokens, ref position) as IfcForceMeasure;
			PreStress = IfcPressureMeasure.GenerateIfcPressureMeasureFromEntityTokenList(entityTokens, ref position) as IfcPressureMeasure;
			FrictionCoefficient = IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position) as IfcNormalisedRatioMeasure;
			AnchorageSlip = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
			MinCurvatureRadius = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
        }

        public static IFCBasicObject GenerateIfcTendonFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // When no token is left at position there is no tendon, and position is left
            // untouched.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var tokenBuffer = entityTokens[position].EntityTokenBuffer;
            var theType = IFCDataTransformation.GetType(tokenBuffer);

            IFCEntityTokenList childNode;
            // When the type name matches, it is skipped and the list that follows is read. A
            // reference token instead returns a placeholder after consuming one token, and any
            // other token is tried as the list itself.
            if (theType == "IFCTENDON")
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTendon(new IFCObjectReference(referenceIndex));
                }
            }
            childNode = entityTokens[position] as IFCEntityTokenList;
            // A non-list token here gives null, and position has then moved only past the type
            // name, if one was present.
            if (childNode == null) return null;
            var objectData = new IfcTendon(index);

            position++;
            var subPosition = 0;
            objectData.GenerateMembersFromEntityTokens(childNode.Children, ref subPosition);
            return objectData;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            // refIndex is reused by every block below, and each block reads it fresh, so no value
            // carries across fields.
            int refIndex = 0;
			// Every field follows one pattern. If the key is found and the field is not a select
			// type, it takes the dictionary object cast to the field type, which is null on a
			// mismatch. If the key is found and the field is a select type, a new instance is
			// built with the index and resolved. If the key is not found, the field is cleared.
			if ((PredefinedType != null) && (PredefinedType.IsReference()))
			{
				refIndex = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!PredefinedType.IsSelectType())
						PredefinedType = objectDictionary[refIndex] as IfcTendonTypeEnum;
					else
					{
						PredefinedType = new IfcTendonTypeEnum(refIndex);
						PredefinedType.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					PredefinedType = null;
				}
			}

			if ((NominalDiameter != null) && (NominalDiameter.IsReference()))
			{
				refIndex = NominalDiameter.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!NominalDiameter.IsSelectType())
						NominalDiameter = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
					else
					{
						NominalDiameter = new IfcPositiveLengthMeasure(refIndex);
						NominalDiameter.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					NominalDiameter = null;
				}
			}

			if ((CrossSectionArea != null) && (CrossSectionArea.IsReference()))
			{
				refIndex = CrossSectionArea.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!CrossSectionArea.IsSelectType())
						CrossSectionArea = objectDictionary[refIndex] as IfcAreaMeasure;
					else
					{
						CrossSectionArea = new IfcAreaMeasure(refIndex);
						CrossSectionArea.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					CrossSectionArea = null;
				}
			}

			if ((TensionForce != null) && (TensionForce.IsReference()))
			{
				refIndex = TensionForce.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!TensionForce.IsSelectType())
						TensionForce = objectDictionary[refIndex] as IfcForceMeasure;
					else
					{
						TensionForce = new IfcForceMeasure(refIndex);
						TensionForce.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					TensionForce = null;
				}
			}

			if ((PreStress != null) && (PreStress.IsReference()))
			{
				refIndex = PreStress.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!PreStress.IsSelectType())
						PreStress = objectDictionary[refIndex] as IfcPressureMeasure;
					else
					{
						PreStress = new IfcPressureMeasure(refIndex);
						PreStress.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					PreStress = null;
				}
			}

			if ((FrictionCoefficient != null) && (FrictionCoefficient.IsReference()))
			{
				refIndex = FrictionCoefficient.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!FrictionCoefficient.IsSelectType())
						FrictionCoefficient = objectDictionary[refIndex] as IfcNormalisedRatioMeasure;
					else
					{
						FrictionCoefficient = new IfcNormalisedRatioMeasure(refIndex);
						FrictionCoefficient.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					FrictionCoefficient = null;
				}
			}

			if ((AnchorageSlip != null) && (AnchorageSlip.IsReference()))
			{
				refIndex = AnchorageSlip.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!AnchorageSlip.IsSelectType())
						AnchorageSlip = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
					else
					{
						AnchorageSlip = new IfcPositiveLengthMeasure(refIndex);
						AnchorageSlip.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					AnchorageSlip = null;
				}
			}

			// MinCurvatureRadius comes last here as in parsing, so a new attribute needs a read
			// there and a block here.
			if ((MinCurvatureRadius != null) && (MinCurvatureRadius.IsReference()))
			{
				refIndex = MinCurvatureRadius.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!MinCurvatureRadius.IsSelectType())
						MinCurvatureRadius = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
					else
					{
						MinCurvatureRadius = new IfcPositiveLengthMeasure(refIndex);
						MinCurvatureRadius.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					MinCurvatureRadius = null;
				}
			}

		}
    }
}
