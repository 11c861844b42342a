using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// EXPRESS Language: IfcFlowTerminalType (Supertype), TYPE 
	/// </summary>
	public class IfcFireSuppressionTerminalType : IfcFlowTerminalType
	{
		/// <summary>
		/// Constructors in this class need to call the IfcBaseClass constructor in order to assign
		/// unique indexes.
		/// </summary>
		/// <param name="index"></param>
		public IfcFireSuppressionTerminalType(int index = -1) : base(index)
		{
		}

		/// <summary>
		/// This is the base constructor for the case when an IFCObjectReference has been defined 
		/// in the EXPRESS language. 
		/// </summary>
		/// <param name="objectReference">An IFCObjectReference just pointing to the memory location where
		/// the real object is going to be placed</param>
		public IfcFireSuppressionTerminalType(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		/// <summary>
		/// Required member variable as defined by the EXPRESS file.
		/// Defined in the derived class.
		/// </summary>
		public IfcFireSuppressionTerminalTypeEnum PredefinedType { get; set; }



		/// <summary>
		/// A helper function to pull basic variables out of the parent class, as well as go down
		/// the data structure to bring in child classes.  It reads the entityTokens, which holds 
		/// the string variables, and as they are processed, they are removed from the list.
		/// </summary>
		/// <param name="entityTokens">The entity tokens that have been pulled from the file, one for
		/// each variable that needs to be assigned to a member.  These are pulled out in order.</param>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			// Supertype attributes come first in the token order, so the base must consume its
			// tokens before PredefinedType is read.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);


			// PredefinedType : IfcFireSuppressionTerminalTypeEnum;
            this.PredefinedType = (IfcFireSuppressionTerminalTypeEnum) IfcFireSuppressionTerminalTypeEnum.GenerateIfcFireSuppressionTerminalTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		/// <summary>
		/// This function is used when the object reference is known not to be a reference.  This is the
		/// default behavior.  Call functions use it along with the code to determine if the object is
		/// a reference or not.
		/// </summary>
		/// <param name="entityTokens"></param>
		/// <param name="position"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public static IFCBasicObject GenerateIfcFireSuppressionTerminalTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || (position >= entityTokens.Count))
				return null;

			IFCEntityToken entityToken = entityTokens[position];
			if (entityToken.IsOptional())
			{
				position++;
				return null;
			}



			string tmpBuffer = entityToken.EntityTokenBuffer;
			string typeName = IFCDataTransformation.GetType(tmpBuffer);

			// Unlike the enum parsers, the type name token here is followed by the attribute list
			// read below.
			if (typeName == "IFCFIRESUPPRESSIONTERMINALTYPE")
			{
				position++; // This is valid only if it is one of these
			}
			else
			{
				// A reference returns a placeholder that only holds the index; its members stay
				// empty until resolved.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(tmpBuffer);
				if (referenceIndex >= 0)
				{
					position++;
					return new IfcFireSuppressionTerminalType(new IFCObjectReference(referenceIndex));
				}

			}



			// Reached both after a type name and for a bare attribute list; anything else returns
			// null.
			IFCEntityTokenList childEntityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (childEntityTokenList == null)
				return null;

			IfcFireSuppressionTerminalType ifcObject = new IfcFireSuppressionTerminalType(index);
			// The outer position steps over the attribute list as a whole; its children are read
			// from zero.
			position++;
			int zero = 0;
			ifcObject.GenerateMembersFromEntityTokens(childEntityTokenList.Children, ref zero);





			return ifcObject;
		}

		/// <summary>
		/// This helper function resolves members that are stored as object references and not defined explicitly 
		/// until after all the child classes have been completed.
		/// </summary>
		/// <param name="objectDictionary">An index of objects that have been read in.  The object reference contains
		/// an index into this dictionary in order to assign the object pointer for that reference.</param>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
				return;

			// Base references are resolved before this type's own members.
			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;


			// Only a placeholder needs linking; a value parsed in place is left as is.
			if (this.PredefinedType != null && this.PredefinedType.IsReference())
			{
				referenceIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.PredefinedType.IsSelectType())
					{
						// A dictionary entry of another type makes the as-cast give null.
						this.PredefinedType = objectDictionary[referenceIndex] as IfcFireSuppressionTerminalTypeEnum;
					}
					else
					{
						// Select types are rebuilt from the index and resolved recursively instead
						// of taken from the dictionary.
						this.PredefinedType = new IfcFireSuppressionTerminalTypeEnum(referenceIndex);
						this.PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// A reference to an index not in the dictionary clears the member rather than
					// keep a dangling placeholder.
					this.PredefinedType = null;
				}
			}

		}
	}
}
