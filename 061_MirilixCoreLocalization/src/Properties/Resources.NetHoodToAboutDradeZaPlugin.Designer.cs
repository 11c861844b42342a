#pragma warning disable 1591

namespace Mirilix.Core.Localization.Properties {
    
    
    public partial class Resources {
        
        public static string STR_NetHood {
            get {
                return ResourceManager.GetString("STR_NetHood", resourceCulture);
            }
        }
        
        public static string STR_Unchecked {
            get {
                return ResourceManager.GetString("STR_Unchecked", resourceCulture);
            }
        }
        
        public static string Str_Underscore {
            get {
                return ResourceManager.GetString("Str_Underscore", resourceCulture);
            }
        }
        
        public static string Str0 {
            get {
                return ResourceManager.GetString("Str0", resourceCulture);
            }
        }
        
        public static string Str0_125_inch {
            get {
                return ResourceManager.GetString("Str0_125_inch", resourceCulture);
            }
        }
        
        public static string Str0_25_inch {
            get {
                return ResourceManager.GetString("Str0_25_inch", resourceCulture);
            }
        }
        
        public static string Str0_5_inch {
            get {
                return ResourceManager.GetString("Str0_5_inch", resourceCulture);
            }
        }
        
        public static string Str00 {
            get {
                return ResourceManager.GetString("Str00", resourceCulture);
            }
        }
        
        public static string Str00000 {
            get {
                return ResourceManager.GetString("Str00000", resourceCulture);
            }
        }
        
        public static string Str001 {
            get {
                return ResourceManager.GetString("Str001", resourceCulture);
            }
        }
        
        public static string Str01 {
            get {
                return ResourceManager.GetString("Str01", resourceCulture);
            }
        }
        
        public static string Str0110 {
            get {
                return ResourceManager.GetString("Str0110", resourceCulture);
            }
        }
        
        public static string Str0111 {
            get {
                return ResourceManager.GetString("Str0111", resourceCulture);
            }
        }
        
        public static string Str025 {
            get {
                return ResourceManager.GetString("Str025", resourceCulture);
            }
        }
        
        public static string Str0251 {
            get {
                return ResourceManager.GetString("Str0251", resourceCulture);
            }
        }
        
        public static string Str05 {
            get {
                return ResourceManager.GetString("Str05", resourceCulture);
            }
        }
        
        public static string Str051 {
            get {
                return ResourceManager.GetString("Str051", resourceCulture);
            }
        }
        
        public static string Str052 {
            get {
                return ResourceManager.GetString("Str052", resourceCulture);
            }
        }
        
        public static string Str075 {
            get {
                return ResourceManager.GetString("Str075", resourceCulture);
            }
        }
        
        public static string Str0751 {
            get {
                return ResourceManager.GetString("Str0751", resourceCulture);
            }
        }
        
        public static string Str0Replies {
            get {
                return ResourceManager.GetString("Str0Replies", resourceCulture);
            }
        }
        
        public static string Str1 {
            get {
                return ResourceManager.GetString("Str1", resourceCulture);
            }
        }
        
        public static string Str1_inch {
            get {
                return ResourceManager.GetString("Str1_inch", resourceCulture);
            }
        }
        
        public static string Str10 {
            get {
                return ResourceManager.GetString("Str10", resourceCulture);
            }
        }
        
        public static string Str100 {
            get {
                return ResourceManager.GetString("Str100", resourceCulture);
            }
        }
        
        public static string Str1000Elements {
            get {
                return ResourceManager.GetString("Str1000Elements", resourceCulture);
            }
        }
        
        public static string Str10011 {
            get {
                return ResourceManager.GetString("Str10011", resourceCulture);
            }
        }
        
        public static string Str1004 {
            get {
                return ResourceManager.GetString("Str1004", resourceCulture);
            }
        }
        
        public static string Str1005 {
            get {
                return ResourceManager.GetString("Str1005", resourceCulture);
            }
        }
        
        public static string Str100Elements {
            get {
                return ResourceManager.GetString("Str100Elements", resourceCulture);
            }
        }
        
