/*
 * Describes a profile made of several member profiles and a label, read from tokens and then
 * linked by reference resolution. After the inherited profile attributes, one list token supplies
 * Profiles and the token after it supplies Label. The static generator yields null, a reference
 * placeholder, or a parsed instance. Placeholders in Profiles and Label remain until
 * ResolveReferences replaces them using the dictionary keyed by index.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCompositeProfileDef : IfcProfileDef
	{
		public List<IfcProfileDef> Profiles
		{ get; set; }
		public IfcLabel Label
		{ get; set; }

		public IfcCompositeProfileDef(int index = -1) : base(index) {}

		public IfcCompositeProfileDef(IFCObjectReference objectReference) : base(objectReference) {}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			int j = 0;
			int count = 0;
			int k = 0;
			IFCEntityTokenList tokenList = null;
			Profiles = new List<IfcProfileDef>();
			// The profile list token is consumed whether or not it is a list, so Label is always
			// read from the token that follows it.
			tokenList = entityTokens[position++] as IFCEntityTokenList;
			if (tokenList != null && tokenList.Children != null)
			{
				j = 0;
				k = 0;
				count = tokenList.Children.Count();
				// k caps the passes at the child count, while j moves by the tokens each profile
				// consumes; three reference children, for example, give three placeholders.
				while (k++ < count && j < count)
				{
					IfcProfileDef value = (IfcProfileDef) IfcProfileDef.GenerateIfcProfileDefFromEntityTokenList(tokenList.Children, ref j);
					Profiles.Add(value);
				}
			}
			// Label is read through IfcLabel's own generator from the token after the profile
			// list.
			Label = (IfcLabel) IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcCompositeProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null) return null;
			if (position >= entityTokens.Count) return null;
			// optional
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			string bufer = entityTokens[position].EntityTokenBuffer;
			string ifcType = IFCDataTransformation.GetType(bufer);

			// For the type name, only that token is skipped; the list parsed below follows it.
			if (ifcType == "IFCCOMPOSITEPROFILEDEF") // IfcEntity
			{
				position++;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufer);
				if (refIndex >= 0)
				{
					position++;
					// A reference gives an instance with no profiles or label of its own until its
					// owner resolves references.
					return new IfcCompositeProfileDef(new IFCObjectReference(refIndex));
				}
			}

			IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			if (entityList == null) return null;

			IfcCompositeProfileDef ifcCompositeProfileDef = new IfcCompositeProfileDef(index);

			position++;
			int childPosition = 0;
			ifcCompositeProfileDef.GenerateMembersFromEntityTokens(entityList.Children, ref childPosition);

			return ifcCompositeProfileDef;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);

			int index = 0;

			if (Profiles != null)
				for (int i = 0, count = Profiles.Count; i < count; i++)
				{
					if (Profiles[i] != null && Profiles[i].IsReference())
					{
						index = Profiles[i].ObjectReference.ReferenceIndex;
						IfcProfileDef newObject = null;
						if (objectDictionary.ContainsKey(index))
						{
							// Select-type entries are rebuilt as a new IfcProfileDef with the same
							// index and resolved; other entries are cast from the dictionary,
							// which gives null on a mismatch.
							if (!Profiles[i].IsSelectType())
								newObject = objectDictionary[index] as IfcProfileDef;
							else
							{
								newObject = new IfcProfileDef(index);
								newObject.ResolveReferences(objectDictionary);
							}
						}
						// Removing and inserting at i keeps the list length unchanged, so count
						// and later indices stay valid during the loop.
						Profiles.RemoveAt(i);
						Profiles.Insert(i, newObject);
					}
				}

			if (Label != null && Label.IsReference())
			{
				index = Label.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(index))
				{
					// Label is replaced the same way, and is set to null when its index is absent.
					if (!Label.IsSelectType())
						Label = objectDictionary[index] as IfcLabel;
					else
					{
						Label = new IfcLabel(index);
						Label.ResolveReferences(objectDictionary);
					}
				}
				else Label = null;
			}
		}
	}
}
