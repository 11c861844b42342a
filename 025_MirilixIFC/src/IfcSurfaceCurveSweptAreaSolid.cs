/*
 * Represents a swept area solid whose sweep follows a curve lying on a reference surface, and
 * builds it from parsed entity tokens in two passes. The static generator reads one token at the
 * caller's position. An optional marker yields null, and a reference token yields a placeholder
 * holding only the reference index. Otherwise an argument list is handed to
 * GenerateMembersFromEntityTokens, which lets the base class consume its own arguments before
 * reading Directrix, StartParam, EndParam and ReferenceSurface in that order. ResolveReferences
 * later swaps placeholders for real objects, so it must run after every entity is in the
 * dictionary passed to it.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSurfaceCurveSweptAreaSolid : IfcSweptAreaSolid
    {
        /// <summary>
        /// The index, -1 by default, is passed to the base unchanged; the static generator passes
        /// its own index argument here.
        /// </summary>
        public IfcSurfaceCurveSweptAreaSolid(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Builds a placeholder that carries only a reference index, with all members null, until
        /// the owner's ResolveReferences replaces it with the dictionary entry.
        /// </summary>
        public IfcSurfaceCurveSweptAreaSolid(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcCurve Directrix { get; set; }

        public IfcParameterValue StartParam { get; set; }

        public IfcParameterValue EndParam { get; set; }

        public IfcSurface ReferenceSurface { get; set; }

        /// <summary>
        /// The four reads share one cursor, so their order must match the argument order in the
        /// token list. The base call must come first because the inherited arguments come before
        /// these four.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Directrix.
            Directrix = (IfcCurve)IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position);

            // StartParam.
            StartParam = (IfcParameterValue)IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList(entityTokens, ref position);

            // EndParam.
            EndParam =
                (IfcParameterValue)IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList(entityTokens, ref position);
            // ReferenceSurface
            ReferenceSurface =
                (IfcSurface)IfcSurface.GenerateIfcSurfaceFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null without moving position for a null list or a position past the end, while
        /// an optional token is consumed and yields null. On a name match the name token is skipped
        /// and the next token must be the argument list. A non-matching token that parses as a
        /// reference index (&gt;= 0) becomes a placeholder. Otherwise the current token itself is
        /// tried as the argument list.
        /// </summary>
        public static IFCBasicObject GenerateIfcSurfaceCurveSweptAreaSolidFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(entityTokenBuffer);
            if (entityName == "IFCSURFACECURVESWEPTAREASOLID")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    IfcSurfaceCurveSweptAreaSolid obj = new IfcSurfaceCurveSweptAreaSolid(new IFCObjectReference(referenceIndex));
                    return obj;
                }
            }

            // When the token here is not a list, null is returned and position is left on that
            // token.
            IFCEntityTokenList entityTokensData = entityTokens[position] as IFCEntityTokenList;
            if (entityTokensData == null)
            {
                return null;
            }

            // The index argument is stored on the new object, not a reference.
            IfcSurfaceCurveSweptAreaSolid ifcSurfaceCurveSweptAreaSolid = new IfcSurfaceCurveSweptAreaSolid(index);

            // Position moves past the argument list, while members are read with a separate cursor
            // that starts at 0 inside that list's Children.
            ++position;
            int newPosition = 0;
            ifcSurfaceCurveSweptAreaSolid.GenerateMembersFromEntityTokens(entityTokensData.Children, ref newPosition);
            return ifcSurfaceCurveSweptAreaSolid;
        }

        /// <summary>
        /// For each member that is still a placeholder, one of three things happens. If its index
        /// is a dictionary key and the member is not a select type, the dictionary object replaces
        /// it; the cast uses as, so an entry of the wrong type gives null. A select-type member is
        /// rebuilt as a new wrapper with that index and resolved recursively. A missing index
        /// clears the member to null. For example, a Directrix referencing 12 becomes
        /// objectDictionary[12] when 12 is a key, and null otherwise.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
            // Reused for each member; each branch sets it before use, so the initial 0 is never
            // looked up.
            int referenceIndex = 0;

            // Resolve Directrix.
            if (Directrix != null && Directrix.IsReference())
            {
                referenceIndex = Directrix.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Directrix.IsSelectType())
                    {
                        Directrix = objectDictionary[referenceIndex] as IfcCurve;
                    }
                    else
                    {
                        // The new wrapper takes the referenced key as its index, so its own
                        // ResolveReferences works from that key.
                        Directrix = new IfcCurve(referenceIndex);
                        Directrix.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Directrix = null;
                }
            }

            // Resolve StartParam.
            if (StartParam != null && StartParam.IsReference())
            {
                referenceIndex = StartParam.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!StartParam.IsSelectType())
                    {
                        StartParam = objectDictionary[referenceIndex] as IfcParameterValue;
                    }
                    else
                    {
                        StartParam = new IfcParameterValue(referenceIndex);
                        StartParam.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    StartParam = null;
                }
            }

            // Resolve EndParam.
            if (EndParam != null && EndParam.IsReference())
            {
                referenceIndex = EndParam.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!EndParam.IsSelectType())
                    {
                        EndParam = objectDictionary[referenceIndex] as IfcParameterValue;
                    }
                    else
                    {
                        EndParam = new IfcParameterValue(referenceIndex);
                        EndParam.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    EndParam = null;
                }
            }

            // Resolve ReferenceSurface
            if (ReferenceSurface != null && ReferenceSurface.IsReference())
            {
                referenceIndex = ReferenceSurface.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ReferenceSurface.IsSelectType())
                    {
                        ReferenceSurface = objectDictionary[referenceIndex] as IfcSurface;
                    }
                    else
                    {
                        ReferenceSurface = new IfcSurface(referenceIndex);
                        ReferenceSurface.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ReferenceSurface = null;
                }
            }
        }
    }
}
