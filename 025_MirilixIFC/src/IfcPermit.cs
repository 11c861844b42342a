using System;
using System.Collections.Generic;
using System.Windows;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Linq;

namespace Mirilix.IFC
{
    // NOTE: Any type which ends with "List" is a custom type which just defines a specialized collection.

    /// <summary>
    /// Auto-generated code from <see cref="https://standards.buildingsmart.org/IFC/RELEASE/IFC4/ADD2/TC1/HTML/link/ifcpermit.htm">IfcPermit</see>
    /// </summary>
    public class IfcPermit : IfcControl
    {
        #region Attributes

        public IfcIdentifier PermitID { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for C++ wrapper.
        /// </summary>
        /// <param name="index">Index within the list.</param>
        public IfcPermit(Int32 index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor to generate reference.
        /// </summary>
        /// <param name="objectReference">Object reference.</param>
        public IfcPermit(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Functions
        /// <summary>
        /// The identifier follows all IfcControl fields, so the base call must consume its tokens
        /// first.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if (null == entityTokens) return;
            // Call base
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Continue for current class
            PermitID = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Helper method to generate a IfcPermit object from a string.
        /// Note that this method is also used in the more generic "unconnected" objects.
        /// </summary>
        /// <param name="entityTokens">List<IFCEntityToken int positional parameters>.</param>
        /// <param name="position">Reference for position within entityTokens list.</param>
        /// <returns>IfcPermit object.</returns>
        public static IFCBasicObject GenerateIfcPermitFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, int index = -1)
        {
            // Null input or a position past the end returns null without moving position.
            if (null == entityTokens) return null;
            if (position >= entityTokens.Count) return null;
            // An absent optional value is consumed so that following tokens stay aligned.
            if (entityTokens[position].IsOptional())
            {
                position++; // Optional value is not existing.
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            if (entityType == "IFCPERMIT")
            {
                position++;
            }
            else
            {
                // Check if reference is existing.
                Int32 referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A reference token yields a placeholder that holds only the index until
                // ResolveReferences runs.
                if (0 <= referenceIndex)
                {
                    position++;
                    return new IfcPermit(new IFCObjectReference(referenceIndex));
                }
            }
            // The data is bend in an separate EntityTokenList
            IFCEntityTokenList sublist = entityTokens[position] as IFCEntityTokenList;
            // A non-sublist token yields null. Position may already be past a type token.
            if (null == sublist) return null;
            IfcPermit retVal = new IfcPermit(index);
            position++;
            int positionRef = 0;
            retVal.GenerateMembersFromEntityTokens(sublist.Children, ref positionRef);
            return retVal;
        }

        /// <summary>
        /// Will resolve all references in this object.
        /// </summary>
        /// <param name="objectDictionary"><see cref="IFCBasicObject"/> dictionary reference in read order. My not be null.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // A null dictionary leaves PermitID unresolved.
            if (null == objectDictionary) return;
            // First do this for super class...
            base.ResolveReferences(objectDictionary);
            // ... then for current class
            int hashKey = 0;
            // One instance of the IfcIdentifier class.
            if (null != PermitID && PermitID.IsReference())
            {
                hashKey = PermitID.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(hashKey))
                {
                    // A plain reference shares the dictionary object, which becomes null if it is
                    // not an IfcIdentifier. A select type is rebuilt and resolves itself.
                    if (!PermitID.IsSelectType())
                    {
                        // This is an explicit reference only.
                        PermitID = objectDictionary[hashKey] as IfcIdentifier;
                    }
                    else
                    {
                        // This is a type instance. We have to create a variable for this data.
                        PermitID = new IfcIdentifier(hashKey);
                        PermitID.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                   // An unknown key clears PermitID.
                   PermitID = null;
                }
            }
        }
        #endregion
    }


}
