using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// EXPRESS Language: IfcDistributionFlowElement (Supertype), ENTITY 
	/// </summary>
	public class IfcFlowFitting : IfcDistributionFlowElement
	{
		/// <summary>
		/// Constructors in this class need to call the IfcBaseClass constructor in order to assign
		/// unique indexes.
		/// </summary>
		/// <param name="index"></param>
		public IfcFlowFitting(int index = -1) : base(index)
		{
		}

		/// <summary>
		/// This is the base constructor for the case when an IFCObjectReference has been defined 
		/// in the EXPRESS language. 
		/// </summary>
		/// <param name="objectReference">An IFCObjectReference just pointing to the memory location where
		/// the real object is going to be placed</param>
		public IfcFlowFitting(IFCObjectReference objectReference) : base(objectReference)
		{
		}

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

			// No attributes of its own; the supertype consumes all tokens.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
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
		public static IFCBasicObject GenerateIfcFlowFittingFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// Returns null without moving position when the list is missing or exhausted.
			if (entityTokens == null || (position >= entityTokens.Count))
				return null;

			IFCEntityToken entityToken = entityTokens[position];
			// An unset optional attribute still takes one token, so position moves past it.
			if (entityToken.IsOptional())
			{
				position++;
				return null;
			}



			string tmpBuffer = entityToken.EntityTokenBuffer;
			string typeName = IFCDataTransformation.GetType(tmpBuffer);

			// With a type name, the attribute list follows in the next token.
			if (typeName == "IFCFLOWFITTING")
			{
				position++; // This is valid only if it is one of these
			}
			else
			{
				// A reference returns a placeholder with only the index, linked later by
				// ResolveReferences.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(tmpBuffer);
				if (referenceIndex >= 0)
				{
					position++;
					return new IfcFlowFitting(new IFCObjectReference(referenceIndex));
				}

			}



			// Reached after a type name or for a bare attribute list; any other token returns
			// null.
			IFCEntityTokenList childEntityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (childEntityTokenList == null)
				return null;

			IfcFlowFitting ifcObject = new IfcFlowFitting(index);
			// The outer position skips the whole list while its children are read from zero.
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

			// No own members to link; only the supertype's references are resolved.
			base.ResolveReferences(objectDictionary);
		}
	}
}
