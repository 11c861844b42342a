/*
 * Represents a model node: a named node with a list of parent nodes, a referenced resource name
 * and a visibility value. It reads and writes these as binary block data and as JSON. Binary order
 * is name, parents, resource name, visibility, and ParseData and WriteData keep that same order.
 * The in-code constructor supplies one parent with an empty name and Front visibility, then caches
 * the size. JSON also carries an optional shading modifier, which the binary methods here do not
 * touch.
 */
using System;
using System.Linq;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockModelNode : U3DBlockNode
    {
        private String m_sResourceName;
        private ModelVisible m_eVisibility;

        public String ResourceName { get { return m_sResourceName; } set { m_sResourceName = value; } }

        /// <summary>Gets or sets the model visibility.</summary>
        public ModelVisible Visibility { get { return m_eVisibility; } set { m_eVisibility = value; } }

        #region Block construction
        public U3DBlockModelNode(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        { }

        /// <summary>
        /// Visibility and the single parent are set before GetSize runs, since GetSize counts the
        /// resource name and every parent.
        /// </summary>
        public U3DBlockModelNode(string name, string resourceName) : base(0xFFFFFF22u)
        {
            this.Name = name;
            this.m_eVisibility = ModelVisible.Front;

            m_sResourceName = resourceName;
            var parentNode = new U3DParentNode("");
            SetParentNode(parentNode);

            m_iDataSize = GetSize();
        }
        #endregion
        #region Utilities
        /// <summary>
        /// ParseParents sits between the two strings. Reading the resource name before the parents
        /// would misalign every later field.
        /// </summary>
        protected override void ParseData()
        {
            Name = ReadString();
            ParseParents();

            m_sResourceName = ReadString();
            m_eVisibility = (ModelVisible)ReadU32();
        }

        /// <summary>Gets the total size of the ModelNode structure, including all child members.</summary>
        /// <returns>The total number of bytes for the entire structure.</returns>
        public Int32 GetSize()
        {
            // 2 bytes size for length of char array.
            Int32 iName = 2;
            if (Name != null)
                iName += Name.Length;

            
            // Like the name, the resource name is counted as a 2-byte length plus one byte per
            // character. For name "Box", resource "BoxRes" and one parent of size P: 5 + P + 8 + 4
            // + 4 = 21 + P.
            Int32 iResName = 2;
            if(m_sResourceName != null)
                iResName += m_sResourceName.Length;

            Int32 iVis = 4; // Visibility.

            Int32 iAlpha = 4; // UInt32.

            Int32 iParents = 0;
            // A null parent list adds nothing to the size.
            if (ParentNodes != null)
            {
                foreach (var item in ParentNodes)
                {
                    iParents += item.GetSize();
                }
            }

            return (iName + iParents + iResName + iVis + iAlpha);
        }
        #endregion

        protected override void WriteData()
        {
            WriteString(Name);
            WriteParents();
            WriteString(m_sResourceName);
            WriteU32((uint)m_eVisibility);
        }
        #region Public Methods (JSON).

        #region ToJSON
        public override void ToJSON(JsonTextWriter writer)
        {
            writer.WriteStartObject();
            {
                // The type is written as the CLR type name of the runtime class.
                writer.WritePropertyValue("Type", this.GetType().ToString());

                writer.WritePropertyValue("Name", Name);
                writer.WritePropertyName("Parents");
                writer.WriteStartArray();
                {
                    foreach (var item in ParentNodes)
                    {
                        item.ToJSON(writer);
                    }
                }
                writer.WriteEndArray();

                writer.WritePropertyValue("Resource Name", m_sResourceName);
                writer.WritePropertyValue("Visibility", m_eVisibility);

                if (ShadingModifier != null)
                {
                    writer.WritePropertyName("Shading Modifier");
                    ShadingModifier.ToJSON(writer);
                }
            }
            writer.WriteEndObject();
        }
        #endregion
        #region ParseJson
        public override void ParseJson(JObject obj)
        {
            Name = (string)obj["Name"];
            // Parents are replaced, not merged. Entries in "Parents" that are not JSON objects are
            // skipped by OfType.
            ParentNodes.Clear();
            foreach (JObject parent in obj["Parents"].OfType<JObject>())
            {
                U3DParentNode node = new U3DParentNode("");
                node.ParseJson(parent);
                ParentNodes.Add(node);
            }
            ResourceName = (string)obj["Resource Name"];
            Visibility = (ModelVisible)(int)obj["Visibility"];

            // If the "Shading Modifier" key is absent this is null, and any existing shading
            // modifier is kept.
            JObject shaderObject = (JObject)obj["Shading Modifier"];
            if (shaderObject != null)
            {
                // The modifier is built with the Name parsed above, so Name must be read before
                // this step.
                m_oShadingModifier = new U3DBlockShadingModifier(Name, "", ShaderAttribFlags.None);
                m_oShadingModifier.ParseJson(shaderObject);
            }
        }
        #endregion
        #endregion

        /// <summary>Gets the block name and type as string.</summary>
        /// <returns>Containing name and type.</returns>
        public override String ToString()
        {
            return ("Block ModelNode");
        }
    }
}
