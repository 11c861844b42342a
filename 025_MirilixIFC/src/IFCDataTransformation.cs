/*
 * Sets up shared static state: an epsilon tolerance, an en-US culture with its number format, and
 * an empty string-keyed delegate map, followed by a call to Populate.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Mirilix.IFC
{
    public partial class IFCDataTransformation
    {
        public static CultureInfo ENGLISH_CULTURE_INFO;
        static IFCDataTransformation() {
            epsilon = 0.000001;
            // Passing false ignores user overrides of the culture settings, so NFI keeps the
            // standard en-US number format on every machine.
            ENGLISH_CULTURE_INFO = new CultureInfo("en-US", false);
            NFI = ENGLISH_CULTURE_INFO.NumberFormat;
            DataTransformationDelegates = new Dictionary<string, TypeFromEntityTokenListDelegate>();
            Populate();
        }

        public static Dictionary<string, TypeFromEntityTokenListDelegate> DataTransformationDelegates { get; set; }
    }
}
