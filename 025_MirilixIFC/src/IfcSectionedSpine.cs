/*
 * Holds a spine curve and two lists, one of profiles and one of 3D placements, read from tokenized
 * entity data and later linked to the objects they reference. The static generator recognises a
 * typed entity, a reference or an optional marker. For an entity it passes the child tokens to
 * GenerateMembersFromEntityTokens, which reads the base attributes, then the curve, then one
 * aggregate token per list, in that order. ResolveReferences must run after all objects are
 * parsed, so that it can replace the placeholders in the curve and in both lists from the index
 * dictionary.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Linq;


namespace Mirilix.IFC
{
    /// <summary>
    /// <para>A series of CrossSections at positions along the SpineCurve.</para>
    /// <para>HISTORY IFC Release: IFC2x2, Status: TECHNICALCORRIGENDUM, Change: Added</para>
    /// </summary>
    public class IfcSectionedSpine : IfcGeometricRepresentationItem
    {
        /*** Constructor ***/

        public IfcSectionedSpine(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Builds a placeholder that carries only another entity's index, to be swapped out by the
        /// owner's ResolveReferences.
        /// </summary>
        public IfcSectionedSpine(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /*** Public Members ***/

        private IfcCompositeCurve _spineCurve = null;
        public IfcCompositeCurve SpineCurve { get => _spineCurve; set => _spineCurve = value; }

        /// <summary>
        /// Entries follow the order of the aggregate's children and may be null.
        /// </summary>
        private List<IfcProfileDef> _crossSections = null;
        public List<IfcProfileDef> CrossSections { get => _crossSections; set => _crossSections = value; }

        /// <summary>
        /// Filled from the aggregate token that follows the profile aggregate; entries may be null.
        /// </summary>
        private List<IfcAxis2Placement3D> _crossSectionPositions = null;
        public List<IfcAxis2Placement3D> CrossSectionPositions { get => _crossSectionPositions; set => _crossSectionPositions = value; }

        /*** Regular Methods ***/
#pragma warning disable
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Inherited attributes come before the curve in the token sequence, so the base parser
            // must run first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The curve generator advances position past its tokens; an optional marker gives null
            // and still moves on one token.
            _spineCurve = (IfcCompositeCurve)IfcCompositeCurve.GenerateIfcCompositeCurveFromEntityTokenList(entityTokens, ref position);
            {
                int position_list = 0;
                int count_list = 0;
                int count = 0;
                IFCEntityTokenList tokenlist = null;
                // Created before the token check, so an aggregate that is not a token list leaves
                // an empty list rather than null.
                _crossSections = new List<IfcProfileDef>();
                // Each aggregate is a single outer token and is consumed here whatever its size.
                tokenlist = entityTokens[position++] as IFCEntityTokenList;
                if (tokenlist != null && tokenlist.Children != null)
                {
                    position_list = 0;
                    count_list = 0;
                    count = tokenlist.Children.Count();
                    // The loop runs at most once per child, and the count_list cap ends it even
                    // when a generator does not advance position_list. For example, three
                    // reference children give three placeholder entries, and the loop ends with
                    // position_list at 3.
                    while (count_list++ < count && position_list < count)
                    {
                        IfcProfileDef member = (IfcProfileDef)IfcProfileDef.GenerateIfcProfileDefFromEntityTokenList(tokenlist.Children, ref position_list);
                        // Null results are added too, so the list can hold null entries.
                        _crossSections.Add(member);
                    }
                }
            }

            {
                int position_list = 0;
                int count_list = 0;
                int count = 0;
                IFCEntityTokenList tokenlist = null;
                _crossSectionPositions = new List<IfcAxis2Placement3D>();
                // The second aggregate follows directly after the first, so the two lists must be
                // read in this order.
                tokenlist = entityTokens[position++] as IFCEntityTokenList;
                if (tokenlist != null && tokenlist.Children != null)
                {
                    position_list = 0;
                    count_list = 0;
                    count = tokenlist.Children.Count();
                    while (count_list++ < count && position_list < count)
                    {
                        IfcAxis2Placement3D member = (IfcAxis2Placement3D)IfcAxis2Placement3D.GenerateIfcAxis2Placement3DFromEntityTokenList(tokenlist.Children, ref position_list);
                        _crossSectionPositions.Add(member);
                    }
                }
            }

        }
#pragma warning restore
        /*** Static Members ***/

        /// <summary>
        /// <para>Tries to create an IFCEntity with the value type IfcSectionedSpine<para>
        /// <para>This method requires the type name inside IfcSectionedSpine EntityTokenList, if not available the object must be a reference<para>
        /// </summary>
        public static IFCBasicObject GenerateIfcSectionedSpineFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no list or no token left, null is returned and position is not moved.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional marker is consumed as one token and means that no spine is given.
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            {
                string buffer = entityTokens[position].EntityTokenBuffer;
                string type = IFCDataTransformation.GetType(buffer);

                // The type name is consumed; the token after it must be the attribute list.
                if (type == "IFCSECTIONEDSPINE")
                {
                    position = position + 1;
                }
                else
                {
                    // try to get a reference
                    int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                    // A reference becomes a placeholder after one token is consumed; its target is
                    // looked up in ResolveReferences.
                    if (referenceIndex >= 0)
                    {
                        position = position + 1;
                        return new IfcSectionedSpine(new IFCObjectReference(referenceIndex));
                    }
                }
            }

            // contain the properties of the entity
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            // Reached after a type name, or when the current token is itself the attribute list;
            // any other token yields null.
            if (entityTokenList == null)
                return null;

            IfcSectionedSpine ifcObj = new IfcSectionedSpine(index);

            position = position + 1;    // consume the token containing the entity information

            // generate the properties of this entity
            int internalPosition = 0;
            // Children are read with their own index from zero, so the outer position advances
            // only by the one list token.
            ifcObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref internalPosition);
            return ifcObj;
        }

        /*** ResolveReferences ***/

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int refId = 0;
            // A curve placeholder is replaced by the dictionary entry through an as cast, rebuilt
            // from refId if it is a select type, or set to null if the index is missing.
            if (_spineCurve != null && _spineCurve.IsReference())
            {
                refId = _spineCurve.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refId))
                {
                    if (_spineCurve.IsSelectType() == false)
                    {
                        _spineCurve = objectDictionary[refId] as IfcCompositeCurve;
                    }
                    else
                    {
                        _spineCurve = new IfcCompositeCurve(refId);
                        _spineCurve.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    _spineCurve = null;
                }
            }

            // Only placeholder entries are resolved; entries that already hold parsed objects stay
            // as they are.
            if (_crossSections != null)
            {
                int countMembers = _crossSections.Count;
                for (int i = 0; i < countMembers; i++)
                {
                    IfcProfileDef item = _crossSections[i];
                    if (item != null && item.IsReference())
                    {
                        refId = item.ObjectReference.ReferenceIndex;
                        // newvalue stays null for a missing index, so the entry becomes null
                        // instead of being dropped.
                        IfcProfileDef newvalue = null;
                        if (objectDictionary.ContainsKey(refId))
                        {
                            if (item.IsSelectType() == false)
                            {
                                newvalue = objectDictionary[refId] as IfcProfileDef;
                            }
                            else
                            {
                                newvalue = new IfcProfileDef(refId);
                                newvalue.ResolveReferences(objectDictionary);
                            }
                        }

                        // Replacing at i keeps the length and order unchanged, which is why
                        // countMembers can be read once.
                        _crossSections.RemoveAt(i);
                        _crossSections.Insert(i, newvalue);
                    }
                }
            }

            if (_crossSectionPositions != null)
            {
                int countMembers = _crossSectionPositions.Count;
                for (int i = 0; i < countMembers; i++)
                {
                    IfcAxis2Placement3D item = _crossSectionPositions[i];
                    if (item != null && item.IsReference())
                    {
                        refId = item.ObjectReference.ReferenceIndex;
                        IfcAxis2Placement3D newvalue = null;
                        if (objectDictionary.ContainsKey(refId))
                        {
                            if (item.IsSelectType() == false)
                            {
                                newvalue = objectDictionary[refId] as IfcAxis2Placement3D;
                            }
                            else
                            {
                                newvalue = new IfcAxis2Placement3D(refId);
                                newvalue.ResolveReferences(objectDictionary);
                            }
                        }

                        // The same in-place replacement keeps the placement entries in their child
                        // order.
                        _crossSectionPositions.RemoveAt(i);
                        _crossSectionPositions.Insert(i, newvalue);
                    }
                }
            }
        }
    }
}
