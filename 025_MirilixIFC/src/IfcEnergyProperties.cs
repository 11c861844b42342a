/*
 * Parses an energy properties entity whose two own attributes, an energy sequence enum and a
 * user-defined label, follow the attributes inherited from IfcPropertySetDefinition. The static
 * factory dispatches on the token at position and, for full entities, reads members from the child
 * tokens of an attribute list. ResolveReferences later replaces either attribute that is still a
 * reference placeholder, using a dictionary of parsed objects keyed by index.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcEnergyProperties : IfcPropertySetDefinition
    {
        public IfcEnergyProperties(int index = -1)
            : base(index)
        {

        }

        public IfcEnergyProperties(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

		public IfcEnergySequenceEnum EnergySequence { get; set; }
		/// <summary>
		/// Read right after EnergySequence; it is null when its reference could not be resolved.
		/// </summary>
		public IfcLabel UserDefinedEnergySequence { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                System.Diagnostics.Trace.TraceWarning("entityTokens is null.");
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Order matters: the enum token is consumed first and the label second, and the two
			// share one cursor.
			EnergySequence = (IfcEnergySequenceEnum) IfcEnergySequenceEnum.GenerateIfcEnergySequenceEnumFromEntityTokenList(entityTokens, ref position, -1);
			UserDefinedEnergySequence = (IfcLabel) IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
        }

        public static IFCBasicObject GenerateIfcEnergyPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                System.Diagnostics.Trace.TraceWarning("entityTokens is null or position is out of bound.");
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            string sourceText = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(sourceText);
            // When the type name matches, it is skipped so that the following token, the attribute
            // list, is read below.
            if (entityTypeName == "IFCENERGYPROPERTIES")
            {
                position = position + 1;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(sourceText);
                if (refIndex >= 0)
                {
                    position = position + 1;
                    return new IfcEnergyProperties(new IFCObjectReference(refIndex));
                }
            }

            // This is reached for an inline typed entity or for a token that is neither a type
            // name nor a reference.
            IFCEntityTokenList mergedEntityTokens =  entityTokens[position] as IFCEntityTokenList;
            if (mergedEntityTokens == null)
            {
                System.Diagnostics.Trace.TraceWarning("mergedEntityTokens is null.");
                return null;
            }

            IfcEnergyProperties newObject = new IfcEnergyProperties(index);
            position = position + 1;
            int newPosition = 0;
            newObject.GenerateMembersFromEntityTokens(mergedEntityTokens.Children, ref newPosition);
            return newObject;
        }

        #region Reference Resolution

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                System.Diagnostics.Trace.TraceWarning("objectDictionary is null.");
                return;
            }

            base.ResolveReferences(objectDictionary);
            int refIndex = 0;
			// Only placeholders are resolved; values parsed in place are left alone. Example: a
			// placeholder with index 12 becomes objectDictionary[12] if that entry exists, or null
			// if the entry is not an IfcEnergySequenceEnum.
			if (EnergySequence != null && EnergySequence.IsReference())
			{
				refIndex = EnergySequence.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(refIndex))
				{
					if (!EnergySequence.IsSelectType())
					{
						EnergySequence = objectDictionary[refIndex] as IfcEnergySequenceEnum;
					}
					else
					{
						// For a select type, the placeholder is rebuilt as a new object carrying
						// the index, which then resolves its own references.
						EnergySequence = new IfcEnergySequenceEnum(refIndex);
						EnergySequence.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// An index absent from the dictionary drops the attribute rather than keeping
					// a placeholder.
					EnergySequence = null;
				}
			}

			if (UserDefinedEnergySequence != null && UserDefinedEnergySequence.IsReference())
			{
				refIndex = UserDefinedEnergySequence.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(refIndex))
				{
					if (!UserDefinedEnergySequence.IsSelectType())
					{
						UserDefinedEnergySequence = objectDictionary[refIndex] as IfcLabel;
					}
					else
					{
						UserDefinedEnergySequence = new IfcLabel(refIndex);
						UserDefinedEnergySequence.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					UserDefinedEnergySequence = null;
				}
			}
        }
        #endregion
    }
}
