/*
 * A referenceable entity reference (type 203), made of a content entity reference followed by user
 * data.
 */
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCEntityReference : PRCDataType
    {
        public PRCContentEntityReference ContentEntityReference { get; private set; }
        public PRCUserData UserData { get; private set; }

        /// <summary>
        /// The base is created with IsReferenceable true, which Read and Write pass down to the
        /// content reader and writer.
        /// </summary>
        public PRCEntityReference() : base(203u, true)
        {
            ContentEntityReference = null;
            UserData = null;
        }

        internal static PRCEntityReference Read (PRCReader prcReader)
        {
            // Checks the code before Indent, so a mismatch returns null without changing the trace
            // nesting.
            if(prcReader.ReadUnsignedInteger("entityReference") != 203u)
                return null;
            prcReader.Indent("EntityReference");
            PRCEntityReference newEntity = new PRCEntityReference();
            newEntity.ContentEntityReference = PRCContentEntityReference.Read(prcReader, newEntity.IsReferenceable);
            newEntity.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("EntityReference");
            return newEntity;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(203u);
            this.ContentEntityReference.Write(pWriter, this.IsReferenceable);
            // UserData must be set, since Write calls it without a null check.
            this.UserData.Write(pWriter);
        }
    }
}
