/*
 * Represents a window element with an overall height and width, built from parsed entity tokens in
 * two stages. The static generator consumes one token and returns null, a placeholder holding only
 * a reference index, or a window filled from the nested parameter list after the base class reads
 * the inherited attributes. ResolveReferences then runs with a dictionary of parsed objects keyed
 * by index and replaces any measure still held as a reference.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// A window is a wall opening with a fitting used as normal window to allow light into a building. It allows vision through openings in the external envelope when located in the external wall. Windows can have different operational types like sliding, swinging, revolving, pivoting etc. Windows are normally used as external wall openings but can also be applied within the internal wall structure. 
    /// </summary>
    public class IfcWindow : IfcBuildingElement
    {
        public IfcWindow(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Placeholder for a referenced window; the owning object's ResolveReferences later swaps
        /// it for the dictionary entry with that index.
        /// </summary>
        public IfcWindow(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        public IfcPositiveLengthMeasure OverallHeight { get; set; }

        public IfcPositiveLengthMeasure OverallWidth { get; set; }


        #region IFC Helpers
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Inherited attributes come before the window's own in the parameter list, so the base
            // must consume them first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Both reads share position, so height must be read before width to match their order;
            // the as cast gives null if the helper returns another type.
            OverallHeight = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            OverallWidth = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;

        }

        /// <summary>
        /// For example, a type token at 0 and a parameter list at 1 move position to 1, the list
        /// becomes a new window and position ends at 2; a reference token with index 45 instead
        /// returns a placeholder with position at 1.
        /// </summary>
        public static IFCBasicObject GenerateIfcWindowFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed and gives null, so the caller's next read starts after
            // it.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var objectBuffer = entityTokens[position].EntityTokenBuffer;
            var objectType = IFCDataTransformation.GetType(objectBuffer);
            if (objectType == "IFCWINDOW")
            {
                position++;
            }
            else //it is a pointer
            {
                var refIndex = IFCDataTransformation.GetReferenceIndex(objectBuffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcWindow(new IFCObjectReference(refIndex));
                }
            }

            // If neither a type name nor a reference matched, position was not moved and the same
            // token is tried as the parameter list; a token that is not a list gives null.
            var ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (ifcEntityTokenList == null)
            {
                return null;
            }

            IfcWindow ifcWindow = new IfcWindow(index);
            position++;
            // Children use their own counter from zero, so the outer position only steps past the
            // list token.
            var _position = 0;
            ifcWindow.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref _position);

            return ifcWindow;

        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int oId = 0;

            if (OverallHeight != null && OverallHeight.IsReference())
            {
                oId = OverallHeight.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    // A non-select type takes the dictionary object itself, null if it is not a
                    // length measure; a select type gets a new measure built with oId as its
                    // index, which then resolves its own references.
                    if (!OverallHeight.IsSelectType())
                    {
                        OverallHeight = objectDictionary[oId] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        OverallHeight = new IfcPositiveLengthMeasure(oId);
                        OverallHeight.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary clears the measure instead of keeping a
                    // reference.
                    OverallHeight = null;
                }
            }

            if (OverallWidth != null && OverallWidth.IsReference())
            {
                oId = OverallWidth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!OverallWidth.IsSelectType())
                    {
                        OverallWidth = objectDictionary[oId] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        OverallWidth = new IfcPositiveLengthMeasure(oId);
                        OverallWidth.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    OverallWidth = null;
                }
            }
        }
        #endregion
    }
}
