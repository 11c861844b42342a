/*
 * A positional light source extends IfcLightSource with a position point, a radius and three
 * attenuation factors. GenerateMembersFromEntityTokens reads them in that order after the
 * inherited attributes, sharing one position so each read starts where the previous one ended. The
 * static generator chooses between an optional token, a reference placeholder and a parameter
 * list. ResolveReferences then replaces each placeholder attribute with the dictionary object of
 * its index, or with null when that lookup or cast fails.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcLightSourcePositional : IfcLightSource
    {
        public IfcLightSourcePositional(int index = -1) :
            base(index)
        {
        }

        public IfcLightSourcePositional(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

        public IfcCartesianPoint Position { get; set; }
        public IfcPositiveLengthMeasure Radius { get; set; }
        public IfcReal ConstantAttenuation { get; set; }
        public IfcReal DistanceAttenuation { get; set; }
        public IfcReal QuadricAttenuation { get; set; }

       protected  override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
       {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Position is parsed right after the base call returns, because the base leaves
            // position on the first token after the inherited intensity.
            Position = (IfcCartesianPoint)IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList(entityTokens, ref position);
            Radius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            // The three attenuations are all IfcReal and use the same generator, so only their
            // order in the token list separates constant, distance and quadric; reordering these
            // lines would mix them up.
            ConstantAttenuation = (IfcReal)IfcReal.GenerateIfcRealFromEntityTokenList(entityTokens, ref position);
            DistanceAttenuation = (IfcReal)IfcReal.GenerateIfcRealFromEntityTokenList(entityTokens, ref position);
            QuadricAttenuation = (IfcReal)IfcReal.GenerateIfcRealFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcLightSourcePositionalFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or an index at or past Count returns null with no change to position.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional token is stepped over and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            // Matching the type name only skips that token, and the parameter list is then looked
            // for at the next one.
            if (entityType == "IFCLIGHTSOURCEPOSITIONAL")
                position++;
            else
            {
                // Any other buffer with a non-negative reference index becomes a placeholder, and
                // position moves past that single token.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcLightSourcePositional(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenParams = entityTokens[position] as IFCEntityTokenList;
            // Without a parameter list, null is returned before any object is made.
            if (entityTokenParams == null) return null;

            IfcLightSourcePositional ifcLightSourcePositional = new IfcLightSourcePositional(index);
            position++;
            int tempPosition = 0;

            // Members come from index 0 of the children; the outer position already points past
            // the list.
            ifcLightSourcePositional.GenerateMembersFromEntityTokens(entityTokenParams.Children, ref tempPosition);

            return ifcLightSourcePositional;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Resolving the inherited attributes first settles the name, colour and intensities
            // before the five attributes below.
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // For a placeholder Position, a known index takes the dictionary object cast to
            // IfcCartesianPoint, which is null if it is another type. A select type gets a new
            // IfcCartesianPoint with that index, resolved in turn. An unknown index gives null.
            if (Position != null && Position.IsReference())
            {
                referenceIndex = Position.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Position.IsSelectType())
                        Position = objectDictionary[referenceIndex] as IfcCartesianPoint;
                    else
                    {
                        Position = new IfcCartesianPoint(referenceIndex);
                        Position.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Position = null;
                }
            }

            // Radius follows the same rule with IfcPositiveLengthMeasure as its type.
            if (Radius != null && Radius.IsReference())
            {
                referenceIndex = Radius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Radius.IsSelectType())
                        Radius = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        Radius = new IfcPositiveLengthMeasure(referenceIndex);
                        Radius.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Radius = null;
                }
            }

            // The three attenuations are resolved one at a time, so each may point at a different
            // dictionary entry or end up null on its own.
            if (ConstantAttenuation != null && ConstantAttenuation.IsReference())
            {
                referenceIndex = ConstantAttenuation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ConstantAttenuation.IsSelectType())
                        ConstantAttenuation = objectDictionary[referenceIndex] as IfcReal;
                    else
                    {
                        ConstantAttenuation = new IfcReal(referenceIndex);
                        ConstantAttenuation.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ConstantAttenuation = null;
                }
            }

            if (DistanceAttenuation != null && DistanceAttenuation.IsReference())
            {
                referenceIndex = DistanceAttenuation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!DistanceAttenuation.IsSelectType())
                        DistanceAttenuation = objectDictionary[referenceIndex] as IfcReal;
                    else
                    {
                        DistanceAttenuation = new IfcReal(referenceIndex);
                        DistanceAttenuation.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    DistanceAttenuation = null;
                }
            }

            if (QuadricAttenuation != null && QuadricAttenuation.IsReference())
            {
                referenceIndex = QuadricAttenuation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!QuadricAttenuation.IsSelectType())
                        QuadricAttenuation = objectDictionary[referenceIndex] as IfcReal;
                    else
                    {
                        QuadricAttenuation = new IfcReal(referenceIndex);
                        QuadricAttenuation.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    QuadricAttenuation = null;
                }
            }
        }
    }
}
