/*
 * A markup linked item (type 204): an extended entity reference, four show/hide and delete flags,
 * and user data. Read checks the type code, then reads the fields in a fixed order. Write emits
 * the code and the same fields in that same order.
 */
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCMarkupLinkedItem : PRCDataType
    {
        public PRCContentExtendedEntityReference RemoteProductOccurrenceReference { get; private set; }
        public bool DoMarkupShowHide { get; private set; }
        public bool DoMarkupDelete { get; private set; }
        public bool DoLeaderShowHide { get; private set; }
        public bool DoLeaderDelete { get; private set; }
        public PRCUserData UserData { get; private set; }

        /// <summary>
        /// All flags start false and the reference and user data start null, until Read fills them.
        /// </summary>
        public PRCMarkupLinkedItem() : base(204u, false)
        {
            this.RemoteProductOccurrenceReference = null;
            this.DoMarkupShowHide = false;
            this.DoMarkupDelete = false;
            this.DoLeaderShowHide = false;
            this.DoLeaderShowHide = false;
        }

        internal static PRCMarkupLinkedItem Read(PRCReader prcReader)
        {
            // A mismatched code returns null before Indent, so no trace level is left open.
            if(prcReader.ReadUnsignedInteger("MISC_MarkupLinkedItem("+204u+")") != 204u) 
                return null;
            prcReader.Indent("MarkupLinkedItem");
            PRCMarkupLinkedItem retItem = new PRCMarkupLinkedItem();
            // The order is fixed: reference, then four booleans (markup show/hide, markup delete,
            // leader show/hide, leader delete), then user data. Read and Write must keep it
            // identical.
            retItem.RemoteProductOccurrenceReference = PRCContentExtendedEntityReference.Read(prcReader);
            retItem.DoMarkupShowHide = prcReader.ReadBoolean("DoMarkupShowHide");
            retItem.DoMarkupDelete = prcReader.ReadBoolean("DoMarkupDelete");
            retItem.DoLeaderShowHide = prcReader.ReadBoolean("DoLeaderShowHide");
            retItem.DoLeaderDelete = prcReader.ReadBoolean("DoLeaderDelete");
            retItem.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("MarkupLinkedItem");
            return retItem;
        }

        /// <summary>
        /// Expects both RemoteProductOccurrenceReference and UserData to be set; neither is
        /// null-checked.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(204u);
            this.RemoteProductOccurrenceReference.Write(pWriter);
            pWriter.WriteBoolean(this.DoMarkupShowHide);
            pWriter.WriteBoolean(this.DoMarkupDelete);
            pWriter.WriteBoolean(this.DoLeaderShowHide);
            pWriter.WriteBoolean(this.DoLeaderDelete);
            this.UserData.Write(pWriter);
        }
    }
}
