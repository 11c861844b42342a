/*
 * Holds a texture entity whose one attribute is a list of vertex-based texture map objects, built
 * from a parsed token stream and linked to other instances afterwards. The static factory looks at
 * the token at the current position. An optional marker gives null, and a reference gives a
 * placeholder that holds only an instance number. The type name followed by a token list gives a
 * populated object, filled through GenerateMembersFromEntityTokens. ResolveReferences runs once
 * all instances exist and swaps placeholder entries in TextureMaps for the objects stored under
 * their instance numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    // Defined from:  'IfcTextureMap', line: 18299, file: 'Ifc2x3.exp'

    public class IfcTextureMap : IfcTextureCoordinate
    {
        // Constructor
        // Default Constructor
        public IfcTextureMap(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Builds a placeholder that carries only an instance number, which the owning object's
        /// ResolveReferences later replaces.
        /// </summary>
        public IfcTextureMap(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // Implemented the XsdObject
        public List<IfcVertexBasedTextureMap> TextureMaps { get; set; } // List of IfcVertexBasedTextureMap

        // Generate object from tokens
        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Base-class attributes are read first, so position then points at this class's own
            // attribute.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // IFCEntityTokenList which has list of IfcVertexBasedTextureMap, 1st (0) parameter - TextureMaps
            int i = 0, j = 0, k = 0;
            IFCEntityTokenList entityTokenListIfcVertexBasedTextureMap = null;
            // TextureMaps is reset before reading, so a missing or non-list token leaves an empty
            // list rather than null.
            TextureMaps = new List<IfcVertexBasedTextureMap>();
            // Position moves past this attribute even when the token is not a list, keeping the
            // caller aligned with the next attribute.
            entityTokenListIfcVertexBasedTextureMap = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenListIfcVertexBasedTextureMap != null && entityTokenListIfcVertexBasedTextureMap.Children != null)
            {
                j = 0; // List index
                k = 0; // loop counter limit

                i = entityTokenListIfcVertexBasedTextureMap.Children.Count();
                // j < i ends the loop once the children are used up, and k caps the passes at the
                // child count even if a child parse leaves j unchanged; with three children that
                // each take one token, j goes 0, 1, 2, 3 and three entries are added.
                while ((k++ < i) && (j < i))
                {
                    // An optional child token makes the factory return null, and that null is
                    // still added, so list slots follow the token order.
                    IfcVertexBasedTextureMap ifcVertexBasedTextureMap = (IfcVertexBasedTextureMap)IfcVertexBasedTextureMap.GenerateIfcVertexBasedTextureMapFromEntityTokenList(entityTokenListIfcVertexBasedTextureMap.Children, ref j);
                    TextureMaps.Add(ifcVertexBasedTextureMap);
                }
            }

            return;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        public static IFCBasicObject GenerateIfcTextureMapFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Reading past the end is treated like an absent value: null comes back and position
            // does not move.
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;

            if (entityTokens[position].IsOptional() == true)
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            // A matching type name is stepped over so that the next token is the attribute list.
            if (type == "IFCTEXTUREMAP")
                position++;
            else
            {
                int objectIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A reference token such as one for instance 12 yields a placeholder for 12, and
                // only that one token is consumed.
                if (objectIndex >= 0)
                {
                    position++;
                    return new IfcTextureMap(new IFCObjectReference(objectIndex));
                }
            }

            // A token that is neither the type name nor a reference falls through here and is
            // itself tried as the attribute list.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            IfcTextureMap ifcTextureMap = new IfcTextureMap(index);
            position++;
            // The children are read with a fresh counter, while position steps over the whole list
            // as a single token.
            int i = 0;
            ifcTextureMap.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);

            return ifcTextureMap;
        }

        // Resolve references (INSTANCE_NAME) given object dictionary : Dictionary<INSTANCE_NAME(int), IFCBasicObject>
        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateResolveReferencesFunction()
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // we need to resolve the references for parent/base class first
            base.ResolveReferences(objectDictionary);

            int referenceId = 0;

            // List<IfcVertexBasedTextureMap>, 1st (0) parameter - TextureMaps
            if (TextureMaps != null)
            {
                // The count is taken once, which holds because each replacement below keeps the
                // list length the same.
                int l = TextureMaps.Count;
                for (int i = 0; i < l; i++)
                {
                    if (TextureMaps[i] != null && TextureMaps[i].IsReference() == true)
                    {
                        referenceId = TextureMaps[i].ObjectReference.ReferenceIndex;
                        IfcVertexBasedTextureMap resolvedInstance = null;
                        // An instance number missing from the dictionary leaves resolvedInstance
                        // null, so that slot becomes null.
                        if (objectDictionary.ContainsKey(referenceId) == true)
                        {
                            if (TextureMaps[i].IsSelectType() == false) // If it is not a select type it is just reference to instance
                                resolvedInstance = objectDictionary[referenceId] as IfcVertexBasedTextureMap;
                            else // if it is a select type it is #123=(#123)  (a reference yet contains type info)
                            {
                                // For a select type a new object is built from the instance number
                                // and resolves itself against the same dictionary.
                                resolvedInstance = new IfcVertexBasedTextureMap(referenceId);
                                resolvedInstance.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and then inserting at the same index replaces the entry in
                        // place and keeps the order of the other entries.
                        TextureMaps.RemoveAt(i);
                        TextureMaps.Insert(i, resolvedInstance);
                    }
                }
            }

            return;
        }

    }
}