        public static string Str100Pixelsinch {
            get {
                return ResourceManager.GetString("Str100Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str101 {
            get {
                return ResourceManager.GetString("Str101", resourceCulture);
            }
        }
        
        public static string Str1011 {
            get {
                return ResourceManager.GetString("Str1011", resourceCulture);
            }
        }
        
        public static string Str103 {
            get {
                return ResourceManager.GetString("Str103", resourceCulture);
            }
        }
        
        public static string Str105 {
            get {
                return ResourceManager.GetString("Str105", resourceCulture);
            }
        }
        
        public static string Str106 {
            get {
                return ResourceManager.GetString("Str106", resourceCulture);
            }
        }
        
        public static string Str10AM {
            get {
                return ResourceManager.GetString("Str10AM", resourceCulture);
            }
        }
        
        public static string Str10PercentDots {
            get {
                return ResourceManager.GetString("Str10PercentDots", resourceCulture);
            }
        }
        
        public static string Str10PM {
            get {
                return ResourceManager.GetString("Str10PM", resourceCulture);
            }
        }
        
        public static string Str10To1 {
            get {
                return ResourceManager.GetString("Str10To1", resourceCulture);
            }
        }
        
        public static string Str11 {
            get {
                return ResourceManager.GetString("Str11", resourceCulture);
            }
        }
        
        public static string Str110 {
            get {
                return ResourceManager.GetString("Str110", resourceCulture);
            }
        }
        
        public static string Str1100 {
            get {
                return ResourceManager.GetString("Str1100", resourceCulture);
            }
        }
        
        public static string Str1101 {
            get {
                return ResourceManager.GetString("Str1101", resourceCulture);
            }
        }
        
        public static string Str1102 {
            get {
                return ResourceManager.GetString("Str1102", resourceCulture);
            }
        }
        
        public static string Str1103 {
            get {
                return ResourceManager.GetString("Str1103", resourceCulture);
            }
        }
        
        public static string Str111 {
            get {
                return ResourceManager.GetString("Str111", resourceCulture);
            }
        }
        
        public static string Str1110 {
            get {
                return ResourceManager.GetString("Str1110", resourceCulture);
            }
        }
        
        public static string Str11210 {
            get {
                return ResourceManager.GetString("Str11210", resourceCulture);
            }
        }
        
        public static string Str112810 {
            get {
                return ResourceManager.GetString("Str112810", resourceCulture);
            }
        }
        
        public static string Str116 {
            get {
                return ResourceManager.GetString("Str116", resourceCulture);
            }
        }
        
        public static string Str11610 {
            get {
                return ResourceManager.GetString("Str11610", resourceCulture);
            }
        }
        
        public static string Str117 {
            get {
                return ResourceManager.GetString("Str117", resourceCulture);
            }
        }
        
        public static string Str11AM {
            get {
                return ResourceManager.GetString("Str11AM", resourceCulture);
            }
        }
        
        public static string Str11PM {
            get {
                return ResourceManager.GetString("Str11PM", resourceCulture);
            }
        }
        
        public static string Str120 {
            get {
                return ResourceManager.GetString("Str120", resourceCulture);
            }
        }
        
        public static string Str1200Pixelsinch {
            get {
                return ResourceManager.GetString("Str1200Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str1201 {
            get {
                return ResourceManager.GetString("Str1201", resourceCulture);
            }
        }
        
        public static string Str1205 {
            get {
                return ResourceManager.GetString("Str1205", resourceCulture);
            }
        }
        
        public static string Str120Days {
            get {
                return ResourceManager.GetString("Str120Days", resourceCulture);
            }
        }
        
        public static string Str120Pixelsinch {
            get {
                return ResourceManager.GetString("Str120Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str121 {
            get {
                return ResourceManager.GetString("Str121", resourceCulture);
            }
        }
        
        public static string Str1210 {
            get {
                return ResourceManager.GetString("Str1210", resourceCulture);
            }
        }
        
        public static string Str122 {
            get {
                return ResourceManager.GetString("Str122", resourceCulture);
            }
        }
        
        public static string Str123 {
            get {
                return ResourceManager.GetString("Str123", resourceCulture);
            }
        }
        
        public static string Str123456 {
            get {
                return ResourceManager.GetString("Str123456", resourceCulture);
            }
        }
        
        public static string Str1234561 {
            get {
                return ResourceManager.GetString("Str1234561", resourceCulture);
            }
        }
        
        public static string Str1234562 {
            get {
                return ResourceManager.GetString("Str1234562", resourceCulture);
            }
        }
        
        public static string Str1234563 {
            get {
                return ResourceManager.GetString("Str1234563", resourceCulture);
            }
        }
        
        public static string Str1234564 {
            get {
                return ResourceManager.GetString("Str1234564", resourceCulture);
            }
        }
        
        public static string Str123Ellipsis {
            get {
                return ResourceManager.GetString("Str123Ellipsis", resourceCulture);
            }
        }
        
        public static string Str12AM {
            get {
                return ResourceManager.GetString("Str12AM", resourceCulture);
            }
        }
        
        public static string Str12PM {
            get {
                return ResourceManager.GetString("Str12PM", resourceCulture);
            }
        }
        
        public static string Str12To1 {
            get {
                return ResourceManager.GetString("Str12To1", resourceCulture);
            }
        }
        
        public static string Str130 {
            get {
                return ResourceManager.GetString("Str130", resourceCulture);
            }
        }
        
        public static string Str1301 {
            get {
                return ResourceManager.GetString("Str1301", resourceCulture);
            }
        }
        
        public static string Str131 {
            get {
                return ResourceManager.GetString("Str131", resourceCulture);
            }
        }
        
        public static string Str132 {
            get {
                return ResourceManager.GetString("Str132", resourceCulture);
            }
        }
        
        public static string Str13210 {
            get {
                return ResourceManager.GetString("Str13210", resourceCulture);
            }
        }
        
        public static string Str133 {
            get {
                return ResourceManager.GetString("Str133", resourceCulture);
            }
        }
        
        public static string Str134 {
            get {
                return ResourceManager.GetString("Str134", resourceCulture);
            }
        }
        
        public static string Str135 {
            get {
                return ResourceManager.GetString("Str135", resourceCulture);
            }
        }
        
        public static string Str136 {
            get {
                return ResourceManager.GetString("Str136", resourceCulture);
            }
        }
        
        public static string Str137 {
            get {
                return ResourceManager.GetString("Str137", resourceCulture);
            }
        }
        
        public static string Str138 {
            get {
                return ResourceManager.GetString("Str138", resourceCulture);
            }
        }
        
        public static string Str139 {
            get {
                return ResourceManager.GetString("Str139", resourceCulture);
            }
        }
        
        public static string Str140 {
            get {
                return ResourceManager.GetString("Str140", resourceCulture);
            }
        }
        
        public static string Str1401 {
            get {
                return ResourceManager.GetString("Str1401", resourceCulture);
            }
        }
        
        public static string Str141 {
            get {
                return ResourceManager.GetString("Str141", resourceCulture);
            }
        }
        
        public static string Str1410 {
            get {
                return ResourceManager.GetString("Str1410", resourceCulture);
            }
        }
        
        public static string Str1411 {
            get {
                return ResourceManager.GetString("Str1411", resourceCulture);
            }
        }
        
        public static string Str142 {
            get {
                return ResourceManager.GetString("Str142", resourceCulture);
            }
        }
        
        public static string Str144 {
            get {
                return ResourceManager.GetString("Str144", resourceCulture);
            }
        }
        
        public static string Str148 {
            get {
                return ResourceManager.GetString("Str148", resourceCulture);
            }
        }
        
        public static string Str14Standard {
            get {
                return ResourceManager.GetString("Str14Standard", resourceCulture);
            }
        }
        
        public static string Str15 {
            get {
                return ResourceManager.GetString("Str15", resourceCulture);
            }
        }
        
        public static string Str150 {
            get {
                return ResourceManager.GetString("Str150", resourceCulture);
            }
        }
        
        public static string Str1501 {
            get {
                return ResourceManager.GetString("Str1501", resourceCulture);
            }
        }
        
        public static string Str1508 {
            get {
                return ResourceManager.GetString("Str1508", resourceCulture);
            }
        }
        
        public static string Str150Pixelsinch {
            get {
                return ResourceManager.GetString("Str150Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str152 {
            get {
                return ResourceManager.GetString("Str152", resourceCulture);
            }
        }
        
        public static string Str154 {
            get {
                return ResourceManager.GetString("Str154", resourceCulture);
            }
        }
        
        public static string Str15Compressed {
            get {
                return ResourceManager.GetString("Str15Compressed", resourceCulture);
            }
        }
        
        public static string Str16 {
            get {
                return ResourceManager.GetString("Str16", resourceCulture);
            }
        }
        
        public static string Str161 {
            get {
                return ResourceManager.GetString("Str161", resourceCulture);
            }
        }
        
        public static string Str16410 {
            get {
                return ResourceManager.GetString("Str16410", resourceCulture);
            }
        }
        
        public static string Str16To1 {
            get {
                return ResourceManager.GetString("Str16To1", resourceCulture);
            }
        }
        
        public static string Str17 {
            get {
                return ResourceManager.GetString("Str17", resourceCulture);
            }
        }
        
        public static string Str171 {
            get {
                return ResourceManager.GetString("Str171", resourceCulture);
            }
        }
        
        public static string Str18 {
            get {
                return ResourceManager.GetString("Str18", resourceCulture);
            }
        }
        
        public static string Str180 {
            get {
                return ResourceManager.GetString("Str180", resourceCulture);
            }
        }
        
        public static string Str180Degrees {
            get {
                return ResourceManager.GetString("Str180Degrees", resourceCulture);
            }
        }
        
        public static string Str181 {
            get {
                return ResourceManager.GetString("Str181", resourceCulture);
            }
        }
        
        public static string Str1810 {
            get {
                return ResourceManager.GetString("Str1810", resourceCulture);
            }
        }
        
        public static string Str182 {
            get {
                return ResourceManager.GetString("Str182", resourceCulture);
            }
        }
        
        public static string Str191 {
            get {
                return ResourceManager.GetString("Str191", resourceCulture);
            }
        }
        
        public static string Str1AM {
            get {
                return ResourceManager.GetString("Str1AM", resourceCulture);
            }
        }
        
        public static string Str1Day {
            get {
                return ResourceManager.GetString("Str1Day", resourceCulture);
            }
        }
        
        public static string Str1PM {
            get {
                return ResourceManager.GetString("Str1PM", resourceCulture);
            }
        }
        
        public static string Str1Year {
            get {
                return ResourceManager.GetString("Str1Year", resourceCulture);
            }
        }
        
        public static string Str2_inch {
            get {
                return ResourceManager.GetString("Str2_inch", resourceCulture);
            }
        }
        
        public static string Str20 {
            get {
                return ResourceManager.GetString("Str20", resourceCulture);
            }
        }
        
        public static string Str200 {
            get {
                return ResourceManager.GetString("Str200", resourceCulture);
            }
        }
        
        public static string Str2004 {
            get {
                return ResourceManager.GetString("Str2004", resourceCulture);
            }
        }
        
        public static string Str200Pixelsinch {
            get {
                return ResourceManager.GetString("Str200Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str202 {
            get {
                return ResourceManager.GetString("Str202", resourceCulture);
            }
        }
        
        public static string Str20Fps {
            get {
                return ResourceManager.GetString("Str20Fps", resourceCulture);
            }
        }
        
        public static string Str20PercentDots {
            get {
                return ResourceManager.GetString("Str20PercentDots", resourceCulture);
            }
        }
        
        public static string Str20PercentGray {
            get {
                return ResourceManager.GetString("Str20PercentGray", resourceCulture);
            }
        }
        
        public static string Str20To1 {
            get {
                return ResourceManager.GetString("Str20To1", resourceCulture);
            }
        }
        
        public static string Str21 {
            get {
                return ResourceManager.GetString("Str21", resourceCulture);
            }
        }
        
        public static string Str211 {
            get {
                return ResourceManager.GetString("Str211", resourceCulture);
            }
        }
        
        public static string Str219 {
            get {
                return ResourceManager.GetString("Str219", resourceCulture);
            }
        }
        
        public static string Str221 {
            get {
                return ResourceManager.GetString("Str221", resourceCulture);
            }
        }
        
        public static string Str24 {
            get {
                return ResourceManager.GetString("Str24", resourceCulture);
            }
        }
        
        public static string Str2400Pixelsinch {
            get {
                return ResourceManager.GetString("Str2400Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str24Hours {
            get {
                return ResourceManager.GetString("Str24Hours", resourceCulture);
            }
        }
        
        public static string Str25 {
            get {
                return ResourceManager.GetString("Str25", resourceCulture);
            }
        }
        
        public static string Str250Pixelsinch {
            get {
                return ResourceManager.GetString("Str250Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str261 {
            get {
                return ResourceManager.GetString("Str261", resourceCulture);
            }
        }
        
        public static string Str270 {
            get {
                return ResourceManager.GetString("Str270", resourceCulture);
            }
        }
        
        public static string Str281 {
            get {
                return ResourceManager.GetString("Str281", resourceCulture);
            }
        }
        
        public static string Str2AM {
            get {
                return ResourceManager.GetString("Str2AM", resourceCulture);
            }
        }
        
        public static string Str2PM {
            get {
                return ResourceManager.GetString("Str2PM", resourceCulture);
            }
        }
        
        public static string Str2To1 {
            get {
                return ResourceManager.GetString("Str2To1", resourceCulture);
            }
        }
        
        public static string Str3_inch {
            get {
                return ResourceManager.GetString("Str3_inch", resourceCulture);
            }
        }
        
        public static string Str30 {
            get {
                return ResourceManager.GetString("Str30", resourceCulture);
            }
        }
        
        public static string Str300 {
            get {
                return ResourceManager.GetString("Str300", resourceCulture);
            }
        }
        
        public static string Str300Pixelsinch {
            get {
                return ResourceManager.GetString("Str300Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str301 {
            get {
                return ResourceManager.GetString("Str301", resourceCulture);
            }
        }
        
        public static string Str30Days {
            get {
                return ResourceManager.GetString("Str30Days", resourceCulture);
            }
        }
        
        public static string Str30Fps {
            get {
                return ResourceManager.GetString("Str30Fps", resourceCulture);
            }
        }
        
        public static string Str30PercentDots {
            get {
                return ResourceManager.GetString("Str30PercentDots", resourceCulture);
            }
        }
        
        public static string Str31 {
            get {
                return ResourceManager.GetString("Str31", resourceCulture);
            }
        }
        
        public static string Str310 {
            get {
                return ResourceManager.GetString("Str310", resourceCulture);
            }
        }
        
        public static string Str31610 {
            get {
                return ResourceManager.GetString("Str31610", resourceCulture);
            }
        }
        
        public static string Str317 {
            get {
                return ResourceManager.GetString("Str317", resourceCulture);
            }
        }
        
        public static string Str321 {
            get {
                return ResourceManager.GetString("Str321", resourceCulture);
            }
        }
        
        public static string Str32bit {
            get {
                return ResourceManager.GetString("Str32bit", resourceCulture);
            }
        }
        
        public static string Str32To1 {
            get {
                return ResourceManager.GetString("Str32To1", resourceCulture);
            }
        }
        
        public static string Str33210 {
            get {
                return ResourceManager.GetString("Str33210", resourceCulture);
            }
        }
        
        public static string Str34 {
            get {
                return ResourceManager.GetString("Str34", resourceCulture);
            }
        }
        
        public static string Str3410 {
            get {
                return ResourceManager.GetString("Str3410", resourceCulture);
            }
        }
        
        public static string Str35 {
            get {
                return ResourceManager.GetString("Str35", resourceCulture);
            }
        }
        
        public static string Str350Pixelsinch {
            get {
                return ResourceManager.GetString("Str350Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str36 {
            get {
                return ResourceManager.GetString("Str36", resourceCulture);
            }
        }
        
        public static string Str37 {
            get {
                return ResourceManager.GetString("Str37", resourceCulture);
            }
        }
        
        public static string Str38 {
            get {
                return ResourceManager.GetString("Str38", resourceCulture);
            }
        }
        
        public static string Str3810 {
            get {
                return ResourceManager.GetString("Str3810", resourceCulture);
            }
        }
        
        public static string Str3AM {
            get {
                return ResourceManager.GetString("Str3AM", resourceCulture);
            }
        }
        
        public static string Str3DContent {
            get {
                return ResourceManager.GetString("Str3DContent", resourceCulture);
            }
        }
        
        public static string Str3DContentColon {
            get {
                return ResourceManager.GetString("Str3DContentColon", resourceCulture);
            }
        }
        
        public static string Str3DFileColon {
            get {
                return ResourceManager.GetString("Str3DFileColon", resourceCulture);
            }
        }
        
        public static string Str3DFilePathNotFound {
            get {
                return ResourceManager.GetString("Str3DFilePathNotFound", resourceCulture);
            }
        }
        
        public static string Str3DFilePathNotFoundOnClipboard {
            get {
                return ResourceManager.GetString("Str3DFilePathNotFoundOnClipboard", resourceCulture);
            }
        }
        
        public static string Str3DInteractionMessage {
            get {
                return ResourceManager.GetString("Str3DInteractionMessage", resourceCulture);
            }
        }
        
        public static string Str3DModelSelectionColors {
            get {
                return ResourceManager.GetString("Str3DModelSelectionColors", resourceCulture);
            }
        }
        
        public static string Str3DModelTree {
            get {
                return ResourceManager.GetString("Str3DModelTree", resourceCulture);
            }
        }
        
        public static string Str3DNavigation {
            get {
                return ResourceManager.GetString("Str3DNavigation", resourceCulture);
            }
        }
        
        public static string Str3DPRCWarningMessage {
            get {
                return ResourceManager.GetString("Str3DPRCWarningMessage", resourceCulture);
            }
        }
        
        public static string Str3DProperties {
            get {
                return ResourceManager.GetString("Str3DProperties", resourceCulture);
            }
        }
        
        public static string Str3DRenderingOptions {
            get {
                return ResourceManager.GetString("Str3DRenderingOptions", resourceCulture);
            }
        }
        
        public static string Str3DSettings {
            get {
                return ResourceManager.GetString("Str3DSettings", resourceCulture);
            }
        }
        
        public static string Str3DView {
            get {
                return ResourceManager.GetString("Str3DView", resourceCulture);
            }
        }
        
        public static string Str3DViewProperties {
            get {
                return ResourceManager.GetString("Str3DViewProperties", resourceCulture);
            }
        }
        
        public static string Str3PM {
            get {
                return ResourceManager.GetString("Str3PM", resourceCulture);
            }
        }
        
        public static string Str4_inch {
            get {
                return ResourceManager.GetString("Str4_inch", resourceCulture);
            }
        }
        
        public static string Str40 {
            get {
                return ResourceManager.GetString("Str40", resourceCulture);
            }
        }
        
        public static string Str400 {
            get {
                return ResourceManager.GetString("Str400", resourceCulture);
            }
        }
        
        public static string Str400Pixelsinch {
            get {
                return ResourceManager.GetString("Str400Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str401 {
            get {
                return ResourceManager.GetString("Str401", resourceCulture);
            }
        }
        
        public static string Str40Fps {
            get {
                return ResourceManager.GetString("Str40Fps", resourceCulture);
            }
        }
        
        public static string Str40PercentGray {
            get {
                return ResourceManager.GetString("Str40PercentGray", resourceCulture);
            }
        }
        
        public static string Str41 {
            get {
                return ResourceManager.GetString("Str41", resourceCulture);
            }
        }
        
        public static string Str411 {
            get {
                return ResourceManager.GetString("Str411", resourceCulture);
            }
        }
        
        public static string Str417 {
            get {
                return ResourceManager.GetString("Str417", resourceCulture);
            }
        }
        
        public static string Str45 {
            get {
                return ResourceManager.GetString("Str45", resourceCulture);
            }
        }
        
        public static string Str450 {
            get {
                return ResourceManager.GetString("Str450", resourceCulture);
            }
        }
        
        public static string Str450Pixelsinch {
            get {
                return ResourceManager.GetString("Str450Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str481 {
            get {
                return ResourceManager.GetString("Str481", resourceCulture);
            }
        }
        
        public static string Str4AM {
            get {
                return ResourceManager.GetString("Str4AM", resourceCulture);
            }
        }
        
        public static string Str4PM {
            get {
                return ResourceManager.GetString("Str4PM", resourceCulture);
            }
        }
        
        public static string Str4To1 {
            get {
                return ResourceManager.GetString("Str4To1", resourceCulture);
            }
        }
        
        public static string Str50 {
            get {
                return ResourceManager.GetString("Str50", resourceCulture);
            }
        }
        
        public static string Str500Elements {
            get {
                return ResourceManager.GetString("Str500Elements", resourceCulture);
            }
        }
        
        public static string Str501 {
            get {
                return ResourceManager.GetString("Str501", resourceCulture);
            }
        }
        
        public static string Str503 {
            get {
                return ResourceManager.GetString("Str503", resourceCulture);
            }
        }
        
        public static string Str51 {
            get {
                return ResourceManager.GetString("Str51", resourceCulture);
            }
        }
        
        public static string Str55 {
            get {
                return ResourceManager.GetString("Str55", resourceCulture);
            }
        }
        
        public static string Str5AM {
            get {
                return ResourceManager.GetString("Str5AM", resourceCulture);
            }
        }
        
        public static string Str5PM {
            get {
                return ResourceManager.GetString("Str5PM", resourceCulture);
            }
        }
        
        public static string Str5To1 {
            get {
                return ResourceManager.GetString("Str5To1", resourceCulture);
            }
        }
        
        public static string Str600 {
            get {
                return ResourceManager.GetString("Str600", resourceCulture);
            }
        }
        
        public static string Str600Pixelsinch {
            get {
                return ResourceManager.GetString("Str600Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str601 {
            get {
                return ResourceManager.GetString("Str601", resourceCulture);
            }
        }
        
        public static string Str602 {
            get {
                return ResourceManager.GetString("Str602", resourceCulture);
            }
        }
        
        public static string Str60Days {
            get {
                return ResourceManager.GetString("Str60Days", resourceCulture);
            }
        }
        
        public static string Str60Fps {
            get {
                return ResourceManager.GetString("Str60Fps", resourceCulture);
            }
        }
        
        public static string Str60PercenGray {
            get {
                return ResourceManager.GetString("Str60PercenGray", resourceCulture);
            }
        }
        
        public static string Str61 {
            get {
                return ResourceManager.GetString("Str61", resourceCulture);
            }
        }
        
        public static string Str610 {
            get {
                return ResourceManager.GetString("Str610", resourceCulture);
            }
        }
        
        public static string Str64 {
            get {
                return ResourceManager.GetString("Str64", resourceCulture);
            }
        }
        
        public static string Str64bit {
            get {
                return ResourceManager.GetString("Str64bit", resourceCulture);
            }
        }
        
        public static string Str66 {
            get {
                return ResourceManager.GetString("Str66", resourceCulture);
            }
        }
        
        public static string Str6AM {
            get {
                return ResourceManager.GetString("Str6AM", resourceCulture);
            }
        }
        
        public static string Str6PM {
            get {
                return ResourceManager.GetString("Str6PM", resourceCulture);
            }
        }
        
        public static string Str6To1 {
            get {
                return ResourceManager.GetString("Str6To1", resourceCulture);
            }
        }
        
        public static string Str70 {
            get {
                return ResourceManager.GetString("Str70", resourceCulture);
            }
        }
        
        public static string Str701 {
            get {
                return ResourceManager.GetString("Str701", resourceCulture);
            }
        }
        
        public static string Str710 {
            get {
                return ResourceManager.GetString("Str710", resourceCulture);
            }
        }
        
        public static string Str72 {
            get {
                return ResourceManager.GetString("Str72", resourceCulture);
            }
        }
        
        public static string Str72Pixelsinch {
            get {
                return ResourceManager.GetString("Str72Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str73 {
            get {
                return ResourceManager.GetString("Str73", resourceCulture);
            }
        }
        
        public static string Str750 {
            get {
                return ResourceManager.GetString("Str750", resourceCulture);
            }
        }
        
        public static string Str78 {
            get {
                return ResourceManager.GetString("Str78", resourceCulture);
            }
        }
        
        public static string Str7AM {
            get {
                return ResourceManager.GetString("Str7AM", resourceCulture);
            }
        }
        
        public static string Str7PM {
            get {
                return ResourceManager.GetString("Str7PM", resourceCulture);
            }
        }
        
        public static string Str80 {
            get {
                return ResourceManager.GetString("Str80", resourceCulture);
            }
        }
        
        public static string Str801 {
            get {
                return ResourceManager.GetString("Str801", resourceCulture);
            }
        }
        
        public static string Str80PercentGray {
            get {
                return ResourceManager.GetString("Str80PercentGray", resourceCulture);
            }
        }
        
        public static string Str81 {
            get {
                return ResourceManager.GetString("Str81", resourceCulture);
            }
        }
        
        public static string Str811 {
            get {
                return ResourceManager.GetString("Str811", resourceCulture);
            }
        }
        
        public static string Str85X11 {
            get {
                return ResourceManager.GetString("Str85X11", resourceCulture);
            }
        }
        
        public static string Str85X11Inches {
            get {
                return ResourceManager.GetString("Str85X11Inches", resourceCulture);
            }
        }
        
        public static string Str8AM {
            get {
                return ResourceManager.GetString("Str8AM", resourceCulture);
            }
        }
        
        public static string Str8bitColor {
            get {
                return ResourceManager.GetString("Str8bitColor", resourceCulture);
            }
        }
        
        public static string Str8PM {
            get {
                return ResourceManager.GetString("Str8PM", resourceCulture);
            }
        }
        
        public static string Str8To1 {
            get {
                return ResourceManager.GetString("Str8To1", resourceCulture);
            }
        }
        
        public static string Str90 {
            get {
                return ResourceManager.GetString("Str90", resourceCulture);
            }
        }
        
        public static string Str901 {
            get {
                return ResourceManager.GetString("Str901", resourceCulture);
            }
        }
        
        public static string Str903 {
            get {
                return ResourceManager.GetString("Str903", resourceCulture);
            }
        }
        
        public static string Str907 {
            get {
                return ResourceManager.GetString("Str907", resourceCulture);
            }
        }
        
        public static string Str90Days {
            get {
                return ResourceManager.GetString("Str90Days", resourceCulture);
            }
        }
        
        public static string Str91 {
            get {
                return ResourceManager.GetString("Str91", resourceCulture);
            }
        }
        
        public static string Str96 {
            get {
                return ResourceManager.GetString("Str96", resourceCulture);
            }
        }
        
        public static string Str96Pixelsinch {
            get {
                return ResourceManager.GetString("Str96Pixelsinch", resourceCulture);
            }
        }
        
        public static string Str99 {
            get {
                return ResourceManager.GetString("Str99", resourceCulture);
            }
        }
        
        public static string Str9AM {
            get {
                return ResourceManager.GetString("Str9AM", resourceCulture);
            }
        }
        
        public static string Str9PM {
            get {
                return ResourceManager.GetString("Str9PM", resourceCulture);
            }
        }
        
        public static string Str9To1 {
            get {
                return ResourceManager.GetString("Str9To1", resourceCulture);
            }
        }
        
        public static string StrA__Reduction {
            get {
                return ResourceManager.GetString("StrA__Reduction", resourceCulture);
            }
        }
        
        public static string StrA3 {
            get {
                return ResourceManager.GetString("StrA3", resourceCulture);
            }
        }
        
        public static string StrA303DETAIL {
            get {
                return ResourceManager.GetString("StrA303DETAIL", resourceCulture);
            }
        }
        
        public static string StrA4 {
            get {
                return ResourceManager.GetString("StrA4", resourceCulture);
            }
        }
        
        public static string StrAbbrev {
            get {
                return ResourceManager.GetString("StrAbbrev", resourceCulture);
            }
        }
        
        public static string StrABCEllipsis {
            get {
                return ResourceManager.GetString("StrABCEllipsis", resourceCulture);
            }
        }
        
        public static string StrABCEllipsis1 {
            get {
                return ResourceManager.GetString("StrABCEllipsis1", resourceCulture);
            }
        }
        
        public static string StrAbort {
            get {
                return ResourceManager.GetString("StrAbort", resourceCulture);
            }
        }
        
        public static string StrAboutAdministrator {
            get {
                return ResourceManager.GetString("StrAboutAdministrator", resourceCulture);
            }
        }
        
        public static string StrAboutAmp {
            get {
                return ResourceManager.GetString("StrAboutAmp", resourceCulture);
            }
        }
        
        public static string StrAboutDradeZaPlugin {
            get {
                return ResourceManager.GetString("StrAboutDradeZaPlugin", resourceCulture);
            }
        }
    }
}
