using System.Linq;

namespace Mirilix.NORTEVEX.PRC.Types.Misc
{
    /// <summary>
    /// Container class for entity reference data.
    /// </summary>
    /// 
    public class PRCEntityReference : PRCDataType
    {
        private PRCContentEntityReference contentEntityReference;
        private PRCUserData userData;

        /// <summary>
        /// Gets the Inner reference data
        /// </summary>
        public PRCContentEntityReference ContentEntityReference
        {
            get { return contentEntityReference;}
            private set { contentEntityReference = value; }
        }

        /// <summary>
        /// Gets the User Data
        /// </summary>
        public PRCUserData UserData
        {
            get { return userData; }
            private set { userData = value; }
        }

        /// <summary>
        /// Constructs an empty Entity Reference
        /// </summary>
        public PRCEntityReference() : base(203u, true)
        {
            this.ContentEntityReference = null;
            this.UserData = null;
        }

        /// <summary>
        /// Reads an Entity Reference from the given file.
        /// </summary>
        /// <param name="file">the file to read from</param>
        /// <returns></returns>
        internal static PRCEntityReference Read(PRCReader file)
        {
            // The header value is consumed even when it is not 203, so on a null return the stream
            // has already moved past it.
            uint next = file.ReadUnsignedInteger("entityReference");

            if (next != 203u)
                return null;

            file.Indent("EntityReference");
            PRCEntityReference entity = new PRCEntityReference();
            // The referencable flag comes from the base class state that the constructor set, not
            // from the stream.
            entity.ContentEntityReference = PRCContentEntityReference.Read(file, entity.IsReferenceable);
            entity.UserData = PRCUserData.Read(file);
            file.Dedent("EntityReference");

            return entity;

        }

        /// <summary>
        /// writes the entity reference out to a file
        /// </summary>
        /// <param name="file">the file to write to</param>
        internal void Write(PRCWriter file)
        {
            // Write always emits the 203 header itself, and Read expects to consume it, so these
            // two stay symmetric. ContentEntityReference and UserData must both be non-null.
            file.WriteUnsignedInteger(203u);
            this.ContentEntityReference.Write(file, this.IsReferenceable);
            this.UserData.Write(file);
        }
    }
}
