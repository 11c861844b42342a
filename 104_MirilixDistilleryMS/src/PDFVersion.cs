/*
 * PDF output versions, valued 0 to 4 in declared order, so vA_1b has the value 2.
 */
using SDK = SelviDex;
using PDF = DradeZa;
using IO = System.IO;

namespace Mirilix.DistilleryMS
{
    public enum PDFVersion
    {
        v1_4,
        v1_5,
        vA_1b,
        v1_6,
        v1_7
    }

}
