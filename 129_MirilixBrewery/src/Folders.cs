/*
 * Declares two sequential-layout interop structs; ITEMIDLIST embeds one SH_ITEMID, so marshaling
 * lays out its fields in declared order.
 */
#region Using Directives

using Mirilix.Brewery;
using Mirilix.Utilities;

using System.Runtime.InteropServices;
using System.Windows.Forms;

#endregion //Using Directives

namespace Mirilix.Brewery {
    // stuff for grabbing icons from the shell
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct SH_ITEMID {
        public int cb;
        public byte abID;
        /// <summary>
        /// Fills both fields at once, giving a ready item to place in ITEMIDLIST.mkid.
        /// </summary>
        public SH_ITEMID(int pCB, byte pABID)
        { cb = pCB; abID = pABID; }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct ITEMIDLIST {
        public SH_ITEMID mkid;
    }
}
