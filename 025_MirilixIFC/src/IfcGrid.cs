/*
 * Parses a grid product with three lists of axes and links each axis reference to the parsed
 * object it names. The generator returns a reference wrapper for a reference token. Otherwise it
 * reads an attribute list, optionally preceded by its type name, and parses the list's children
 * with a fresh cursor. The inherited IfcProduct attributes come first, then the U, V and W axis
 * lists in that order, each one a nested token list. ResolveReferences runs the base pass, then
 * replaces each axis reference in place.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcGrid : IfcProduct
    {
        public IfcGrid(int index = -1) : base(index) { }
        public IfcGrid(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Parsing always sets these three lists, so they are empty rather than null when their
        /// token is not a list.
        /// </summary>
        public List<IfcGridAxis> UAxes { get; set; }
        public List<IfcGridAxis> VAxes { get; set; }
        public List<IfcGridAxis> WAxes { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base attributes are consumed first, which leaves position on the U axis list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int end = 0;
            int count = 0;
            int pos = 0;
            IFCEntityTokenList entityTokenList = null;

            UAxes = new List<IfcGridAxis>();
            // Position moves past this token even when it is not a list, so the V and W reads stay
            // aligned; UAxes then stays empty.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                pos = 0; count = 0;
                end = entityTokenList.Children.Count();
                // At most one attempt is made per child. An axis generator that returns null
                // without moving pos therefore cannot loop forever: with 3 children the loop stops
                // after 3 tries.
                while (count++ < end && pos < end)
                {
                    IfcGridAxis ifcGridAxis = IfcGridAxis.GenerateIfcGridAxisFromEntityTokenList(entityTokenList.Children, ref pos) as IfcGridAxis;
                    // Null results, such as those from optional markers, are added too, so list
                    // positions follow token positions.
                    UAxes.Add(ifcGridAxis);
                }
            }

            VAxes = new List<IfcGridAxis>();
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                pos = 0; count = 0;
                end = entityTokenList.Children.Count();
                while (count++ < end && pos < end)
                {
                    // Same per-child loop as for UAxes, writing into VAxes.
                    IfcGridAxis ifcGridAxis = IfcGridAxis.GenerateIfcGridAxisFromEntityTokenList(entityTokenList.Children, ref pos) as IfcGridAxis;
                    VAxes.Add(ifcGridAxis);
                }
            }

            WAxes = new List<IfcGridAxis>();
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                pos = 0; count = 0;
                end = entityTokenList.Children.Count();
                while (count++ < end && pos < end)
                {
                    // Same per-child loop as for UAxes, writing into WAxes.
                    IfcGridAxis ifcGridAxis = IfcGridAxis.GenerateIfcGridAxisFromEntityTokenList(entityTokenList.Children, ref pos) as IfcGridAxis;
                    WAxes.Add(ifcGridAxis);
                }
            }
        }

        public static IFCBasicObject GenerateIfcGridFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // In typed form the name token is consumed, and the attribute list is expected next.
            if (type == "IFCGRID") // type
            {
                ++position;
                
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)  // continue reference
                {
                    ++position;
                    return new IfcGrid(new IFCObjectReference(referenceIndex));
                }
                
            }

            // Both paths reach here with position on the expected attribute list; any other token
            // gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            IfcGrid ifcGrid = new IfcGrid(index);
            // The outer position steps over the whole list as one token, while the members are
            // read with the separate cursor pos.
            ++position;

            int pos = 0;
            ifcGrid.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            return ifcGrid;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // iterate all items of UAxes
            if (UAxes != null)
            {
                // The count is taken once. RemoveAt followed by Insert at the same index keeps the
                // length unchanged, so the loop stays in bounds.
                for (int count = UAxes.Count, i = 0; i < count; ++i)
                {
                    if (UAxes[i] != null && UAxes[i].IsReference())
                    {
                        referenceIndex = UAxes[i].ObjectReference.ReferenceIndex;
                        IfcGridAxis ifcGridAxis = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            // A select-type entry gets a fresh axis built from the reference index
                            // and resolved recursively; any other entry takes the dictionary
                            // object through an as cast, which gives null if the type does not
                            // match.
                            if (!UAxes[i].IsSelectType())
                                ifcGridAxis = objectDictionary[referenceIndex] as IfcGridAxis;
                            else
                            {
                                ifcGridAxis = new IfcGridAxis(referenceIndex);
                                ifcGridAxis.ResolveReferences(objectDictionary);
                            }
                        }

                        // When the key is missing, the slot becomes null instead of keeping the
                        // unresolved reference.
                        UAxes.RemoveAt(i);
                        UAxes.Insert(i, ifcGridAxis);
                    }
                }
            }

            // iterate all items of VAxes
            if (VAxes != null)
            {
                // Same in-place replacement as for UAxes.
                for (int count = VAxes.Count, i = 0; i < count; ++i)
                {
                    if (VAxes[i] != null && VAxes[i].IsReference())
                    {
                        referenceIndex = VAxes[i].ObjectReference.ReferenceIndex;
                        IfcGridAxis ifcGridAxis = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!VAxes[i].IsSelectType())
                                ifcGridAxis = objectDictionary[referenceIndex] as IfcGridAxis;
                            else
                            {
                                ifcGridAxis = new IfcGridAxis(referenceIndex);
                                ifcGridAxis.ResolveReferences(objectDictionary);
                            }
                        }

                        VAxes.RemoveAt(i);
                        VAxes.Insert(i, ifcGridAxis);
                    }
                }
            }

            // iterate all items of WAxes
            if (WAxes != null)
            {
                // Same in-place replacement as for UAxes.
                for (int count = WAxes.Count, i = 0; i < count; ++i)
                {
                    if (WAxes[i] != null && WAxes[i].IsReference())
                    {
                        referenceIndex = WAxes[i].ObjectReference.ReferenceIndex;
                        IfcGridAxis ifcGridAxis = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!WAxes[i].IsSelectType())
                                ifcGridAxis = objectDictionary[referenceIndex] as IfcGridAxis;
                            else
                            {
                                ifcGridAxis = new IfcGridAxis(referenceIndex);
                                ifcGridAxis.ResolveReferences(objectDictionary);
                            }
                        }

                        WAxes.RemoveAt(i);
                        WAxes.Insert(i, ifcGridAxis);
                    }
                }
            }
        }
    }
}
