/*
 * Supplies PRCReader with an IComparer that ranks PRCCodageOfFrequentDoubleOrExponent entries by
 * their Bits value alone.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Double;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Graphics;
using Mirilix.Core.NORTEVEX.PRC.Types.Markup;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip.Compression;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.PRC
{
    public partial class PRCReader
    {
        private class PRCcofdeComparer : IComparer<PRCCodageOfFrequentDoubleOrExponent>
        {
            public int Compare(PRCCodageOfFrequentDoubleOrExponent a, PRCCodageOfFrequentDoubleOrExponent b)
            {
                // The sign of the difference decides the order: negative when a.Bits is smaller,
                // zero when equal. Example: Bits 3 and 5 give -2.
                return (int)(a.Bits - b.Bits);
            }
        }
    }
}
