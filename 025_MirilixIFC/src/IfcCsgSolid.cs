using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
/// <summary>
/// ENTITY IfcCsgSolid
/// </summary>
	public class IfcCsgSolid : IfcSolidModel
	{
	/// <summary>
	/// Initialize a new instance of the <see cref="Mirilix.IFC.IfcCsgSolid" /> class.
	/// </summary>
		public IfcCsgSolid(int index = -1) : base(index) 
		{
		}

	/// <summary>
	/// Initialize a new instance of the <see cref="Mirilix.IFC.IfcCsgSolid" /> class.
	/// </summary>
		public IfcCsgSolid(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcCsgSelect TreeRootExpression { get; set; }

	/// <summary>
	/// read data from IFCEntityToken's buffer, and assign the value to members of my class 
	/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			// A null token list leaves every member unset rather than throwing.
			if (entityTokens == null) return;
			// The base type's members come first in the token list, so they must be read before
			// the tree root expression.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// SELF\IfcCsgSolid.TreeRootExpression - IfcCsgSelect
			this.TreeRootExpression = (IfcCsgSelect)IfcCsgSelect.GenerateIfcCsgSelectFromEntityTokenList(entityTokens, ref position);
		}

	/// <summary>
	/// create an instance of the class IfcCsgSolid, and assign its members according to the entities in entityTokens[position], the i(position) is increased by calling function IfcCsgSolid.GenerateMembersFromEntityToken()   
	/// </summary>
		public static IFCBasicObject GenerateIfcCsgSolidFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			
			// Past the end of the list, nothing is built and the position is left unchanged.
			if (entityTokens == null || position >= entityTokens.Count) return null;
			// An optional marker still uses up one token, so the fields after it stay aligned.
			if(entityTokens[position].IsOptional())
			{
				position ++;
				return null;
			} 
			

			IfcCsgSolid instance = null;
			string currentTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(currentTokenBuffer);

			// A token naming this type is a full definition; the position moves past the type name
			// onto its argument list.
			if (type == "IFCCSGSOLID") position++;
			else 
			{
				//see if the value has already been defined (i.e. is a reference but not the first occurence of it)
				int refIndex = IFCDataTransformation.GetReferenceIndex(currentTokenBuffer);
				// Any other token that parses as a reference index becomes a placeholder object,
				// filled in later by ResolveReferences.
				if (refIndex >= 0)
				{
					position ++;
					return new IfcCsgSolid(new IFCObjectReference(refIndex));
				}
			}

			// After a type name the next token must be the parenthesised argument list; if it is
			// not, nothing is built.
			IFCEntityTokenList etl = entityTokens[position] as IFCEntityTokenList;
			if(etl == null)
			{
				return null;
			}

			instance = new IfcCsgSolid(index);
			// The caller's position skips the whole argument list, while the members are read from
			// its children starting at zero.
			position++;//Forward position to step over this definition 
			int childPosition = 0;
			instance.GenerateMembersFromEntityTokens(etl.Children, ref childPosition);

			return instance;
		}




	/// <summary>
	/// resolve the forward reference
	/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);
			int referenceIndex = 0;
			// Only a placeholder left by the reader needs resolving; a value read in full is kept
			// as it is.
			if (this.TreeRootExpression!=null && this.TreeRootExpression.IsReference())
			{    // SELF\IfcCsgSolid.TreeRootExpression - IfcCsgSelect
				referenceIndex = this.TreeRootExpression.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					// A select type is wrapped in a new object and resolved again, instead of
					// being taken straight from the dictionary.
					if (!this.TreeRootExpression.IsSelectType())
						this.TreeRootExpression = objectDictionary[referenceIndex] as IfcCsgSelect;
					else
					{
						this.TreeRootExpression = new IfcCsgSelect(referenceIndex);
						this.TreeRootExpression.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// A reference missing from the dictionary clears the member, so callers must
					// allow for null after resolving.
					this.TreeRootExpression = null;
				}
			}
		}

	}
}
