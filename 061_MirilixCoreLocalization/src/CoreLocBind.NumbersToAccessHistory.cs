/*
 * Exposes many localized strings as read-only instance properties of the partial class
 * CoreLocBind, each one forwarding to the member with the same name on Properties.Resources. No
 * state is held here. Every getter is expression-bodied, so the resource member is read again on
 * each access and nothing is cached in this class. Callers need an instance of CoreLocBind to read
 * these values, because none of the properties is static. The class adds no formatting, checking
 * or defaulting, and whatever Properties.Resources returns is passed back unchanged.
 */
using System.Resources;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Each property name matches its Properties.Resources member exactly. A renamed or deleted
        /// resource key therefore becomes a compile error on the matching line here, rather than a
        /// missing string at run time. Because the getter re-reads on every call, a value that
        /// Properties.Resources later resolves differently is seen on the next read, with no
        /// refresh step needed in this class.
        /// </summary>
        public string Str025 => Properties.Resources.Str025;
        public string Str0251 => Properties.Resources.Str0251;
        public string Str05 => Properties.Resources.Str05;
        public string Str051 => Properties.Resources.Str051;
        public string Str052 => Properties.Resources.Str052;
        public string Str075 => Properties.Resources.Str075;
        public string Str0751 => Properties.Resources.Str0751;
        public string Str0Replies => Properties.Resources.Str0Replies;
        /// <summary>
        /// The shared Str prefix keeps names such as Str1 or Str025 valid C# identifiers, since an
        /// identifier may not begin with a digit. The Properties.Resources member carries the same
        /// prefixed name, so the prefix must be kept on both sides.
        /// </summary>
        public string Str1 => Properties.Resources.Str1;
        public string Str1_inch => Properties.Resources.Str1_inch;
        public string Str10 => Properties.Resources.Str10;
        public string Str100 => Properties.Resources.Str100;
        public string Str1000Elements => Properties.Resources.Str1000Elements;
        public string Str10011 => Properties.Resources.Str10011;
        public string Str1004 => Properties.Resources.Str1004;
        public string Str1005 => Properties.Resources.Str1005;
        public string Str100Elements => Properties.Resources.Str100Elements;
        public string Str100Pixelsinch => Properties.Resources.Str100Pixelsinch;
        public string Str101 => Properties.Resources.Str101;
        public string Str1011 => Properties.Resources.Str1011;
        public string Str103 => Properties.Resources.Str103;
        public string Str105 => Properties.Resources.Str105;
        public string Str106 => Properties.Resources.Str106;
        public string Str10AM => Properties.Resources.Str10AM;
        public string Str10PM => Properties.Resources.Str10PM;
        public string Str10To1 => Properties.Resources.Str10To1;
        public string Str11 => Properties.Resources.Str11;
        public string Str110 => Properties.Resources.Str110;
        public string Str1100 => Properties.Resources.Str1100;
        public string Str1101 => Properties.Resources.Str1101;
        public string Str1102 => Properties.Resources.Str1102;
        public string Str1103 => Properties.Resources.Str1103;
        public string Str111 => Properties.Resources.Str111;
        public string Str1110 => Properties.Resources.Str1110;
        public string Str11210 => Properties.Resources.Str11210;
        public string Str112810 => Properties.Resources.Str112810;
        public string Str116 => Properties.Resources.Str116;
        public string Str11610 => Properties.Resources.Str11610;
        public string Str117 => Properties.Resources.Str117;
        public string Str11AM => Properties.Resources.Str11AM;
        public string Str11PM => Properties.Resources.Str11PM;
        public string Str120 => Properties.Resources.Str120;
        public string Str1200Pixelsinch => Properties.Resources.Str1200Pixelsinch;
        public string Str1201 => Properties.Resources.Str1201;
        public string Str1205 => Properties.Resources.Str1205;
        public string Str120Days => Properties.Resources.Str120Days;
        public string Str120Pixelsinch => Properties.Resources.Str120Pixelsinch;
        public string Str121 => Properties.Resources.Str121;
        public string Str1210 => Properties.Resources.Str1210;
        public string Str122 => Properties.Resources.Str122;
        public string Str123 => Properties.Resources.Str123;
        /// <summary>
        /// Str123456 and the four members after it that add a trailing digit are separate resource
        /// members, each read on its own. Editing one of their resource values leaves the others
        /// unchanged.
        /// </summary>
        public string Str123456 => Properties.Resources.Str123456;
        public string Str1234561 => Properties.Resources.Str1234561;
        public string Str1234562 => Properties.Resources.Str1234562;
        public string Str1234563 => Properties.Resources.Str1234563;
        public string Str1234564 => Properties.Resources.Str1234564;
        public string Str123Ellipsis => Properties.Resources.Str123Ellipsis;
        public string Str12AM => Properties.Resources.Str12AM;
        public string Str12PM => Properties.Resources.Str12PM;
        public string Str12To1 => Properties.Resources.Str12To1;
        public string Str130 => Properties.Resources.Str130;
        public string Str1301 => Properties.Resources.Str1301;
        public string Str131 => Properties.Resources.Str131;
        public string Str132 => Properties.Resources.Str132;
        public string Str13210 => Properties.Resources.Str13210;
        public string Str133 => Properties.Resources.Str133;
        public string Str134 => Properties.Resources.Str134;
        public string Str135 => Properties.Resources.Str135;
        public string Str136 => Properties.Resources.Str136;
        public string Str137 => Properties.Resources.Str137;
        public string Str138 => Properties.Resources.Str138;
        public string Str139 => Properties.Resources.Str139;
        public string Str140 => Properties.Resources.Str140;
        public string Str1401 => Properties.Resources.Str1401;
        public string Str141 => Properties.Resources.Str141;
        public string Str1410 => Properties.Resources.Str1410;
        public string Str1411 => Properties.Resources.Str1411;
        public string Str142 => Properties.Resources.Str142;
        public string Str144 => Properties.Resources.Str144;
        public string Str148 => Properties.Resources.Str148;
        public string Str14Standard => Properties.Resources.Str14Standard;
        public string Str15 => Properties.Resources.Str15;
        public string Str150 => Properties.Resources.Str150;
        public string Str1501 => Properties.Resources.Str1501;
        public string Str1508 => Properties.Resources.Str1508;
        public string Str150Pixelsinch => Properties.Resources.Str150Pixelsinch;
        public string Str152 => Properties.Resources.Str152;
        public string Str154 => Properties.Resources.Str154;
        public string Str15Compressed => Properties.Resources.Str15Compressed;
        public string Str16 => Properties.Resources.Str16;
        public string Str161 => Properties.Resources.Str161;
        public string Str16410 => Properties.Resources.Str16410;
        public string Str16To1 => Properties.Resources.Str16To1;
        public string Str17 => Properties.Resources.Str17;
        public string Str171 => Properties.Resources.Str171;
        public string Str18 => Properties.Resources.Str18;
        public string Str180 => Properties.Resources.Str180;
        public string Str180Degrees => Properties.Resources.Str180Degrees;
        public string Str181 => Properties.Resources.Str181;
        public string Str1810 => Properties.Resources.Str1810;
        public string Str182 => Properties.Resources.Str182;
        public string Str191 => Properties.Resources.Str191;
        public string Str1AM => Properties.Resources.Str1AM;
        public string Str1Day => Properties.Resources.Str1Day;
        public string Str1PM => Properties.Resources.Str1PM;
        public string Str1Year => Properties.Resources.Str1Year;
        public string Str2_inch => Properties.Resources.Str2_inch;
        public string Str20 => Properties.Resources.Str20;
        public string Str200 => Properties.Resources.Str200;
        public string Str2004 => Properties.Resources.Str2004;
        public string Str200Pixelsinch => Properties.Resources.Str200Pixelsinch;
        public string Str202 => Properties.Resources.Str202;
        public string Str20Fps => Properties.Resources.Str20Fps;
        public string Str20To1 => Properties.Resources.Str20To1;
        public string Str21 => Properties.Resources.Str21;
        public string Str211 => Properties.Resources.Str211;
        public string Str219 => Properties.Resources.Str219;
        public string Str221 => Properties.Resources.Str221;
        public string Str24 => Properties.Resources.Str24;
        public string Str2400Pixelsinch => Properties.Resources.Str2400Pixelsinch;
        public string Str24Hours => Properties.Resources.Str24Hours;
        public string Str25 => Properties.Resources.Str25;
        public string Str250Pixelsinch => Properties.Resources.Str250Pixelsinch;
        public string Str261 => Properties.Resources.Str261;
        public string Str270 => Properties.Resources.Str270;
        public string Str281 => Properties.Resources.Str281;
        public string Str2AM => Properties.Resources.Str2AM;
        public string Str2PM => Properties.Resources.Str2PM;
        public string Str2To1 => Properties.Resources.Str2To1;
        public string Str3_inch => Properties.Resources.Str3_inch;
        public string Str30 => Properties.Resources.Str30;
        public string Str300 => Properties.Resources.Str300;
        public string Str300Pixelsinch => Properties.Resources.Str300Pixelsinch;
        public string Str301 => Properties.Resources.Str301;
        public string Str30Days => Properties.Resources.Str30Days;
        public string Str30Fps => Properties.Resources.Str30Fps;
        public string Str31 => Properties.Resources.Str31;
        public string Str310 => Properties.Resources.Str310;
        public string Str31610 => Properties.Resources.Str31610;
        public string Str317 => Properties.Resources.Str317;
        public string Str321 => Properties.Resources.Str321;
        public string Str32bit => Properties.Resources.Str32bit;
        public string Str32To1 => Properties.Resources.Str32To1;
        public string Str33210 => Properties.Resources.Str33210;
        public string Str34 => Properties.Resources.Str34;
        public string Str3410 => Properties.Resources.Str3410;
        public string Str35 => Properties.Resources.Str35;
        public string Str350Pixelsinch => Properties.Resources.Str350Pixelsinch;
        public string Str36 => Properties.Resources.Str36;
        public string Str37 => Properties.Resources.Str37;
        public string Str38 => Properties.Resources.Str38;
        public string Str3810 => Properties.Resources.Str3810;
        public string Str3AM => Properties.Resources.Str3AM;
        /// <summary>
        /// Members whose names begin with a digit after the prefix, such as this one, follow the
        /// same one-to-one forwarding as the rest. The digit is only part of the identifier and is
        /// not evaluated or parsed anywhere in this class.
        /// </summary>
        public string Str3DContent => Properties.Resources.Str3DContent;
        public string Str3DContentColon => Properties.Resources.Str3DContentColon;
        public string Str3DFileColon => Properties.Resources.Str3DFileColon;
        public string Str3DFilePathNotFound => Properties.Resources.Str3DFilePathNotFound;
        public string Str3DFilePathNotFoundOnClipboard => Properties.Resources.Str3DFilePathNotFoundOnClipboard;
        public string Str3DInteractionMessage => Properties.Resources.Str3DInteractionMessage;
        public string Str3DModelSelectionColors => Properties.Resources.Str3DModelSelectionColors;
        public string Str3DModelTree => Properties.Resources.Str3DModelTree;
        public string Str3DPRCWarningMessage => Properties.Resources.Str3DPRCWarningMessage;
        public string Str3DProperties => Properties.Resources.Str3DProperties;
        public string Str3DRenderingOptions => Properties.Resources.Str3DRenderingOptions;
        public string Str3DSettings => Properties.Resources.Str3DSettings;
        public string Str3DViewProperties => Properties.Resources.Str3DViewProperties;
        public string Str3PM => Properties.Resources.Str3PM;
        public string Str4_inch => Properties.Resources.Str4_inch;
        public string Str40 => Properties.Resources.Str40;
        public string Str400 => Properties.Resources.Str400;
        public string Str400Pixelsinch => Properties.Resources.Str400Pixelsinch;
        public string Str401 => Properties.Resources.Str401;
        public string Str40Fps => Properties.Resources.Str40Fps;
        public string Str41 => Properties.Resources.Str41;
        public string Str411 => Properties.Resources.Str411;
        public string Str417 => Properties.Resources.Str417;
        public string Str45 => Properties.Resources.Str45;
        public string Str450 => Properties.Resources.Str450;
        public string Str450Pixelsinch => Properties.Resources.Str450Pixelsinch;
        public string Str481 => Properties.Resources.Str481;
        public string Str4AM => Properties.Resources.Str4AM;
        public string Str4PM => Properties.Resources.Str4PM;
        public string Str4To1 => Properties.Resources.Str4To1;
        public string Str50 => Properties.Resources.Str50;
        public string Str500Elements => Properties.Resources.Str500Elements;
        public string Str501 => Properties.Resources.Str501;
        public string Str503 => Properties.Resources.Str503;
        public string Str51 => Properties.Resources.Str51;
        public string Str55 => Properties.Resources.Str55;
        public string Str5AM => Properties.Resources.Str5AM;
        public string Str5PM => Properties.Resources.Str5PM;
        public string Str5To1 => Properties.Resources.Str5To1;
        public string Str600 => Properties.Resources.Str600;
        public string Str600Pixelsinch => Properties.Resources.Str600Pixelsinch;
        public string Str601 => Properties.Resources.Str601;
        public string Str602 => Properties.Resources.Str602;
        public string Str60Days => Properties.Resources.Str60Days;
        public string Str60Fps => Properties.Resources.Str60Fps;
        public string Str61 => Properties.Resources.Str61;
        public string Str610 => Properties.Resources.Str610;
        public string Str64 => Properties.Resources.Str64;
        public string Str64bit => Properties.Resources.Str64bit;
        public string Str66 => Properties.Resources.Str66;
        public string Str6AM => Properties.Resources.Str6AM;
        public string Str6PM => Properties.Resources.Str6PM;
        public string Str6To1 => Properties.Resources.Str6To1;
        public string Str70 => Properties.Resources.Str70;
        public string Str701 => Properties.Resources.Str701;
        public string Str710 => Properties.Resources.Str710;
        public string Str72 => Properties.Resources.Str72;
        public string Str72Pixelsinch => Properties.Resources.Str72Pixelsinch;
        public string Str73 => Properties.Resources.Str73;
        public string Str750 => Properties.Resources.Str750;
        public string Str78 => Properties.Resources.Str78;
        public string Str7AM => Properties.Resources.Str7AM;
        public string Str7PM => Properties.Resources.Str7PM;
        public string Str80 => Properties.Resources.Str80;
        public string Str801 => Properties.Resources.Str801;
        public string Str81 => Properties.Resources.Str81;
        public string Str811 => Properties.Resources.Str811;
        public string Str85X11 => Properties.Resources.Str85X11;
        public string Str85X11Inches => Properties.Resources.Str85X11Inches;
        public string Str8AM => Properties.Resources.Str8AM;
        public string Str8bitColor => Properties.Resources.Str8bitColor;
        public string Str8PM => Properties.Resources.Str8PM;
        public string Str8To1 => Properties.Resources.Str8To1;
        public string Str90 => Properties.Resources.Str90;
        public string Str901 => Properties.Resources.Str901;
        public string Str903 => Properties.Resources.Str903;
        public string Str907 => Properties.Resources.Str907;
        public string Str90Days => Properties.Resources.Str90Days;
        public string Str91 => Properties.Resources.Str91;
        public string Str96 => Properties.Resources.Str96;
        public string Str96Pixelsinch => Properties.Resources.Str96Pixelsinch;
        public string Str99 => Properties.Resources.Str99;
        public string Str9AM => Properties.Resources.Str9AM;
        public string Str9PM => Properties.Resources.Str9PM;
        public string Str9To1 => Properties.Resources.Str9To1;
        /// <summary>
        /// The doubled underscore stays because the property must spell its resource member name
        /// exactly. Changing the name on only this side breaks the build.
        /// </summary>
        public string StrA__Reduction => Properties.Resources.StrA__Reduction;
        public string StrA3 => Properties.Resources.StrA3;
        public string StrA303DETAIL => Properties.Resources.StrA303DETAIL;
        public string StrA4 => Properties.Resources.StrA4;
        public string StrAbbrev => Properties.Resources.StrAbbrev;
        public string StrABCEllipsis => Properties.Resources.StrABCEllipsis;
        public string StrABCEllipsis1 => Properties.Resources.StrABCEllipsis1;
        public string StrAboutAdministrator => Properties.Resources.StrAboutAdministrator;
        public string StrAboutAmp => Properties.Resources.StrAboutAmp;
        public string StrAboutDradeZaPlugin => Properties.Resources.StrAboutDradeZaPlugin;
        public string StrAboutMirilixRevu => Properties.Resources.StrAboutMirilixRevu;
        public string StrAboutMirilixRevuEllipsis => Properties.Resources.StrAboutMirilixRevuEllipsis;
        public string StrAboutBlueprint => Properties.Resources.StrAboutBlueprint;
        public string StrAbsolute => Properties.Resources.StrAbsolute;
        public string StrAbsolutePageNumbers => Properties.Resources.StrAbsolutePageNumbers;
        public string StrAccelerated => Properties.Resources.StrAccelerated;
        public string StrAccess => Properties.Resources.StrAccess;
        public string StrAccessdenied => Properties.Resources.StrAccessdenied;
        /// <summary>
        /// To add a string, the entry must first exist as a member on Properties.Resources, because
        /// a property here that names a missing member does not compile. Keep the property name
        /// identical to the resource name, following every other line in this class.
        /// </summary>
        public string StrAccessHistory => Properties.Resources.StrAccessHistory;
    }
}
