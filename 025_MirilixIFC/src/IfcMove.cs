using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
// ReSharper disable once CheckNamespace
namespace Mirilix.IFC
{
    /// <summary>
    /// ENTITY IfcMove
    /// SUBTYPE OF (IfcTask);
    ///  MoveFrom : IfcSpatialStructureElement;
    ///  MoveTo : IfcSpatialStructureElement;
    ///  PunchList : SET [1:?] OF IfcText;
    /// END_ENTITY; 
    ///
    /// <para>Formal Propositions:</para>
    /// <table>
    /// <thead>
    /// <tr class="bs-callout bs-callout-warning">
    /// <th scope="col">Condition</th>
    /// <th scope="col">Informal Proposition</th></tr>
    /// </thead>
    /// 
    /// <tbody>
    /// <tr >
    /// <td>PredefinedType</td>
    /// <td>If PredefinedType is set to USERDEFINED, then the value shall be given for the attribute ObjectType.</td>
    /// </tr>
    /// </tbody>
    /// </table>
    /// </summary>
    public class IfcMove : IfcTask
    {
        /// <summary>
        /// The default index of -1 means no local identifier is stored.
        /// </summary>
        public IfcMove(int index = -1) : base(index) { }
        public IfcMove(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// the space/spatial structure element that is being moved from.
        /// </summary>
        public IfcSpatialStructureElement MoveFrom { get; set; }
        /// <summary>
        /// the space/spatial structure element that is being moved
        ///â to.
        /// </summary>
        public IfcSpatialStructureElement MoveTo { get; set; }
        public List<IfcText> PunchList { get; set; }

        /// <summary>
        /// Generates the members from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves all attributes unset and position unchanged.
            if (entityTokens == null)
                return;

            //IFCRoot
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            //attributes
            MoveFrom = (IfcSpatialStructureElement)IfcSpatialStructureElement.GenerateIfcSpatialStructureElementFromEntityTokenList(entityTokens, ref position);//IfcSpatialStructureElement
            // MoveTo follows MoveFrom in token order; each call advances position past its own
            // value.
            MoveTo = (IfcSpatialStructureElement)IfcSpatialStructureElement.GenerateIfcSpatialStructureElementFromEntityTokenList(entityTokens, ref position);//IfcSpatialStructureElement

            //list of complex types
            int i = 0, j = 0, n = 0;
            IFCEntityTokenList tokenList;
            // The list is always created, so PunchList is empty rather than null after parsing a
            // non-null token list.
            PunchList = new List<IfcText>();
            // The PunchList token is consumed even when it is not a list, keeping later attributes
            // aligned.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if ((tokenList != null) && (tokenList.Children != null))
            {
                i = 0;
                n = 0;
                j = tokenList.Children.Count();
                // n caps the loop at the child count, so a parser call that fails to advance i
                // cannot loop forever; i stops it once all children are read.
                while ((n++ < j) && (i < j))
                {
                    // Each call advances i past one element; an optional child adds a null entry.
                    var element = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(tokenList.Children, ref i);//IfcText
                    PunchList.Add(element);
                }
            }
        }

        /// <summary>
		/// Generates a new instance of IfcMove from a list of EntityTokens.
		/// </summary>
		/// <param name="entityTokens">The account token list.</param>
		/// <param name="position">The position.</param>
		/// <returns></returns>
		public static IFCBasicObject GenerateIfcMoveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or position past the end returns null and consumes nothing.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // Optional marker consumed and returned as null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(buffer);

            // After the type token the attribute list must follow; there is no bare-value form.
            if (typeString == "IFCMOVE")
                position++;
            else
            {
                // A negative index leaves position on the current token, which must then be the
                // attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Placeholder holding only the reference; attributes are filled in during
                    // resolution.
                    return new IfcMove(new IFCObjectReference(referenceIndex));
                }
            }

            // A non-list token makes the method return null with position unchanged on it.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null; // this should not happen

            IfcMove ifcObjectInstance = new IfcMove(index);
            // Consumes the attribute list; its children are parsed from 0 with a separate counter.
            position++;
            int i = 0;
            ifcObjectInstance.GenerateMembersFromEntityTokens(tokenList.Children, ref i);

            return ifcObjectInstance;
        }

        /// <summary>
        /// Resolves the references.
        /// </summary>
        /// <param name="objectDictionary">The object dictionary.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // Without a dictionary, placeholders are left unresolved.
            if (null == objectDictionary)
                return;

            //super
            base.ResolveReferences(objectDictionary);

            // Inherited references are resolved first, then MoveFrom, MoveTo and PunchList in
            // attribute order.
            int referenceIndex = 0;
 
            //MoveFrom : IfcSpatialStructureElement
            if ((null != MoveFrom) && (MoveFrom.IsReference()))
            {
                // Only placeholders are looked up; parsed objects are kept.
                referenceIndex = MoveFrom.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A plain reference is replaced by the loaded object; an object of another
                    // type casts to null.
                    if (false == MoveFrom.IsSelectType())
                        MoveFrom = objectDictionary[referenceIndex] as IfcSpatialStructureElement;
                    else
                    {
                        // maintain ObjectReference
                        MoveFrom = new IfcSpatialStructureElement(referenceIndex);
                        // Select types keep the reference index in a fresh instance that resolves
                        // its own references.
                        MoveFrom.ResolveReferences(objectDictionary);
                    }
                }
                else
                    MoveFrom = null;
            }

            //MoveTo : IfcSpatialStructureElement
            if ((null != MoveTo) && (MoveTo.IsReference()))
            {
                // Same lookup as MoveFrom; one variable is reused for every index.
                referenceIndex = MoveTo.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A loaded object of another type casts to null here.
                    if (false == MoveTo.IsSelectType())
                        MoveTo = objectDictionary[referenceIndex] as IfcSpatialStructureElement;
                    else
                    {
                        // maintain ObjectReference
                        MoveTo = new IfcSpatialStructureElement(referenceIndex);
                        // The fresh select instance resolves against the same dictionary.
                        MoveTo.ResolveReferences(objectDictionary);
                    }
                }
                else
                    MoveTo = null;
            }

            // this attribute has a begin index of 1
            if (PunchList != null)
            {
                // Elements are replaced in place, so the count is fixed and indices keep their
                // order.
                int elementCount = PunchList.Count;
                for (int i = 0; i < elementCount; i++)
                {
                    //PunchList : IfcText
                    if ((null != PunchList[i]) && (PunchList[i].IsReference()))
                    {
                        // Only placeholder entries are looked up; parsed texts stay untouched.
                        referenceIndex = PunchList[i].ObjectReference.ReferenceIndex;
                        IfcText element =  null;

                        // A reference with no loaded object leaves element null, so that entry
                        // becomes null.
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (false == PunchList[i].IsSelectType())
                                element = objectDictionary[referenceIndex] as IfcText;
                            else
                            {
                                // maintain ObjectReference
                                element = new IfcText(referenceIndex);
                                element.ResolveReferences(objectDictionary);
                            }
                        }
                        // Remove then insert at the same index replaces the entry without shifting
                        // the others.
                        PunchList.RemoveAt(i);
                        PunchList.Insert(i, element);
                    }
                }
            }
        }
    }
}
