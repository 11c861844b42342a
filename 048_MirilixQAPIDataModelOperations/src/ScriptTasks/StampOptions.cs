/*
 * Holds the settings for placing a stamp file on pages and formats them as a comma-separated
 * script argument list. The constructor fills in defaults, ToParamString writes ten arguments in a
 * fixed order, and two helpers turn the origin and blend mode enums into the names the script
 * receives. Strings are single-quoted, numbers use the invariant culture, and the lock flag is
 * written as True or False.
 */
using System.Globalization;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;


namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class StampOptions : OperationOptions
    {
        public string StampFileName { get; set; }

        public StampOrigin Origin { get; set; }

        /// <summary>
        /// Offsets and rotation default to 0 and are written without range checks.
        /// </summary>
        public float XOffset { get; set; }

        public float YOffset { get; set; }

        public float Rotation { get; set; }

        public float Scale { get; set; }

        /// <summary>
        /// Opacity is written as given, with no range enforced here; the default is 0.5.
        /// </summary>
        public float Opacity { get; set; }

        public BlendMode BlendMode { get; set; }

        public string PageRange { get; set; }

        public bool Locked { get; set; }

        /// <summary>
        /// The defaults place the stamp at the lower center, unshifted, unrotated, at full scale
        /// and half opacity, with normal blending on all pages and unlocked.
        /// </summary>
        public StampOptions()
        {
            Origin = StampOrigin.LowerCenter;
            XOffset = 0;
            YOffset = 0;
            Rotation = 0;
            Scale = 1;
            Opacity = 0.5f;
            BlendMode = BlendMode.Normal;
            PageRange = "all";
            Locked = false;
        }

        /// <summary>
        /// With the defaults and StampFileName "s.pdf" the result is
        /// 's.pdf','LowerCenter',0,0,0,1,0.5,'Normal','all',False; changing the order of these
        /// appends changes which value lands in each position.
        /// </summary>
        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder sb = new StringBuilder();

            sb.Append("'" + StampFileName + "'");
            // Origin and blend mode go out by name rather than by enum number, so LowerCenter is
            // written as 'LowerCenter' and not as 6.
            sb.Append(",'" + StampOrigin2String(Origin) + "'");
            // Floats format with the invariant culture, so 0.5 is always "0.5" and never adds an
            // argument in a comma-separated list.
            sb.Append("," + XOffset.ToString(CultureInfo.InvariantCulture));
            sb.Append("," + YOffset.ToString(CultureInfo.InvariantCulture));
            sb.Append("," + Rotation.ToString(CultureInfo.InvariantCulture));
            sb.Append("," + Scale.ToString(CultureInfo.InvariantCulture));
            sb.Append("," + Opacity.ToString(CultureInfo.InvariantCulture));
            sb.Append(",'" + BlendMode2String(BlendMode) + "'");
            sb.Append(",'" + PageRange + "'");
            // A bool concatenates as True or False, with a capital first letter.
            sb.Append("," + Locked);

            paramString = sb.ToString();

            return paramString;
        }

        /// <summary>
        /// Returns each member's own name, the same text Enum.ToString gives for defined values; a
        /// value outside the sixteen members matches no case and yields an empty string, which
        /// becomes '' in the output.
        /// </summary>
        protected string BlendMode2String(BlendMode blendMode)
        {
            string blendModeString = string.Empty;
            switch (blendMode)
            {
                case BlendMode.Normal:
                    blendModeString = "Normal";
                    break;
                case BlendMode.Multiply:
                    blendModeString = "Multiply";
                    break;
                case BlendMode.Screen:
                    blendModeString = "Screen";
                    break;
                case BlendMode.Overlay:
                    blendModeString = "Overlay";
                    break;
                case BlendMode.Darken:
                    blendModeString = "Darken";
                    break;
                case BlendMode.Lighten:
                    blendModeString = "Lighten";
                    break;
                case BlendMode.ColorDodge:
                    blendModeString = "ColorDodge";
                    break;
                case BlendMode.ColorBurn:
                    blendModeString = "ColorBurn";
                    break;
                case BlendMode.HardLight:
                    blendModeString = "HardLight";
                    break;
                case BlendMode.SoftLight:
                    blendModeString = "SoftLight";
                    break;
                case BlendMode.Difference:
                    blendModeString = "Difference";
                    break;
                case BlendMode.Exclusion:
                    blendModeString = "Exclusion";
                    break;
                case BlendMode.Luminosity:
                    blendModeString = "Luminosity";
                    break;
                case BlendMode.Hue:
                    blendModeString = "Hue";
                    break;
                case BlendMode.Saturation:
                    blendModeString = "Saturation";
                    break;
                case BlendMode.Color:
                    blendModeString = "Color";
                    break;
            }
            return blendModeString;
        }

        /// <summary>
        /// Uses the same scheme for the seven origins: each maps to its name, and an undefined
        /// value such as (StampOrigin)9 yields an empty string.
        /// </summary>
        protected string StampOrigin2String(StampOrigin stampOrigin)
        {
            string stampOriginString = string.Empty;
            switch (stampOrigin)
            {
                case StampOrigin.UpperLeft:
                    stampOriginString = "UpperLeft";
                    break;
                case StampOrigin.UpperRight:
                    stampOriginString = "UpperRight";
                    break;
                case StampOrigin.LowerLeft:
                    stampOriginString = "LowerLeft";
                    break;
                case StampOrigin.LowerRight:
                    stampOriginString = "LowerRight";
                    break;
                case StampOrigin.Center:
                    stampOriginString = "Center";
                    break;
                case StampOrigin.UpperCenter:
                    stampOriginString = "UpperCenter";
                    break;
                case StampOrigin.LowerCenter:
                    stampOriginString = "LowerCenter";
                    break;
            }
            return stampOriginString;
        }
    }
}
