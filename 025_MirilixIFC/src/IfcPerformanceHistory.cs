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
    /// Auto-generated code from <see cref="https://standards.buildingsmart.org/IFC/RELEASE/IFC4/ADD2/TC1/HTML/link/ifcperformancehistory.htm">IfcPerformanceHistory</see>
    /// </summary>
    public class IfcPerformanceHistory : IfcControl
    {
        #region Attributes

        public IfcLabel LifeCyclePhase { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for C++ wrapper.
        /// </summary>
        /// <param name="index">Index within the list.</param>
        public IfcPerformanceHistory(Int32 index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor to generate reference.
        /// </summary>
        /// <param name="objectReference">Object reference.</param>
        public IfcPerformanceHistory(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Functions
        /// <summary>
        /// The label follows all IfcControl fields in token order, so the base call must run first.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if (null == entityTokens) return;
            // Call base
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Continue for current class
            LifeCyclePhase = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Helper method to generate a IfcPerformanceHistory object from a string.
        /// Note that this method is also used in the more generic "unconnected" objects.
        /// </summary>
        /// <param name="entityTokens">List<IFCEntityToken int positional parameters>.</param>
        /// <param name="position">Reference for position within entityTokens list.</param>
        /// <returns>IfcPerformanceHistory object.</returns>
        public static IFCBasicObject GenerateIfcPerformanceHistoryFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, int index = -1)
        {
            // Null input or a position past the end returns null without moving position.
            if (null == entityTokens) return null;
            if (position >= entityTokens.Count) return null;
            // An absent optional value is skipped so that following fields stay aligned.
            if (entityTokens[position].IsOptional())
            {
                position++; // Optional value is not existing.
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            if (entityType == "IFCPERFORMANCEHISTORY")
            {
                position++;
            }
            else
            {
                // Check if reference is existing.
                Int32 referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A reference token gives a placeholder carrying only the index, resolved later.
                if (0 <= referenceIndex)
                {
                    position++;
                    return new IfcPerformanceHistory(new IFCObjectReference(referenceIndex));
                }
            }
            // The data is bend in an separate EntityTokenList
            IFCEntityTokenList sublist = entityTokens[position] as IFCEntityTokenList;
            // A non-sublist token yields null. Position may already be past a type token.
            if (null == sublist) return null;
            IfcPerformanceHistory retVal = new IfcPerformanceHistory(index);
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
            // A null dictionary leaves every reference unresolved.
            if (null == objectDictionary) return;
            // First do this for super class...
            base.ResolveReferences(objectDictionary);
            // ... then for current class
            int hashKey = 0;
            // One instance of the IfcLabel class.
            if (null != LifeCyclePhase && LifeCyclePhase.IsReference())
            {
                hashKey = LifeCyclePhase.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(hashKey))
                {
                    // An explicit reference takes the shared dictionary object. The `as` cast
                    // gives null if that object is not an IfcLabel.
                    if (!LifeCyclePhase.IsSelectType())
                    {
                        // This is an explicit reference only.
                        LifeCyclePhase = objectDictionary[hashKey] as IfcLabel;
                    }
                    else
                    {
                        // This is a type instance. We have to create a variable for this data.
                        LifeCyclePhase = new IfcLabel(hashKey);
                        // The new select instance must resolve its own references before it is
                        // used.
                        LifeCyclePhase.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                   // An unknown key clears the field instead of keeping an unresolved placeholder.
                   LifeCyclePhase = null;
                }
            }
        }
        #endregion
    }


}
