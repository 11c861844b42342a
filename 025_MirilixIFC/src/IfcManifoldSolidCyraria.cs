/*
 * Reads a manifold solid entity from a parsed token stream and later replaces its Outer shell
 * placeholder with the real object. The static generator accepts a type token followed by a
 * bracketed token list, a bare reference index, or a list on its own. It passes the list's
 * children to GenerateMembersFromEntityTokens, which lets the base class read its members first
 * and then reads Outer from the next position. ResolveReferences should run only once every object
 * of the file is in the dictionary, keyed by index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	public class IfcManifoldSolidCyraria : IfcSolidModel {
		public IfcClosedShell Outer { get; set; }

		public IfcManifoldSolidCyraria(int index = -1) : base( index ) { }

		public IfcManifoldSolidCyraria(IFCObjectReference objectReference) : base(objectReference) { }

		protected override
		void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) // fills members from entityTokens
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Runs after the base class has moved position past its own members, so the shell
			// comes from the token that follows them; an optional token gives a null Outer.
			this.Outer = (IfcClosedShell)IfcClosedShell.GenerateIfcClosedShellFromEntityTokenList(entityTokens, ref position, -1);

		}

		public static IFCBasicObject GenerateIfcManifoldSolidCyrariaFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) // checks for IfcManifoldSolidCyraria at current position and returns corresponding object if exist
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
            
            // this could be a reference or a dataset
            string entityType = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityType);

            // Only this exact type string is taken as the type token. Any other string is tried as
            // a reference and, if that fails, falls through to the token-list check with position
            // unchanged.
            if ( type == "IFCMANIFOLDSOLIDBREP" ){
                position++; // type
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityType);
                if( referenceIndex >= 0 )
                {
                    position++; // reference
                    // The returned object holds only the index; its members stay unset until a
                    // containing object's ResolveReferences replaces it.
                    return new IfcManifoldSolidCyraria(new IFCObjectReference(referenceIndex));
                }

            }

            // With no bracketed list at the current position the result is null, and a type token
            // matched just before stays consumed.
            if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;
			IfcManifoldSolidCyraria s = new IfcManifoldSolidCyraria(index);
			position++; // data open
            
            // Members are read from index 0 of the child list, so the outer position moves by the
            // list token alone.
            int positionMember = 0; // member position
            s.GenerateMembersFromEntityTokens(tokenList.Children, ref positionMember);

			return s;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);

            int newIndex = 0;

            // Only placeholders built from a reference are replaced; a shell parsed inline is kept
            // as it is.
            if (this.Outer != null && this.Outer.IsReference())
            {
                newIndex = this.Outer.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(newIndex))
                {
                    if (!this.Outer.IsSelectType()) //this member is no select type - we can take it directly
                        this.Outer = objectDictionary[newIndex] as IfcClosedShell;
                    else
                    {
                        // For a select-typed member, a new shell carrying the referenced index is
                        // built and resolved against the same dictionary, rather than the
                        // dictionary entry being cast.
                        this.Outer = new IfcClosedShell(newIndex);
                        this.Outer.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.Outer = null; // reference the iuo this is not present in the file
            }
        }
    }
}
