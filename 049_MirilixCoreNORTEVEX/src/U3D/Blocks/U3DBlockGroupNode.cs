/*
 * Models a group node block that holds a name and a list of parent entries, and moves it between
 * the binary block form, JSON and in-memory construction. Parsing reads the name and then hands
 * parent reading to the base node, and WriteData emits the same two parts in the same order. The
 * string constructors use a fixed block type and precompute m_iDataSize from GetSize, so the block
 * can be written without being parsed first. A null reader in the file constructor instead sets an
 * empty name and default parents.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockGroupNode : U3DBlockNode
    {
        internal static U3DBlockGroupNode GetDefault(U3DFile pU3DFile)
        {
            return new U3DBlockGroupNode(pU3DFile, BLOCK_GROUP_NODE, null);
        }

        public U3DBlockGroupNode(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader) :
            base(pU3DFile, pType, pU3DReader)
        {
            if (pU3DReader == null)
            {
                this.Name = String.Empty;
                this.DefaultParents();
            }
        }

        /// <summary>
        /// Unlike the other string constructors, this one does not call DefaultParents; it only
        /// adds one parent whose name is empty.
        /// </summary>
        public U3DBlockGroupNode(string name) :
            base(0xFFFFFF21)
        {
            this.Name = name;
            U3DParentNode parentNode = new U3DParentNode("");
            this.SetParentNode(parentNode);
            this.m_iDataSize = this.GetSize();
        }

        public U3DBlockGroupNode(string name, string parentNodeName) :
            base(0xFFFFFF21)
        {
            this.Name = name;
            this.DefaultParents();
            U3DParentNode parentNode = new U3DParentNode(parentNodeName);
            this.SetParentNode(parentNode);
            this.m_iDataSize = this.GetSize();
        }

        public U3DBlockGroupNode(string name, string parentNodeName, BBMatrix44 parentMatrix) :
            base(0xFFFFFF21)
        {
            this.Name = name;
            this.DefaultParents();
            U3DParentNode parentNode = new U3DParentNode(parentNodeName, parentMatrix);
            this.SetParentNode(parentNode);
            this.m_iDataSize = this.GetSize();
        }

        /// <summary>
        /// Size is 2 bytes for the name length, one byte per name character, a fixed 4 bytes, and
        /// each parent's own size; name "G1" with no parents gives 2+2+4 = 8. Because it counts
        /// characters, it matches the written size only when each character is one UTF-8 byte.
        /// </summary>
        public int GetSize()
        {
            int size = 2;
            if (this.Name != null)
                size += this.Name.Length;
            size += 4;
            if (this.ParentNodes != null)
            {
                foreach (U3DParentNode parentnode in this.ParentNodes)
                {
                    size += parentnode.GetSize();
                }
            }

            return size;
        }

        protected override void ParseData()
        {
            this.Name = this.ReadString();
            this.ParseParents();
        }


        protected override void WriteData()
        {
            this.WriteString(this.Name);
            this.WriteParents();
        }

        public override void ToJSON(JsonTextWriter writer)
        {
            writer.WriteStartObject();
            writer.WritePropertyValue("Type", GetType().ToString());
            writer.WritePropertyValue("Name", Name);

            writer.WritePropertyName("Parents");
            writer.WriteStartArray();
            // Parents are written in list order, the same order ParseJson reads them back.
            foreach (var p in ParentNodes)
                p.ToJSON(writer);
            writer.WriteEndArray();

            writer.WriteEndObject();
        }

        public override void ParseJson(JObject obj)
        {
            Name = (string)obj["Name"];

            // Existing parents are cleared first, so the JSON list replaces the current parents
            // instead of adding to them.
            ParentNodes.Clear();
            foreach (var p in obj["Parents"].OfType<JObject>())
            {
                var parent = new U3DParentNode("");
                parent.ParseJson(p);
                ParentNodes.Add(parent);
            }
        }

        public override string ToString()
        {
            return "Block GroupNode";
        }
    }
}
