/*
 * Defines the fill area style entity, a presentation style that holds a list of fill style
 * selects. The static generator returns null, a reference placeholder or a full object.
 * GenerateMembersFromEntityTokens reads the inherited attributes and then one aggregate token
 * whose children each become a list entry. ResolveReferences then replaces placeholder entries in
 * place, keeping their order.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcFillAreaStyle : IfcPresentationStyle
	{
		public IfcFillAreaStyle(int index = -1)
			: base(index) { }

		public IfcFillAreaStyle(IFCObjectReference objectReference)
			: base(objectReference) { }

		#region Members from IfcFillAreaStyle

		/// <summary>
		/// Entries can be null after parsing or after resolution; they keep the order in which they
		/// appeared.
		/// </summary>
		public List<IfcFillStyleSelect> FillStyles { get; set; }

		#endregion

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			int childPosition = 0;
			int entityTokenCount = 0;
			int tempPosition = 0;
			IFCEntityTokenList entityTokenList = null;

			// The list is always replaced, so it is empty rather than null when the aggregate
			// token is missing or empty.
			this.FillStyles = new List<IfcFillStyleSelect>();
			// The aggregate token is consumed even when it is not a list, so later attributes
			// still line up.
			entityTokenList = entityTokens[position++] as IFCEntityTokenList;
			if ((entityTokenList != null) && (entityTokenList.Children != null))
			{
				childPosition = 0;
				tempPosition = 0;
				entityTokenCount = entityTokenList.Children.Count();
				// tempPosition limits the loop to one pass per child, and childPosition stops it
				// once the children are used up. For example, with three children that each use
				// one token, the loop runs three times; a child that uses two tokens ends it after
				// two passes.
				while (tempPosition++ < entityTokenCount && childPosition < entityTokenCount)
				{
					IfcFillStyleSelect FillStylesToBeAdded = (IfcFillStyleSelect)IfcFillStyleSelect.GenerateIfcFillStyleSelectFromEntityTokenList(entityTokenList.Children, ref childPosition);
					// Whatever the generator returns is added, null included, so one child can
					// give a null entry.
					this.FillStyles.Add(FillStylesToBeAdded);
				}
			}
		}

		public static IFCBasicObject GenerateIfcFillAreaStyleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			string entityTokenBuffer = (string)entityTokens[position].EntityTokenBuffer;
			string ifcType = IFCDataTransformation.GetType(entityTokenBuffer);

			// We traverse all and collect all the members
			if (ifcType == "IFCFILLAREASTYLE")
			{
				++position;
			}
			// 1. We might have a pure reference
			else 
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcFillAreaStyle(new IFCObjectReference(referenceIndex));
				}
			}

			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcFillAreaStyle ifcFillAreaStyle = new IfcFillAreaStyle(index);
			++position;

			int childPosition = 0;
			ifcFillAreaStyle.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcFillAreaStyle;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}

			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;

			// IfcFillStyleSelect
			if (this.FillStyles != null)
			{
				// listCount is read once, which holds because each replacement removes one item
				// and inserts one at the same index.
				for (int i = 0, listCount = this.FillStyles.Count; i < listCount; ++i)
				{
					if (this.FillStyles[i] != null && this.FillStyles[i].IsReference())
					{
						referenceIndex = this.FillStyles[i].ObjectReference.ReferenceIndex;
						IfcFillStyleSelect referencedTarget = null;
						if (objectDictionary.ContainsKey(referenceIndex))
						{
							if (!this.FillStyles[i].IsSelectType())
							{
								// The as cast gives null when the referenced entry is not an
								// IfcFillStyleSelect.
								referencedTarget = objectDictionary[referenceIndex] as IfcFillStyleSelect;
							}
							else
							{
								referencedTarget = new IfcFillStyleSelect(referenceIndex);
								referencedTarget.ResolveReferences(objectDictionary);
							}
						}

						// The placeholder is replaced at the same index, so order is kept; an
						// index missing from the dictionary leaves a null entry there.
						this.FillStyles.RemoveAt(i);
						this.FillStyles.Insert(i, referencedTarget);
					}
				}
			}

		}
	}
}
