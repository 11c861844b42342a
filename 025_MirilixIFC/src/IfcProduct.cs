/*
 * Defines three IFC entity classes that are built from parsed entity tokens: a product, a
 * representation item and a vector. Each class has a static generator that inspects the token at
 * the shared cursor. For an optional token it returns null. For a token whose type matches the
 * class, it parses the following attribute list. For anything else that yields a reference index,
 * it returns a reference-only placeholder. Member parsing calls the base class first and then
 * reads this class's attributes in positional order. A later ResolveReferences pass swaps
 * placeholders for the real objects found in the index dictionary.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcProduct : IfcObject
    {
        /// <summary>
        /// Searches every property set for a complex property named COLOR or COLOUR that has
        /// exactly three single-value children, each with a nominal value. Each match creates a
        /// fresh color, so the last match wins, and null is returned when nothing matches. Example:
        /// children named 'Red', 'Green' and 'Blue' holding integers 255, 0 and 0 yield Red=255,
        /// Green=0, Blue=0.
        /// </summary>
        public IFCColor GetColor()
        {
            IFCColor color = null;
            // Without property sets there is nothing to search, so null is returned at once.
            if (PropertySets == null || PropertySets.Count == 0)
            {
                return null;
            }
            foreach (IfcPropertySet propertySet in PropertySets)
            {
                if (propertySet != null && propertySet.HasProperties != null)
                {
                    foreach (IfcProperty property in propertySet.HasProperties)
                    {
                        if (property != null && property as IfcComplexProperty != null)
                        {
                            var cp = (IfcComplexProperty)property;
                            // The comparison includes the surrounding single quotes, so the stored
                            // name value must carry them. ToUpper makes 'Colour' and 'colour'
                            // match as well.
                            if (cp.Name.Value.ToUpper() == "'COLOR'" || cp.Name.Value.ToUpper() == "'COLOUR'")
                            {
                                // Exactly three children are required; a color with two or four
                                // entries is skipped entirely.
                                if (cp.HasProperties != null && cp.HasProperties.Count == 3)
                                {
                                    var p1 = cp.HasProperties[0] as IfcPropertySingleValue;
                                    var p2 = cp.HasProperties[1] as IfcPropertySingleValue;
                                    var p3 = cp.HasProperties[2] as IfcPropertySingleValue;
                                    if (p1 != null && p2 != null && p3 != null && p1.NominalValue != null && p2.NominalValue != null && p3.NominalValue != null)
                                    {
                                        // Channels are filled by child name, not by position, so
                                        // the three children may come in any order. A channel with
                                        // no matching child keeps the IFCColor default.
                                        color = new IFCColor();
                                        SetColorValue(color, p1);
                                        SetColorValue(color, p2);
                                        SetColorValue(color, p3);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return color;
        }

        /// <summary>
        /// Unwraps the nominal value twice, first to an IfcSimpleValue and then to an IfcInteger. A
        /// value that is not an integer at either step, such as a real, returns without touching
        /// the color.
        /// </summary>
        protected void SetColorValue(IFCColor color, IfcPropertySingleValue p)
        {
            IFCBasicObject simpleValue = p.NominalValue.GetValue();
            if (simpleValue is IfcSimpleValue == false)
            {
                return;
            }
            simpleValue = ((IfcSimpleValue)simpleValue).GetValue();
            if (simpleValue is IfcInteger == false)
            {
                return;
            }
            IfcInteger iv = simpleValue as IfcInteger;
            // The name selects the channel; a name other than 'RED', 'GREEN' or 'BLUE' after
            // upper-casing sets nothing.
            if (p.Name.Value.ToUpper() == "'RED'")
            {
                color.Red = iv.Value;
            }
            if (p.Name.Value.ToUpper() == "'GREEN'")
            {
                color.Green = iv.Value;
            }
            if (p.Name.Value.ToUpper() == "'BLUE'")
            {
                color.Blue = iv.Value;
            }
        }

        public IfcProduct(int index = -1) : base(index)
        { }

        public IfcProduct(IFCObjectReference objectReference) : base(objectReference)
        { }

        public IfcObjectPlacement ObjectPlacement { get; set; }
        public IfcProductRepresentation Representation { get; set; }

        /// <summary>
        /// The order of reads must match the attribute order in the token list. Base attributes
        /// come first, then placement, then representation, with each generator advancing the
        /// shared position past what it consumed.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            ObjectPlacement = (IfcObjectPlacement)IfcObjectPlacement.GenerateIfcObjectPlacementFromEntityTokenList(entityTokens, ref position);
            Representation = (IfcProductRepresentation)IfcProductRepresentation.GenerateIfcProductRepresentationFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Example: a token whose type is IFCPRODUCT, followed by an attribute-list token, moves
        /// position past both. Members are then parsed from that list's children. A token for which
        /// GetReferenceIndex returns 12 consumes one token and returns a placeholder referring to
        /// index 12.
        /// </summary>
        public static IFCBasicObject GenerateIfcProductFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // The optional token is still consumed, so the caller's cursor moves on to the next
            // attribute.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string objectID = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(objectID);

            if (type == "IFCPRODUCT")
            {
                ++position;
            }
            else
            {
                // When the token neither names this type nor gives a reference index, position is
                // not advanced. The current token itself is then tried as the attribute list, and
                // null is returned if it is not a list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(objectID);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcProduct(new IFCObjectReference(referenceIndex));
                }
            }

            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcProduct basicObject = new IfcProduct(index);
            ++position;
            // Children get their own cursor starting at zero, so the outer position advances by
            // only one for the whole list.
            int position2 = 0;
            basicObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref position2);

            return basicObject;
        }
        /// <summary>
        /// For each attribute still holding a placeholder, the dictionary entry at its index
        /// replaces it. An index missing from the dictionary sets the attribute to null. A select
        /// type is rebuilt from the index and resolves itself recursively. Because the cast uses
        /// as, a dictionary object of a different type also leaves null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int resolevedIndex = 0;

            if (ObjectPlacement != null && ObjectPlacement.IsReference())
            {
                resolevedIndex = ObjectPlacement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(resolevedIndex))
                {
                    if (ObjectPlacement.IsSelectType() == false)
                    {
                        ObjectPlacement = objectDictionary[resolevedIndex] as IfcObjectPlacement;
                    }
                    else
                    {
                        ObjectPlacement = new IfcObjectPlacement(resolevedIndex);
                        ObjectPlacement.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ObjectPlacement = null;
                }
            }
            if (Representation != null && Representation.IsReference())
            {
                resolevedIndex = Representation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(resolevedIndex))
                {
                    if (Representation.IsSelectType() == false)
                    {
                        Representation = objectDictionary[resolevedIndex] as IfcProductRepresentation;
                    }
                    else
                    {
                        Representation = new IfcProductRepresentation(resolevedIndex);
                        Representation.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Representation = null;
                }
            }
        }
    }
    /// <summary>
    /// Generation reads only the base members, so RepresentationStyles is not filled by this
    /// parsing.
    /// </summary>
    public class IfcRepresentationItem : IFCBasicObject
    {
        public List<IfcPresentationStyleAssignment> RepresentationStyles { get; set; }
        public IfcRepresentationItem(int index = -1) : base(index)
        { }

        public IfcRepresentationItem(IFCObjectReference objectReference) : base(objectReference)
        { }

        /// <summary>
        /// The null check leaves position unchanged when there are no tokens to read.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// Follows the same three outcomes as the product generator: an optional token gives null
        /// and is consumed, a reference gives a placeholder, and a matching type parses the next
        /// list token.
        /// </summary>
        public static IFCBasicObject GenerateIfcRepresentationItemFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string objectID = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(objectID);

            if (type == "IFCREPRESENTATIONITEM")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(objectID);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcRepresentationItem(new IFCObjectReference(referenceIndex));
                }
            }

            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcRepresentationItem basicObject = new IfcRepresentationItem(index);
            ++position;
            int position2 = 0;
            basicObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref position2);

            return basicObject;
        }
        /// <summary>
        /// Has no attributes of its own to resolve, so only the base references are processed.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
        }
    }
    public class IfcVector : IfcGeometricRepresentationItem
    {
        /// <summary>
        /// Returns 0 when no orientation is set; otherwise the dimension comes from the direction.
        /// </summary>
        public int Dim()
        {
            return Orientation == null ? 0 : Orientation.Dim();
        }

        /// <summary>
        /// Builds a 2D vector from the first two direction ratios, using zero for any ratio the
        /// dimension lacks. The vector is normalized and then scaled by the magnitude, so only the
        /// direction of the ratios matters. Example: ratios (3, 4) with magnitude 10 normalize to
        /// (0.6, 0.8) and scale to (6, 8). A third ratio is ignored.
        /// </summary>
        public System.Windows.Vector WVector()
        {
            double x = Dim() > 0 ? Orientation.DirectionRatios[0] : 0;
            double y = Dim() > 1 ? Orientation.DirectionRatios[1] : 0;
            System.Windows.Vector v = new System.Windows.Vector(x, y);
            v.Normalize();
            v *= Magnitude.Value;
            return v;
        }
        public IfcVector(int index = -1) : base(index)
        { }

        public IfcVector(IFCObjectReference objectReference) : base(objectReference)
        { }

        public IfcDirection Orientation { get; set; }
        public IfcLengthMeasure Magnitude { get; set; }

        /// <summary>
        /// Orientation is read before magnitude to match the positional attribute order after the
        /// base attributes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Orientation = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);
            Magnitude = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Uses the same cursor rules as the other generators, but it matches the IFCVECTOR type
        /// and builds an IfcVector.
        /// </summary>
        public static IFCBasicObject GenerateIfcVectorFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string objectID = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(objectID);

            if (type == "IFCVECTOR")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(objectID);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcVector(new IFCObjectReference(referenceIndex));
                }
            }

            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcVector basicObject = new IfcVector(index);
            ++position;
            int position2 = 0;
            basicObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref position2);

            return basicObject;
        }

        /// <summary>
        /// Resolves orientation and magnitude separately with the same rules as the product: a
        /// dictionary hit replaces the placeholder, a select type is rebuilt and resolved
        /// recursively, and a missing index leaves null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int resolevedIndex = 0;

            if (Orientation != null && Orientation.IsReference())
            {
                resolevedIndex = Orientation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(resolevedIndex))
                {
                    if (Orientation.IsSelectType() == false)
                    {
                        Orientation = objectDictionary[resolevedIndex] as IfcDirection;
                    }
                    else
                    {
                        Orientation = new IfcDirection(resolevedIndex);
                        Orientation.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Orientation = null;
                }
            }

            // Magnitude is resolved even when orientation was cleared, because the two attributes
            // are independent.
            if (Magnitude != null && Magnitude.IsReference())
            {
                resolevedIndex = Magnitude.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(resolevedIndex))
                {
                    if (Magnitude.IsSelectType() == false)
                    {
                        Magnitude = objectDictionary[resolevedIndex] as IfcLengthMeasure;
                    }
                    else
                    {
                        Magnitude = new IfcLengthMeasure(resolevedIndex);
                        Magnitude.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Magnitude = null;
                }
            }
        }
    }
}
