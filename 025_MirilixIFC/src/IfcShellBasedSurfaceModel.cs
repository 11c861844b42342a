/*
 * Parses a shell-based surface model whose only own attribute is a list of shell select values.
 * The member parser lets the base class consume the inherited attributes, then reads one nested
 * list and asks IfcShell's generator for each child in turn. ResolveReferences walks that list
 * afterwards and replaces every element that is still a reference. A select-type element is
 * rebuilt as a new IfcShell wrapper keyed by the referenced index, which then fills its closed or
 * open field from the same dictionary entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcShellBasedSurfaceModel : IfcGeometricRepresentationItem
    {
        public IfcShellBasedSurfaceModel(int index = -1) : base(index) { }
        public IfcShellBasedSurfaceModel(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Holds one entry per parsed child; an entry is null where a child could not be parsed or
        /// a reference could not be resolved.
        /// </summary>
        public List<IfcShell> SbsmBoundary { get; set; }

        #region Generators

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // roughLoopBreaker tracks the read position in the nested list, and
            // multiPurposeCounter limits the loop to the child count. Together they stop the loop
            // even when IfcShell's generator returns null without advancing.
            int roughLoopBreaker = 0;
            int i = 0;
            int multiPurposeCounter = 0;
            IFCEntityTokenList multiPurposeEntityTokenList = null;
            SbsmBoundary = new List<IfcShell>();
            // The list always consumes one token, which keeps any following attribute aligned even
            // when this token is not a list.
            multiPurposeEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (multiPurposeEntityTokenList != null && multiPurposeEntityTokenList.Children != null)
            {
                roughLoopBreaker = 0;
                multiPurposeCounter = 0;
                i = multiPurposeEntityTokenList.Children.Count();
                // Example: with children #20 and #21 the loop runs twice, adds two reference
                // wrappers and ends with roughLoopBreaker at 2.
                while (multiPurposeCounter++ < i && roughLoopBreaker < i)
                {
                    IfcShell item = (IfcShell)IfcShell.GenerateIfcShellFromEntityTokenList(multiPurposeEntityTokenList.Children, ref roughLoopBreaker);
                    // Null results are added too, so the list positions line up with the child
                    // positions whenever each child consumes one token.
                    SbsmBoundary.Add(item);
                }
            }
        }

        /// <summary>
        /// Follows the shared generator pattern. An optional marker is consumed and gives null, and
        /// a reference gives a placeholder. A type name or a bare list leads to member parsing, and
        /// a non-list where the list belongs gives null.
        /// </summary>
        public static IFCBasicObject GenerateIfcShellBasedSurfaceModelFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string buffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(buffer);
            if (tokenType == "IFCSHELLBASEDSURFACEMODEL")
            {
                ++position;
            }
            else
            {
                int refernceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (refernceIndex >= 0)
                {
                    ++position;
                    return new IfcShellBasedSurfaceModel(new IFCObjectReference(refernceIndex));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcShellBasedSurfaceModel obj = new IfcShellBasedSurfaceModel(index);
            ++position;
            int infinitLoopChecker = 0;
            // Members are read from the children with a counter starting at 0; the outer position
            // already points past the list token.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref infinitLoopChecker);

            return obj;
        }

        #endregion

        #region Resolve References

        /// <summary>
        /// Leaves non-reference entries and null entries untouched. Each reference entry becomes a
        /// resolved shell, or null when its index is missing.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
            if (SbsmBoundary != null)
            {
                int count = SbsmBoundary.Count;
                for (int i = 0; i < count; ++i)
                {
                    if (SbsmBoundary[i] != null && SbsmBoundary[i].IsReference())
                    {
                        referenceIndex = SbsmBoundary[i].ObjectReference.ReferenceIndex;
                        IfcShell ShellValue = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!SbsmBoundary[i].IsSelectType())
                            {
                                // The dictionary entry is cast directly, so an entry that is not
                                // an IfcShell also gives null.
                                ShellValue = objectDictionary[referenceIndex] as IfcShell;
                            }
                            else
                            {
                                // The new wrapper's own index is the referenced index, so its
                                // ResolveReferences fills whichever field matches that entry.
                                // Example: index 40 holding an IfcClosedShell gives a wrapper
                                // whose GetValue returns that shell.
                                ShellValue = new IfcShell(referenceIndex);
                                ShellValue.ResolveReferences(objectDictionary);
                            }
                        }
                        // Remove then insert at the same slot replaces the element without
                        // changing Count, so the precomputed loop bound stays correct.
                        SbsmBoundary.RemoveAt(i);
                        SbsmBoundary.Insert(i, ShellValue);
                    }
                }
            }
        }

        #endregion
    }
}
