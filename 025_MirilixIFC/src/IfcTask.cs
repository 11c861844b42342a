/*
 * Builds a task entity from parsed tokens and later swaps reference placeholders for real objects.
 * The static factory turns the token at position into either a reference-only placeholder or a
 * fully read instance. GenerateMembersFromEntityTokens reads the inherited attributes first and
 * then the five task attributes in a fixed order. ResolveReferences should run once the dictionary
 * holds the referenced objects, because a missing key clears the field to null.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcTask : IfcProcess
    { 
        public IfcTask(int index = -1) : base(index)
        {
             
        }
        public IfcTask(IFCObjectReference objectReference) : base(objectReference)
        {
           
        }
        
		public IfcIdentifier TaskId { get; set; } 
		
		public IfcLabel Status { get; set; } 
		
		public IfcLabel WorkMethod { get; set; } 
		
		public bool IsMilestone { get; set; } 
		
		public int Priority { get; set; } 
		
     
        /// <summary>
        /// Attribute order matters here: each call advances the shared position past the tokens it
        /// consumed, so the next attribute starts where the previous one ended, and reordering
        /// these lines would misassign values.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			TaskId = IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position) as IfcIdentifier;
			Status = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
			WorkMethod = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
			// IsMilestone and Priority are plain values, so ResolveReferences has nothing to
			// replace for them.
			IsMilestone = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
			Priority = IFCDataTransformation.Convert2Int(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcTaskFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no token list, or with position past its end, this returns null without moving
            // position.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            // An optional-attribute marker is consumed so the caller stays aligned, and no object
            // is made.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var tokenBuffer = entityTokens[position].EntityTokenBuffer;
            var theType = IFCDataTransformation.GetType(tokenBuffer);

            IFCEntityTokenList childNode;
            // In the typed form the type-name token is skipped and the list token after it holds
            // the attributes, so position moves by two in total, for example from 4 to 6.
            if (theType == "IFCTASK")
            {
                position++;
            }
            else
            {
                // A reference token yields a placeholder that only records the index, and position
                // moves by one. Any other token falls through and is itself tried as the attribute
                // list, without advancing first.
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTask(new IFCObjectReference(referenceIndex));
                }
            }
            childNode = entityTokens[position] as IFCEntityTokenList;
            if (childNode == null) return null;
            var objectData = new IfcTask(index);

            position++;
            // Attributes inside the list are counted from zero, independently of the outer
            // position.
            var subPosition = 0;
            objectData.GenerateMembersFromEntityTokens(childNode.Children, ref subPosition);
            return objectData;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            // For each reference field, a found key replaces the placeholder, a select type
            // instead gets a fresh instance built from the index and resolved in turn, and a
            // missing key sets the field to null.
            int refIndex = 0;
			if ((TaskId != null) && (TaskId.IsReference()))
			{
				refIndex = TaskId.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					// The as cast gives null when the stored object is of another type.
					if (!TaskId.IsSelectType())
						TaskId = objectDictionary[refIndex] as IfcIdentifier;
					else
					{
						TaskId = new IfcIdentifier(refIndex);
						TaskId.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					TaskId = null;
				}
			}

			if ((Status != null) && (Status.IsReference()))
			{
				refIndex = Status.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!Status.IsSelectType())
						Status = objectDictionary[refIndex] as IfcLabel;
					else
					{
						Status = new IfcLabel(refIndex);
						Status.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					Status = null;
				}
			}

			if ((WorkMethod != null) && (WorkMethod.IsReference()))
			{
				refIndex = WorkMethod.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!WorkMethod.IsSelectType())
						WorkMethod = objectDictionary[refIndex] as IfcLabel;
					else
					{
						WorkMethod = new IfcLabel(refIndex);
						WorkMethod.ResolveReferences(objectDictionary);
					}

				}
				else
				{
					WorkMethod = null;
				}
			}

		}
    }
}
