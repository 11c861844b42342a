using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Unit
{
    /// <summary>
    /// This class represents the IFCUnitAssignment entity.
    /// </summary>
    public class IFCUnitAssignment : IFCBasicObject
    {
		/// <summary>
		/// After parsing, entries are reference placeholders; after ResolveReferences they are the
		/// resolved units or null.
		/// </summary>
		public List<IFCUnit> Units { get => this.m_oUnits; set => this.m_oUnits = value; }
		protected List<IFCUnit> m_oUnits = new List<IFCUnit>();

		public IFCUnitAssignment(int index = -1) : base(index)
        {
        }

        public IFCUnitAssignment(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// This method uses the index number in an entity token that is a reference identifier (i.e. #35) to retrieve the actual object
        /// from the object dictionary and replace the reference in the list, which carries the index number.
        /// </summary>
		/// <param name="objectDictionary"></param>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			base.ResolveReferences(objectDictionary);

			// With no dictionary the placeholders are left as they are.
			if (objectDictionary == null || this.m_oUnits == null)
			{
				return;
			}

			// The count is taken once; this is sound because each pass removes one item and
			// inserts one, so the length never changes.
			int nCount = this.m_oUnits.Count();
			for (int nPos = 0; nPos < nCount; nPos++)
			{
				// Entries that are already real objects are left alone, so calling this twice does
				// no harm.
				if (this.Units[nPos] == null || !this.Units[nPos].IsReference())
				{
					continue;
				}

				//Retrieve the index number and then use it to retrieve the object from the dictionary.
				Int32 nIndex = this.Units[nPos].ObjectReference.ReferenceIndex;

				// An index missing from the dictionary, or an entry that is not an IFCUnit, puts
				// null in this slot while keeping the list order.
				IFCUnit refObject = null;
				if (objectDictionary.ContainsKey(nIndex))
				{
					refObject = objectDictionary[nIndex] as IFCUnit;
				}

				//Remove the old list item and add the new one.
				this.m_oUnits.RemoveAt(nPos);
				this.m_oUnits.Insert(nPos, refObject);
			}
		}

		/// <summary>
		/// This method parses the entity token list and populates the internal members of this object accordingly.
		/// </summary>
		/// <param name="entityTokens"></param>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
		{
			base.GenerateMembersFromEntityTokens(entityTokens);

			// A fresh list is made on every parse, so earlier units never stay behind.
			this.m_oUnits = new List<IFCUnit>();
			if (entityTokens == null || entityTokens.Count == 0)
			{
				return;
			}

			// Token 0 must be the list of unit references; any other token kind leaves the list
			// empty.
			IFCEntityTokenList oTokenList = entityTokens[0] as IFCEntityTokenList;
			if (oTokenList == null || oTokenList.Children == null)
			{
				return;
			}

			foreach (IFCEntityToken oToken in oTokenList.Children)
			{
				string xBuffer = oToken.EntityTokenBuffer;
				Int32 nIndex = IFCUtil.GetReferenceIndex(xBuffer);
				// Tokens that are not references, where GetReferenceIndex returns -1, are skipped,
				// so the list can be shorter than the token list.
				if (nIndex == -1)
				{
					continue;
				}
				
				this.m_oUnits.Add(new IFCUnit(new IFCObjectReference(nIndex)));
			}
		}

		/// <summary>
		/// This function generates an IFCUnitAssignment object from an IFCEntity.
		/// </summary>
		/// <param name="ifcEntity"></param>
		/// <param name="objectDictionary"></param>
		/// <param name="index">the object index.</param>
		/// <returns></returns>
		public static IFCBasicObject GenerateUnitAssignmentFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Same two-token shape check as the other generators.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count() != 2)
            {
                return null;
            }

            IFCEntityTokenList oUnitList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (oUnitList == null || oUnitList.Children == null)
            {
                return null;
            }

            IFCUnitAssignment oValue = new IFCUnitAssignment(index);
            oValue.GenerateMembersFromEntityTokens(oUnitList.Children);

            return oValue;
        }

    }
}
