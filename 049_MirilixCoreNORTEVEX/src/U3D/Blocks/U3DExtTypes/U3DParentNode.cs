using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DParentNode
    {
        #region Properties
        /// <summary>
        /// The name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The parent matrix
        /// </summary>
        public BBMatrix44 Matrix
        {
            get { return m_oMatrix; }
            set { m_oMatrix = value; }
        }
        #endregion

        #region Private
        protected BBMatrix44 m_oMatrix;
        #endregion

        #region Public Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        public U3DParentNode(string name)
        {
            this.Name = name;
            this.m_oMatrix.M11 = 1.0;
            this.m_oMatrix.M22 = 1.0;
            this.m_oMatrix.M33 = 1.0;
            this.m_oMatrix.M44 = 1.0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pMatrix"></param>
        public U3DParentNode(string name, BBMatrix44 pMatrix)
        {
            this.Name = name;
            this.m_oMatrix = pMatrix;
        }

        /// <summary>
        /// Writes out a U3D parent node
        /// </summary>
        /// <param name="writer"></param>
        public void Write(IU3DWriter writer)
        {
            writer.WriteString(this.Name);
            U3DMatrix.Write(this.Matrix, writer);
        }

        /// <summary>
        /// Writes the fields out to JSON
        /// </summary>
        /// <param name="writer"></param>
        public void ToJSON(JsonTextWriter writer)
        {
            writer.WriteStartObject();
            writer.WritePropertyValue("Name", this.Name);
            U3DMatrix.ToJSON("Matrix", this.Matrix, writer);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Loads the parent node fields from the JSON object
        /// </summary>
        /// <param name="obj"></param>
        public void ParseJson(JObject obj)
        {
            this.Name = (string) obj["Name"];
            this.Matrix = U3DMatrix.FromJSON((JArray) obj["Matrix"]);
        }

        /// <summary>
        /// Gets total length of block
        /// </summary>
        /// <returns></returns>
        public int GetSize()
        {
            int iLength = sizeof(ushort);
            if (this.Name != null)
            {
                iLength += this.Name.Length;
            }
            iLength += 64;//Size of Matrix.
            return iLength;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Constructor loads values from a block
        /// </summary>
        /// <param name="pU3DBlock"></param>
        internal U3DParentNode(U3DBlock pU3DBlock)
        {
            this.Name = pU3DBlock.ReadString();
            this.Matrix = U3DMatrix.Read(pU3DBlock);
        }
        #endregion

        #region Overides
        public override string ToString()
        {
            return this.Name;
        }
        #endregion
    }
}
