/*
 * Models a lighting surface style as four RGB colour attributes. They are read from parsed entity
 * tokens and later bound to the objects their references point to. The static generator accepts an
 * optional marker, a reference, or the type name followed by a parenthesised argument list. It
 * fills the colours by parsing the list's children from their own position zero. ResolveReferences
 * must run after all objects are in the dictionary, so each reference colour can be replaced by
 * its target.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSurfaceStyleLighting : IFCBasicObject
    {
        #region Constructors 
		public IfcSurfaceStyleLighting(int index = -1) : base(index) { }

		public IfcSurfaceStyleLighting(IFCObjectReference objectReference) : base(objectReference) { }
        #endregion

        #region Properties

        public IfcColourRgb DiffuseTransmissionColour { get; set; }

		public IfcColourRgb DiffuseReflectionColour { get; set; }

		public IfcColourRgb TransmissionColour { get; set; }

		public IfcColourRgb ReflectanceColour { get; set; }

        #endregion

        #region Factory
        /// <summary>
        /// The base members are read first, so the colours start at the position they leave. Each
        /// call advances position past what it consumed, so reordering these lines would assign
        /// values to the wrong colours.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            DiffuseTransmissionColour = (IfcColourRgb)IfcColourRgb.GenerateIfcColourRgbFromEntityTokenList(entityTokens, ref position);

			DiffuseReflectionColour = (IfcColourRgb)IfcColourRgb.GenerateIfcColourRgbFromEntityTokenList(entityTokens, ref position);

			TransmissionColour = (IfcColourRgb)IfcColourRgb.GenerateIfcColourRgbFromEntityTokenList(entityTokens, ref position);

			ReflectanceColour = (IfcColourRgb)IfcColourRgb.GenerateIfcColourRgbFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Example: with tokens [IFCSURFACESTYLELIGHTING, (#5,#6,#7,#8)] and position 0, the name
        /// moves position to 1 and the list is consumed to leave position 2. The four children are
        /// then parsed from their own index 0.
        /// </summary>
        public static IFCBasicObject GenerateIfcSurfaceStyleLightingFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string strToken = entityTokens[position].EntityTokenBuffer;
            string strType = IFCDataTransformation.GetType(strToken);
            if (strType == "IFCSURFACESTYLELIGHTING")
            {
                ++position;
            }
            else
            {
                // Entity could be an object reference (like "#657=")
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(strToken);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcSurfaceStyleLighting(new IFCObjectReference(referenceIndex));
                }
            }

            // This is reached both after a matched type name and when the token is neither name
            // nor reference, so a bare argument list is also accepted. When the token here is not
            // a list, null is returned with position already past any type name.
            var entityList = entityTokens[position] as IFCEntityTokenList;
            if (entityList == null) { return null; }

            var s = new IfcSurfaceStyleLighting(index);

            // The outer position steps over the whole list while pos walks its children
            // separately, so parsing the attributes never moves the caller's position.
            ++position;
            var pos = 0;
            s.GenerateMembersFromEntityTokens(entityList.Children, ref pos);

            return s;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Handles each colour that is a reference. If it is found and is not a select, it is
        /// replaced by the entry cast to IfcColourRgb, which is null for an entry of another type.
        /// If it is found and is a select, it is rebuilt with that index and resolves itself. If it
        /// is not found, it becomes null. Colours parsed as values are left untouched.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            if (DiffuseTransmissionColour != null&& DiffuseTransmissionColour.IsReference())
            {
                referenceIndex = DiffuseTransmissionColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!DiffuseTransmissionColour.IsSelectType())
                    {
                        DiffuseTransmissionColour = objectDictionary[referenceIndex] as IfcColourRgb;
                    }
                    else
                    {
                        // The replacement carries the reference index as its own index before
                        // ResolveReferences is called on it against the same dictionary.
                        DiffuseTransmissionColour = new IfcColourRgb(referenceIndex);
                        DiffuseTransmissionColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A dangling reference is dropped to null rather than kept as a placeholder.
                    DiffuseTransmissionColour = null;
                }
            }

            if (DiffuseReflectionColour != null && DiffuseReflectionColour.IsReference())
            {
                referenceIndex = DiffuseReflectionColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!DiffuseReflectionColour.IsSelectType())
                    {
                        DiffuseReflectionColour = objectDictionary[referenceIndex] as IfcColourRgb;
                    }
                    else
                    {
                        DiffuseReflectionColour = new IfcColourRgb(referenceIndex);
                        DiffuseReflectionColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    DiffuseReflectionColour = null;
                }
            }

            if (TransmissionColour != null && TransmissionColour.IsReference())
            {
                referenceIndex = TransmissionColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!TransmissionColour.IsSelectType())
                    {
                        TransmissionColour = objectDictionary[referenceIndex] as IfcColourRgb;
                    }
                    else
                    {
                        TransmissionColour = new IfcColourRgb(referenceIndex);
                        TransmissionColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TransmissionColour = null;
                }
            }

            if (ReflectanceColour != null && ReflectanceColour.IsReference())
            {
                referenceIndex = ReflectanceColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ReflectanceColour.IsSelectType())
                    {
                        ReflectanceColour = objectDictionary[referenceIndex] as IfcColourRgb;
                    }
                    else
                    {
                        ReflectanceColour = new IfcColourRgb(referenceIndex);
                        ReflectanceColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ReflectanceColour = null;
                }
            }

        }
        #endregion
    }
}
