/*
 * Parses and resolves an IfcSimpleProperty, which has no attributes beyond those of IfcProperty.
 * The generator recognises the type name, a reference or a bare list. For a list it builds the
 * object and lets the base class read the inherited members from the list's children.
 * ResolveReferences only forwards to the base after a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSimpleProperty : IfcProperty
    {
        public IfcSimpleProperty(int index = -1) : base(index) { }
        public IfcSimpleProperty(IFCObjectReference objectReference) : base(objectReference) { }

        #region Generators

        /// <summary>
        /// The base class reads every attribute, so position ends where the base parsing leaves it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcSimplePropertyFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // The optional marker is consumed so the caller's next attribute starts on the
            // following token.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(buffer);
            // Only the exact name IFCSIMPLEPROPERTY is consumed; any other name is tried as a
            // reference next.
            if (tokenType == "IFCSIMPLEPROPERTY")
            {
                ++position;
            }
            else
            {
                int refernceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (refernceIndex >= 0)
                {
                    ++position;
                    // A reference consumes one token and yields an object holding only the index,
                    // to be replaced during the owner's resolution.
                    return new IfcSimpleProperty(new IFCObjectReference(refernceIndex));
                }
            }

            // A non-list here returns null. If the type name was consumed it stays consumed;
            // otherwise position is unchanged.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcSimpleProperty obj = new IfcSimpleProperty(index);
            ++position;
            int infinitLoopChecker = 0;
            // Children are read from index 0 with a local counter, separate from the caller's
            // position, which has already moved past the list.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref infinitLoopChecker);

            return obj;
        }

        #endregion

        #region Resolve References

        /// <summary>
        /// Guards against a null dictionary; all real resolution happens in the base classes.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
        }

        #endregion
    }
}
