/*
 * Maps two-letter country codes to translated country names and returns them as sorted lists for
 * display. Each code is a public string constant, and the private loader pairs the constants with
 * matching strings from CoreLoc.Translated in one dictionary. That dictionary is built lazily on
 * first use and held in a static field. The names read at that moment are the ones all later calls
 * see. GetCountriesSortedByCode copies and sorts the keys and wraps each pair in a Country object.
 * GetCodeCountryList formats those objects as strings through Country.ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Extensions;

namespace Mirilix.Core.Utilities.Localized
{
    /// <summary>
    /// A static class with no instances. Its only mutable state is the one Lazy field below, and
    /// nothing shown writes to the dictionary after the loader returns. The constants can be used
    /// alone as code values. The two public methods are the only way the shown code exposes the
    /// names, and each call hands out freshly built lists rather than the cached dictionary. To add
    /// a country, add a constant here, add a matching entry in LoadCountryNames, and make sure the
    /// matching CoreLoc.Translated property exists, or the entry will not compile.
    /// </summary>
    public static class CountryNames
    {
        /// <summary>
        /// These are const fields, so any assembly that references one gets the literal copied in
        /// at its own compile time. If a value here changes, callers built against the old value
        /// keep the old literal until they are rebuilt. The same constants serve as the dictionary
        /// keys below, so the public names and the lookup keys cannot drift apart. Keys are
        /// compared with the default string equality, which is ordinal and case-sensitive: "US"
        /// matches, "us" does not.
        /// </summary>
        public const string COUNTRY_CODE_AD = "AD";
        public  const string COUNTRY_CODE_AE = "AE";
        public const string COUNTRY_CODE_AF = "AF";
        public const string COUNTRY_CODE_AG = "AG";
        public const string COUNTRY_CODE_AI = "AI";
        public const string COUNTRY_CODE_AL = "AL";
        public  const string COUNTRY_CODE_AM = "AM";
        public const string COUNTRY_CODE_AO = "AO";
        public const string COUNTRY_CODE_AQ = "AQ";
        public const string COUNTRY_CODE_AR = "AR";
        public const string COUNTRY_CODE_AS = "AS";
        public const string COUNTRY_CODE_AT = "AT";
        public const string COUNTRY_CODE_AU = "AU";
        public const string COUNTRY_CODE_AW = "AW";
        public const string COUNTRY_CODE_AX = "AX";
        public const string COUNTRY_CODE_AZ = "AZ";
        public const string COUNTRY_CODE_BA = "BA";
        public const string COUNTRY_CODE_BB = "BB";
        public const string COUNTRY_CODE_BD = "BD";
        public const string COUNTRY_CODE_BE = "BE";
        public const string COUNTRY_CODE_BF = "BF";
        public const string COUNTRY_CODE_BG = "BG";
        public const string COUNTRY_CODE_BH = "BH";
        public const string COUNTRY_CODE_BI = "BI";
        public const string COUNTRY_CODE_BJ = "BJ";
        public const string COUNTRY_CODE_BL = "BL";
        public const string COUNTRY_CODE_BM = "BM";
        public const string COUNTRY_CODE_BN = "BN";
        public const string COUNTRY_CODE_BO = "BO";
        public const string COUNTRY_CODE_BQ = "BQ";
        public const string COUNTRY_CODE_BR = "BR";
        public const string COUNTRY_CODE_BS = "BS";
        public const string COUNTRY_CODE_BT = "BT";
        public  const string COUNTRY_CODE_BV = "BV";
        public const string COUNTRY_CODE_BW = "BW";
        public const string COUNTRY_CODE_BY = "BY";
        public const string COUNTRY_CODE_BZ = "BZ";
        public const string COUNTRY_CODE_CA = "CA";
        public const string COUNTRY_CODE_CC = "CC";
        public const string COUNTRY_CODE_CD = "CD";
        public const string COUNTRY_CODE_CF = "CF";
        public const string COUNTRY_CODE_CG = "CG";
        public const string COUNTRY_CODE_CH = "CH";
        public const string COUNTRY_CODE_CI = "CI";
        public const string COUNTRY_CODE_CK = "CK";
        public const string COUNTRY_CODE_CL = "CL";
        public const string COUNTRY_CODE_CM = "CM";
        public const string COUNTRY_CODE_CN = "CN";
        public const string COUNTRY_CODE_CO = "CO";
        public const string COUNTRY_CODE_CR = "CR";
        public const string COUNTRY_CODE_CU = "CU";
        public const string COUNTRY_CODE_CV = "CV";
        public const string COUNTRY_CODE_CW = "CW";
        public const string COUNTRY_CODE_CX = "CX";
        public const string COUNTRY_CODE_CY = "CY";
        public const string COUNTRY_CODE_CZ = "CZ";
        public const string COUNTRY_CODE_DE = "DE";
        public const string COUNTRY_CODE_DJ = "DJ";
        public const string COUNTRY_CODE_DK = "DK";
        public const string COUNTRY_CODE_DM = "DM";
        public const string COUNTRY_CODE_DO = "DO";
        public const string COUNTRY_CODE_DZ = "DZ";
        public const string COUNTRY_CODE_EC = "EC";
        public const string COUNTRY_CODE_EE = "EE";
        public const string COUNTRY_CODE_EG = "EG";
        public const string COUNTRY_CODE_EH = "EH";
        public const string COUNTRY_CODE_ER = "ER";
        public const string COUNTRY_CODE_ES = "ES";
        public const string COUNTRY_CODE_ET = "ET";
        public const string COUNTRY_CODE_FI = "FI";
        public const string COUNTRY_CODE_FJ = "FJ";
        public const string COUNTRY_CODE_FK = "FK";
        public const string COUNTRY_CODE_FM = "FM";
        public const string COUNTRY_CODE_FO = "FO";
        public const string COUNTRY_CODE_FR = "FR";
        public const string COUNTRY_CODE_GA = "GA";
        public const string COUNTRY_CODE_GB = "GB";
        public const string COUNTRY_CODE_GD = "GD";
        public const string COUNTRY_CODE_GE = "GE";
        public const string COUNTRY_CODE_GF = "GF";
        public const string COUNTRY_CODE_GG = "GG";
        public const string COUNTRY_CODE_GH = "GH";
        public const string COUNTRY_CODE_GI = "GI";
        public const string COUNTRY_CODE_GL = "GL";
        public const string COUNTRY_CODE_GM = "GM";
        public const string COUNTRY_CODE_GN = "GN";
        public const string COUNTRY_CODE_GP = "GP";
        public const string COUNTRY_CODE_GQ = "GQ";
        public const string COUNTRY_CODE_GR = "GR";
        public const string COUNTRY_CODE_GS = "GS";
        public const string COUNTRY_CODE_GT = "GT";
        public const string COUNTRY_CODE_GU = "GU";
        public const string COUNTRY_CODE_GW = "GW";
        public const string COUNTRY_CODE_GY = "GY";
        public const string COUNTRY_CODE_HK = "HK";
        public const string COUNTRY_CODE_HM = "HM";
        public const string COUNTRY_CODE_HN = "HN";
        public const string COUNTRY_CODE_HR = "HR";
        public const string COUNTRY_CODE_HT = "HT";
        public const string COUNTRY_CODE_HU = "HU";
        public const string COUNTRY_CODE_ID = "ID";
        public const string COUNTRY_CODE_IE = "IE";
        public const string COUNTRY_CODE_IL = "IL";
        public const string COUNTRY_CODE_IM = "IM";
        public const string COUNTRY_CODE_IN = "IN";
        public const string COUNTRY_CODE_IO = "IO";
        public const string COUNTRY_CODE_IQ = "IQ";
        public const string COUNTRY_CODE_IR = "IR";
        public const string COUNTRY_CODE_IS = "IS";
        public const string COUNTRY_CODE_IT = "IT";
        public const string COUNTRY_CODE_JE = "JE";
        public const string COUNTRY_CODE_JM = "JM";
        public const string COUNTRY_CODE_JO = "JO";
        public const string COUNTRY_CODE_JP = "JP";
        public const string COUNTRY_CODE_KE = "KE";
        public const string COUNTRY_CODE_KG = "KG";
        public const string COUNTRY_CODE_KH = "KH";
        public const string COUNTRY_CODE_KI = "KI";
        public const string COUNTRY_CODE_KM = "KM";
        public const string COUNTRY_CODE_KN = "KN";
        public const string COUNTRY_CODE_KP = "KP";
        public const string COUNTRY_CODE_KR = "KR";
        public const string COUNTRY_CODE_KW = "KW";
        public const string COUNTRY_CODE_KY = "KY";
        public const string COUNTRY_CODE_KZ = "KZ";
        public const string COUNTRY_CODE_LA = "LA";
        public const string COUNTRY_CODE_LB = "LB";
        public const string COUNTRY_CODE_LC = "LC";
        public const string COUNTRY_CODE_LI = "LI";
        public const string COUNTRY_CODE_LK = "LK";
        public const string COUNTRY_CODE_LR = "LR";
        public const string COUNTRY_CODE_LS = "LS";
        public const string COUNTRY_CODE_LT = "LT";
        public const string COUNTRY_CODE_LU = "LU";
        public const string COUNTRY_CODE_LV = "LV";
        public const string COUNTRY_CODE_LY = "LY";
        public const string COUNTRY_CODE_MA = "MA";
        public const string COUNTRY_CODE_MC = "MC";
        public const string COUNTRY_CODE_MD = "MD";
        public const string COUNTRY_CODE_ME = "ME";
        public const string COUNTRY_CODE_MF = "MF";
        public const string COUNTRY_CODE_MG = "MG";
        public const string COUNTRY_CODE_MH = "MH";
        public const string COUNTRY_CODE_MK = "MK";
        public const string COUNTRY_CODE_ML = "ML";
        public const string COUNTRY_CODE_MM = "MM";
        public const string COUNTRY_CODE_MN = "MN";
        public const string COUNTRY_CODE_MO = "MO";
        public const string COUNTRY_CODE_MP = "MP";
        public const string COUNTRY_CODE_MQ = "MQ";
        public const string COUNTRY_CODE_MR = "MR";
        public const string COUNTRY_CODE_MS = "MS";
        public const string COUNTRY_CODE_MT = "MT";
        public const string COUNTRY_CODE_MU = "MU";
        public const string COUNTRY_CODE_MV = "MV";
        public const string COUNTRY_CODE_MW = "MW";
        public const string COUNTRY_CODE_MX = "MX";
        public const string COUNTRY_CODE_MY = "MY";
        public const string COUNTRY_CODE_MZ = "MZ";
        public const string COUNTRY_CODE_NA = "NA";
        public const string COUNTRY_CODE_NC = "NC";
        public const string COUNTRY_CODE_NE = "NE";
        public const string COUNTRY_CODE_NF = "NF";
        public const string COUNTRY_CODE_NG = "NG";
        public const string COUNTRY_CODE_NI = "NI";
        public const string COUNTRY_CODE_NL = "NL";
        public const string COUNTRY_CODE_NO = "NO";
        public const string COUNTRY_CODE_NP = "NP";
        public const string COUNTRY_CODE_NR = "NR";
        public const string COUNTRY_CODE_NU = "NU";
        public const string COUNTRY_CODE_NZ = "NZ";
        public const string COUNTRY_CODE_OM = "OM";
        public const string COUNTRY_CODE_PA = "PA";
        public const string COUNTRY_CODE_PE = "PE";
        public const string COUNTRY_CODE_PF = "PF";
        public const string COUNTRY_CODE_PG = "PG";
        public const string COUNTRY_CODE_PH = "PH";
        public const string COUNTRY_CODE_PK = "PK";
        public const string COUNTRY_CODE_PL = "PL";
        public const string COUNTRY_CODE_PM = "PM";
        public const string COUNTRY_CODE_PN = "PN";
        public const string COUNTRY_CODE_PR = "PR";
        public const string COUNTRY_CODE_PS = "PS";
        public const string COUNTRY_CODE_PT = "PT";
        public const string COUNTRY_CODE_PW = "PW";
        public const string COUNTRY_CODE_PY = "PY";
        public const string COUNTRY_CODE_QA = "QA";
        public const string COUNTRY_CODE_RE = "RE";
        public const string COUNTRY_CODE_RO = "RO";
        public const string COUNTRY_CODE_RS = "RS";
        public const string COUNTRY_CODE_RU = "RU";
        public const string COUNTRY_CODE_RW = "RW";
        public const string COUNTRY_CODE_SA = "SA";
        public const string COUNTRY_CODE_SB = "SB";
        public const string COUNTRY_CODE_SC = "SC";
        public const string COUNTRY_CODE_SD = "SD";
        public const string COUNTRY_CODE_SE = "SE";
        public const string COUNTRY_CODE_SG = "SG";
        public const string COUNTRY_CODE_SH = "SH";
        public const string COUNTRY_CODE_SI = "SI";
        public const string COUNTRY_CODE_SJ = "SJ";
        public const string COUNTRY_CODE_SK = "SK";
        public const string COUNTRY_CODE_SL = "SL";
        public const string COUNTRY_CODE_SM = "SM";
        public const string COUNTRY_CODE_SN = "SN";
        public const string COUNTRY_CODE_SO = "SO";
        public const string COUNTRY_CODE_SR = "SR";
        public const string COUNTRY_CODE_SS = "SS";
        public const string COUNTRY_CODE_ST = "ST";
        public const string COUNTRY_CODE_SV = "SV";
        public const string COUNTRY_CODE_SX = "SX";
        public const string COUNTRY_CODE_SY = "SY";
        public const string COUNTRY_CODE_SZ = "SZ";
        public const string COUNTRY_CODE_TC = "TC";
        public const string COUNTRY_CODE_TD = "TD";
        public const string COUNTRY_CODE_TF = "TF";
        public const string COUNTRY_CODE_TG = "TG";
        public const string COUNTRY_CODE_TH = "TH";
        public const string COUNTRY_CODE_TJ = "TJ";
        public const string COUNTRY_CODE_TK = "TK";
        public const string COUNTRY_CODE_TL = "TL";
        public const string COUNTRY_CODE_TM = "TM";
        public const string COUNTRY_CODE_TN = "TN";
        public const string COUNTRY_CODE_TO = "TO";
        public const string COUNTRY_CODE_TR = "TR";
        public const string COUNTRY_CODE_TT = "TT";
        public const string COUNTRY_CODE_TV = "TV";
        public const string COUNTRY_CODE_TW = "TW";
        public const string COUNTRY_CODE_TZ = "TZ";
        public const string COUNTRY_CODE_UA = "UA";
        public const string COUNTRY_CODE_UG = "UG";
        public const string COUNTRY_CODE_UM = "UM";
        public const string COUNTRY_CODE_US = "US";
        public const string COUNTRY_CODE_UY = "UY";
        public const string COUNTRY_CODE_UZ = "UZ";
        public const string COUNTRY_CODE_VA = "VA";
        public const string COUNTRY_CODE_VC = "VC";
        public const string COUNTRY_CODE_VE = "VE";
        public const string COUNTRY_CODE_VG = "VG";
        public const string COUNTRY_CODE_VI = "VI";
        public const string COUNTRY_CODE_VN = "VN";
        public const string COUNTRY_CODE_VU = "VU";
        public const string COUNTRY_CODE_WF = "WF";
        public const string COUNTRY_CODE_WS = "WS";
        public const string COUNTRY_CODE_YE = "YE";
        public const string COUNTRY_CODE_YT = "YT";
        public const string COUNTRY_CODE_ZA = "ZA";
        public const string COUNTRY_CODE_ZM = "ZM";
        public const string COUNTRY_CODE_ZW = "ZW";

        /// <summary>
        /// Returns a Dictionary of Country Code to Country
        /// </summary>
        private static Dictionary<string, string> LoadCountryNames()
        {
            // The collection initializer calls Add once per pair, in the order written. A repeated
            // key makes Add throw ArgumentException, and since this runs inside the Lazy factory,
            // that exception would surface on the first access to Countries instead of at startup.
            // Each CoreLoc.Translated property is read exactly once, here. The dictionary
            // therefore stores whatever string each property returned at that moment. A later
            // change in what those properties return is not picked up, because the dictionary is
            // never rebuilt. The only reference to this method is the Lazy initializer.
            return new Dictionary<string, string>
            {
                { COUNTRY_CODE_AD, CoreLoc.Translated.StrCountryNameAD },
                { COUNTRY_CODE_AE, CoreLoc.Translated.StrCountryNameAE },
                { COUNTRY_CODE_AF, CoreLoc.Translated.StrCountryNameAF },
                { COUNTRY_CODE_AG, CoreLoc.Translated.StrCountryNameAG },
                { COUNTRY_CODE_AI, CoreLoc.Translated.StrCountryNameAI },
                { COUNTRY_CODE_AL, CoreLoc.Translated.StrCountryNameAL },
                { COUNTRY_CODE_AM, CoreLoc.Translated.StrCountryNameAM },
                { COUNTRY_CODE_AO, CoreLoc.Translated.StrCountryNameAO },
                { COUNTRY_CODE_AQ, CoreLoc.Translated.StrCountryNameAQ },
                { COUNTRY_CODE_AR, CoreLoc.Translated.StrCountryNameAR },
                { COUNTRY_CODE_AS, CoreLoc.Translated.StrCountryNameAS },
                { COUNTRY_CODE_AT, CoreLoc.Translated.StrCountryNameAT },
                { COUNTRY_CODE_AU, CoreLoc.Translated.StrCountryNameAU },
                { COUNTRY_CODE_AW, CoreLoc.Translated.StrCountryNameAW },
                { COUNTRY_CODE_AX, CoreLoc.Translated.StrCountryNameAX },
                { COUNTRY_CODE_AZ, CoreLoc.Translated.StrCountryNameAZ },
                { COUNTRY_CODE_BA, CoreLoc.Translated.StrCountryNameBA },
                { COUNTRY_CODE_BB, CoreLoc.Translated.StrCountryNameBB },
                { COUNTRY_CODE_BD, CoreLoc.Translated.StrCountryNameBD },
                { COUNTRY_CODE_BE, CoreLoc.Translated.StrCountryNameBE },
                { COUNTRY_CODE_BF, CoreLoc.Translated.StrCountryNameBF },
                { COUNTRY_CODE_BG, CoreLoc.Translated.StrCountryNameBG },
                { COUNTRY_CODE_BH, CoreLoc.Translated.StrCountryNameBH },
                { COUNTRY_CODE_BI, CoreLoc.Translated.StrCountryNameBI },
                { COUNTRY_CODE_BJ, CoreLoc.Translated.StrCountryNameBJ },
                { COUNTRY_CODE_BL, CoreLoc.Translated.StrCountryNameBL },
                { COUNTRY_CODE_BM, CoreLoc.Translated.StrCountryNameBM },
                { COUNTRY_CODE_BN, CoreLoc.Translated.StrCountryNameBN },
                { COUNTRY_CODE_BO, CoreLoc.Translated.StrCountryNameBO },
                { COUNTRY_CODE_BQ, CoreLoc.Translated.StrCountryNameBQ },
                { COUNTRY_CODE_BR, CoreLoc.Translated.StrCountryNameBR },
                { COUNTRY_CODE_BS, CoreLoc.Translated.StrCountryNameBS },
                { COUNTRY_CODE_BT, CoreLoc.Translated.StrCountryNameBT },
                { COUNTRY_CODE_BV, CoreLoc.Translated.StrCountryNameBV },
                { COUNTRY_CODE_BW, CoreLoc.Translated.StrCountryNameBW },
                { COUNTRY_CODE_BY, CoreLoc.Translated.StrCountryNameBY },
                { COUNTRY_CODE_BZ, CoreLoc.Translated.StrCountryNameBZ },
                { COUNTRY_CODE_CA, CoreLoc.Translated.StrCountryNameCA },
                { COUNTRY_CODE_CC, CoreLoc.Translated.StrCountryNameCC },
                { COUNTRY_CODE_CD, CoreLoc.Translated.StrCountryNameCD },
                { COUNTRY_CODE_CF, CoreLoc.Translated.StrCountryNameCF },
                { COUNTRY_CODE_CG, CoreLoc.Translated.StrCountryNameCG },
                { COUNTRY_CODE_CH, CoreLoc.Translated.StrCountryNameCH },
                { COUNTRY_CODE_CI, CoreLoc.Translated.StrCountryNameCI },
                { COUNTRY_CODE_CK, CoreLoc.Translated.StrCountryNameCK },
                { COUNTRY_CODE_CL, CoreLoc.Translated.StrCountryNameCL },
                { COUNTRY_CODE_CM, CoreLoc.Translated.StrCountryNameCM },
                { COUNTRY_CODE_CN, CoreLoc.Translated.StrCountryNameCN },
                { COUNTRY_CODE_CO, CoreLoc.Translated.StrCountryNameCO },
                { COUNTRY_CODE_CR, CoreLoc.Translated.StrCountryNameCR },
                { COUNTRY_CODE_CU, CoreLoc.Translated.StrCountryNameCU },
                { COUNTRY_CODE_CV, CoreLoc.Translated.StrCountryNameCV },
                { COUNTRY_CODE_CW, CoreLoc.Translated.StrCountryNameCW },
                { COUNTRY_CODE_CX, CoreLoc.Translated.StrCountryNameCX },
                { COUNTRY_CODE_CY, CoreLoc.Translated.StrCountryNameCY },
                { COUNTRY_CODE_CZ, CoreLoc.Translated.StrCountryNameCZ },
                { COUNTRY_CODE_DE, CoreLoc.Translated.StrCountryNameDE },
                { COUNTRY_CODE_DJ, CoreLoc.Translated.StrCountryNameDJ },
                { COUNTRY_CODE_DK, CoreLoc.Translated.StrCountryNameDK },
                { COUNTRY_CODE_DM, CoreLoc.Translated.StrCountryNameDM },
                { COUNTRY_CODE_DO, CoreLoc.Translated.StrCountryNameDO },
                { COUNTRY_CODE_DZ, CoreLoc.Translated.StrCountryNameDZ },
                { COUNTRY_CODE_EC, CoreLoc.Translated.StrCountryNameEC },
                { COUNTRY_CODE_EE, CoreLoc.Translated.StrCountryNameEE },
                { COUNTRY_CODE_EG, CoreLoc.Translated.StrCountryNameEG },
                { COUNTRY_CODE_EH, CoreLoc.Translated.StrCountryNameEH },
                { COUNTRY_CODE_ER, CoreLoc.Translated.StrCountryNameER },
                { COUNTRY_CODE_ES, CoreLoc.Translated.StrCountryNameES },
                { COUNTRY_CODE_ET, CoreLoc.Translated.StrCountryNameET },
                { COUNTRY_CODE_FI, CoreLoc.Translated.StrCountryNameFI },
                { COUNTRY_CODE_FJ, CoreLoc.Translated.StrCountryNameFJ },
                { COUNTRY_CODE_FK, CoreLoc.Translated.StrCountryNameFK },
                { COUNTRY_CODE_FM, CoreLoc.Translated.StrCountryNameFM },
                { COUNTRY_CODE_FO, CoreLoc.Translated.StrCountryNameFO },
                { COUNTRY_CODE_FR, CoreLoc.Translated.StrCountryNameFR },
                { COUNTRY_CODE_GA, CoreLoc.Translated.StrCountryNameGA },
                { COUNTRY_CODE_GB, CoreLoc.Translated.StrCountryNameGB },
                { COUNTRY_CODE_GD, CoreLoc.Translated.StrCountryNameGD },
                { COUNTRY_CODE_GE, CoreLoc.Translated.StrCountryNameGE },
                { COUNTRY_CODE_GF, CoreLoc.Translated.StrCountryNameGF },
                { COUNTRY_CODE_GG, CoreLoc.Translated.StrCountryNameGG },
                { COUNTRY_CODE_GH, CoreLoc.Translated.StrCountryNameGH },
                { COUNTRY_CODE_GI, CoreLoc.Translated.StrCountryNameGI },
                { COUNTRY_CODE_GL, CoreLoc.Translated.StrCountryNameGL },
                { COUNTRY_CODE_GM, CoreLoc.Translated.StrCountryNameGM },
                { COUNTRY_CODE_GN, CoreLoc.Translated.StrCountryNameGN },
                { COUNTRY_CODE_GP, CoreLoc.Translated.StrCountryNameGP },
                { COUNTRY_CODE_GQ, CoreLoc.Translated.StrCountryNameGQ },
                { COUNTRY_CODE_GR, CoreLoc.Translated.StrCountryNameGR },
                { COUNTRY_CODE_GS, CoreLoc.Translated.StrCountryNameGS },
                { COUNTRY_CODE_GT, CoreLoc.Translated.StrCountryNameGT },
                { COUNTRY_CODE_GU, CoreLoc.Translated.StrCountryNameGU },
                { COUNTRY_CODE_GW, CoreLoc.Translated.StrCountryNameGW },
                { COUNTRY_CODE_GY, CoreLoc.Translated.StrCountryNameGY },
                { COUNTRY_CODE_HK, CoreLoc.Translated.StrCountryNameHK },
                { COUNTRY_CODE_HM, CoreLoc.Translated.StrCountryNameHM },
                { COUNTRY_CODE_HN, CoreLoc.Translated.StrCountryNameHN },
                { COUNTRY_CODE_HR, CoreLoc.Translated.StrCountryNameHR },
                { COUNTRY_CODE_HT, CoreLoc.Translated.StrCountryNameHT },
                { COUNTRY_CODE_HU, CoreLoc.Translated.StrCountryNameHU },
                { COUNTRY_CODE_ID, CoreLoc.Translated.StrCountryNameID },
                { COUNTRY_CODE_IE, CoreLoc.Translated.StrCountryNameIE },
                { COUNTRY_CODE_IL, CoreLoc.Translated.StrCountryNameIL },
                { COUNTRY_CODE_IM, CoreLoc.Translated.StrCountryNameIM },
                { COUNTRY_CODE_IN, CoreLoc.Translated.StrCountryNameIN },
                { COUNTRY_CODE_IO, CoreLoc.Translated.StrCountryNameIO },
                { COUNTRY_CODE_IQ, CoreLoc.Translated.StrCountryNameIQ },
                { COUNTRY_CODE_IR, CoreLoc.Translated.StrCountryNameIR },
                { COUNTRY_CODE_IS, CoreLoc.Translated.StrCountryNameIS },
                { COUNTRY_CODE_IT, CoreLoc.Translated.StrCountryNameIT },
                { COUNTRY_CODE_JE, CoreLoc.Translated.StrCountryNameJE },
                { COUNTRY_CODE_JM, CoreLoc.Translated.StrCountryNameJM },
                { COUNTRY_CODE_JO, CoreLoc.Translated.StrCountryNameJO },
                { COUNTRY_CODE_JP, CoreLoc.Translated.StrCountryNameJP },
                { COUNTRY_CODE_KE, CoreLoc.Translated.StrCountryNameKE },
                { COUNTRY_CODE_KG, CoreLoc.Translated.StrCountryNameKG },
                { COUNTRY_CODE_KH, CoreLoc.Translated.StrCountryNameKH },
                { COUNTRY_CODE_KI, CoreLoc.Translated.StrCountryNameKI },
                { COUNTRY_CODE_KM, CoreLoc.Translated.StrCountryNameKM },
                { COUNTRY_CODE_KN, CoreLoc.Translated.StrCountryNameKN },
                { COUNTRY_CODE_KP, CoreLoc.Translated.StrCountryNameKP },
                { COUNTRY_CODE_KR, CoreLoc.Translated.StrCountryNameKR },
                { COUNTRY_CODE_KW, CoreLoc.Translated.StrCountryNameKW },
                { COUNTRY_CODE_KY, CoreLoc.Translated.StrCountryNameKY },
                { COUNTRY_CODE_KZ, CoreLoc.Translated.StrCountryNameKZ },
                { COUNTRY_CODE_LA, CoreLoc.Translated.StrCountryNameLA },
                { COUNTRY_CODE_LB, CoreLoc.Translated.StrCountryNameLB },
                { COUNTRY_CODE_LC, CoreLoc.Translated.StrCountryNameLC },
                { COUNTRY_CODE_LI, CoreLoc.Translated.StrCountryNameLI },
                { COUNTRY_CODE_LK, CoreLoc.Translated.StrCountryNameLK },
                { COUNTRY_CODE_LR, CoreLoc.Translated.StrCountryNameLR },
                { COUNTRY_CODE_LS, CoreLoc.Translated.StrCountryNameLS },
                { COUNTRY_CODE_LT, CoreLoc.Translated.StrCountryNameLT },
                { COUNTRY_CODE_LU, CoreLoc.Translated.StrCountryNameLU },
                { COUNTRY_CODE_LV, CoreLoc.Translated.StrCountryNameLV },
                { COUNTRY_CODE_LY, CoreLoc.Translated.StrCountryNameLY },
                { COUNTRY_CODE_MA, CoreLoc.Translated.StrCountryNameMA },
                { COUNTRY_CODE_MC, CoreLoc.Translated.StrCountryNameMC },
                { COUNTRY_CODE_MD, CoreLoc.Translated.StrCountryNameMD },
                { COUNTRY_CODE_ME, CoreLoc.Translated.StrCountryNameME },
                { COUNTRY_CODE_MF, CoreLoc.Translated.StrCountryNameMF },
                { COUNTRY_CODE_MG, CoreLoc.Translated.StrCountryNameMG },
                { COUNTRY_CODE_MH, CoreLoc.Translated.StrCountryNameMH },
                { COUNTRY_CODE_MK, CoreLoc.Translated.StrCountryNameMK },
                { COUNTRY_CODE_ML, CoreLoc.Translated.StrCountryNameML },
                { COUNTRY_CODE_MM, CoreLoc.Translated.StrCountryNameMM },
                { COUNTRY_CODE_MN, CoreLoc.Translated.StrCountryNameMN },
                { COUNTRY_CODE_MO, CoreLoc.Translated.StrCountryNameMO },
                { COUNTRY_CODE_MP, CoreLoc.Translated.StrCountryNameMP },
                { COUNTRY_CODE_MQ, CoreLoc.Translated.StrCountryNameMQ },
                { COUNTRY_CODE_MR, CoreLoc.Translated.StrCountryNameMR },
                { COUNTRY_CODE_MS, CoreLoc.Translated.StrCountryNameMS },
                { COUNTRY_CODE_MT, CoreLoc.Translated.StrCountryNameMT },
                { COUNTRY_CODE_MU, CoreLoc.Translated.StrCountryNameMU },
                { COUNTRY_CODE_MV, CoreLoc.Translated.StrCountryNameMV },
                { COUNTRY_CODE_MW, CoreLoc.Translated.StrCountryNameMW },
                { COUNTRY_CODE_MX, CoreLoc.Translated.StrCountryNameMX },
                { COUNTRY_CODE_MY, CoreLoc.Translated.StrCountryNameMY },
                { COUNTRY_CODE_MZ, CoreLoc.Translated.StrCountryNameMZ },
                { COUNTRY_CODE_NA, CoreLoc.Translated.StrCountryNameNA },
                { COUNTRY_CODE_NC, CoreLoc.Translated.StrCountryNameNC },
                { COUNTRY_CODE_NE, CoreLoc.Translated.StrCountryNameNE },
                { COUNTRY_CODE_NF, CoreLoc.Translated.StrCountryNameNF },
                { COUNTRY_CODE_NG, CoreLoc.Translated.StrCountryNameNG },
                { COUNTRY_CODE_NI, CoreLoc.Translated.StrCountryNameNI },
                { COUNTRY_CODE_NL, CoreLoc.Translated.StrCountryNameNL },
                { COUNTRY_CODE_NO, CoreLoc.Translated.StrCountryNameNO },
                { COUNTRY_CODE_NP, CoreLoc.Translated.StrCountryNameNP },
                { COUNTRY_CODE_NR, CoreLoc.Translated.StrCountryNameNR },
                { COUNTRY_CODE_NU, CoreLoc.Translated.StrCountryNameNU },
                { COUNTRY_CODE_NZ, CoreLoc.Translated.StrCountryNameNZ },
                { COUNTRY_CODE_OM, CoreLoc.Translated.StrCountryNameOM },
                { COUNTRY_CODE_PA, CoreLoc.Translated.StrCountryNamePA },
                { COUNTRY_CODE_PE, CoreLoc.Translated.StrCountryNamePE },
                { COUNTRY_CODE_PF, CoreLoc.Translated.StrCountryNamePF },
                { COUNTRY_CODE_PG, CoreLoc.Translated.StrCountryNamePG },
                { COUNTRY_CODE_PH, CoreLoc.Translated.StrCountryNamePH },
                { COUNTRY_CODE_PK, CoreLoc.Translated.StrCountryNamePK },
                { COUNTRY_CODE_PL, CoreLoc.Translated.StrCountryNamePL },
                { COUNTRY_CODE_PM, CoreLoc.Translated.StrCountryNamePM },
                { COUNTRY_CODE_PN, CoreLoc.Translated.StrCountryNamePN },
                { COUNTRY_CODE_PR, CoreLoc.Translated.StrCountryNamePR },
                { COUNTRY_CODE_PS, CoreLoc.Translated.StrCountryNamePS },
                { COUNTRY_CODE_PT, CoreLoc.Translated.StrCountryNamePT },
                { COUNTRY_CODE_PW, CoreLoc.Translated.StrCountryNamePW },
                { COUNTRY_CODE_PY, CoreLoc.Translated.StrCountryNamePY },
                { COUNTRY_CODE_QA, CoreLoc.Translated.StrCountryNameQA },
                { COUNTRY_CODE_RE, CoreLoc.Translated.StrCountryNameRE },
                { COUNTRY_CODE_RO, CoreLoc.Translated.StrCountryNameRO },
                { COUNTRY_CODE_RS, CoreLoc.Translated.StrCountryNameRS },
                { COUNTRY_CODE_RU, CoreLoc.Translated.StrCountryNameRU },
                { COUNTRY_CODE_RW, CoreLoc.Translated.StrCountryNameRW },
                { COUNTRY_CODE_SA, CoreLoc.Translated.StrCountryNameSA },
                { COUNTRY_CODE_SB, CoreLoc.Translated.StrCountryNameSB },
                { COUNTRY_CODE_SC, CoreLoc.Translated.StrCountryNameSC },
                { COUNTRY_CODE_SD, CoreLoc.Translated.StrCountryNameSD },
                { COUNTRY_CODE_SE, CoreLoc.Translated.StrCountryNameSE },
                { COUNTRY_CODE_SG, CoreLoc.Translated.StrCountryNameSG },
                { COUNTRY_CODE_SH, CoreLoc.Translated.StrCountryNameSH },
                { COUNTRY_CODE_SI, CoreLoc.Translated.StrCountryNameSI },
                { COUNTRY_CODE_SJ, CoreLoc.Translated.StrCountryNameSJ },
                { COUNTRY_CODE_SK, CoreLoc.Translated.StrCountryNameSK },
                { COUNTRY_CODE_SL, CoreLoc.Translated.StrCountryNameSL },
                { COUNTRY_CODE_SM, CoreLoc.Translated.StrCountryNameSM },
                { COUNTRY_CODE_SN, CoreLoc.Translated.StrCountryNameSN },
                { COUNTRY_CODE_SO, CoreLoc.Translated.StrCountryNameSO },
                { COUNTRY_CODE_SR, CoreLoc.Translated.StrCountryNameSR },
                { COUNTRY_CODE_SS, CoreLoc.Translated.StrCountryNameSS },
                { COUNTRY_CODE_ST, CoreLoc.Translated.StrCountryNameST },
                { COUNTRY_CODE_SV, CoreLoc.Translated.StrCountryNameSV },
                { COUNTRY_CODE_SX, CoreLoc.Translated.StrCountryNameSX },
                { COUNTRY_CODE_SY, CoreLoc.Translated.StrCountryNameSY },
                { COUNTRY_CODE_SZ, CoreLoc.Translated.StrCountryNameSZ },
                { COUNTRY_CODE_TC, CoreLoc.Translated.StrCountryNameTC },
                { COUNTRY_CODE_TD, CoreLoc.Translated.StrCountryNameTD },
                { COUNTRY_CODE_TF, CoreLoc.Translated.StrCountryNameTF },
                { COUNTRY_CODE_TG, CoreLoc.Translated.StrCountryNameTG },
                { COUNTRY_CODE_TH, CoreLoc.Translated.StrCountryNameTH },
                { COUNTRY_CODE_TJ, CoreLoc.Translated.StrCountryNameTJ },
                { COUNTRY_CODE_TK, CoreLoc.Translated.StrCountryNameTK },
                { COUNTRY_CODE_TL, CoreLoc.Translated.StrCountryNameTL },
                { COUNTRY_CODE_TM, CoreLoc.Translated.StrCountryNameTM },
                { COUNTRY_CODE_TN, CoreLoc.Translated.StrCountryNameTN },
                { COUNTRY_CODE_TO, CoreLoc.Translated.StrCountryNameTO },
                { COUNTRY_CODE_TR, CoreLoc.Translated.StrCountryNameTR },
                { COUNTRY_CODE_TT, CoreLoc.Translated.StrCountryNameTT },
                { COUNTRY_CODE_TV, CoreLoc.Translated.StrCountryNameTV },
                { COUNTRY_CODE_TW, CoreLoc.Translated.StrCountryNameTW },
                { COUNTRY_CODE_TZ, CoreLoc.Translated.StrCountryNameTZ },
                { COUNTRY_CODE_UA, CoreLoc.Translated.StrCountryNameUA },
                { COUNTRY_CODE_UG, CoreLoc.Translated.StrCountryNameUG },
                { COUNTRY_CODE_UM, CoreLoc.Translated.StrCountryNameUM },
                { COUNTRY_CODE_US, CoreLoc.Translated.StrCountryNameUS },
                { COUNTRY_CODE_UY, CoreLoc.Translated.StrCountryNameUY },
                { COUNTRY_CODE_UZ, CoreLoc.Translated.StrCountryNameUZ },
                { COUNTRY_CODE_VA, CoreLoc.Translated.StrCountryNameVA },
                { COUNTRY_CODE_VC, CoreLoc.Translated.StrCountryNameVC },
                { COUNTRY_CODE_VE, CoreLoc.Translated.StrCountryNameVE },
                { COUNTRY_CODE_VG, CoreLoc.Translated.StrCountryNameVG },
                { COUNTRY_CODE_VI, CoreLoc.Translated.StrCountryNameVI },
                { COUNTRY_CODE_VN, CoreLoc.Translated.StrCountryNameVN },
                { COUNTRY_CODE_VU, CoreLoc.Translated.StrCountryNameVU },
                { COUNTRY_CODE_WF, CoreLoc.Translated.StrCountryNameWF },
                { COUNTRY_CODE_WS, CoreLoc.Translated.StrCountryNameWS },
                { COUNTRY_CODE_YE, CoreLoc.Translated.StrCountryNameYE },
                { COUNTRY_CODE_YT, CoreLoc.Translated.StrCountryNameYT },
                { COUNTRY_CODE_ZA, CoreLoc.Translated.StrCountryNameZA },
                { COUNTRY_CODE_ZM, CoreLoc.Translated.StrCountryNameZM },
                { COUNTRY_CODE_ZW, CoreLoc.Translated.StrCountryNameZW }
            };
        }

        /// <summary>
        /// A country code paired with its localized name.
        /// </summary>
        public class Country
        {
            /// <summary>
            /// Stores both arguments exactly as given, with no checks. A null or empty code or name
            /// is accepted and only matters later, in ToString. Within the shown code, instances
            /// are created only by GetCountriesSortedByCode, which passes a dictionary key and its
            /// cached translated value. Both properties are get-only auto-properties assigned here,
            /// so a Country cannot be changed after construction. Two instances with the same code
            /// and name are still distinct objects, because equality is not overridden.
            /// </summary>
            public Country(string pCode, string pName)
            {
                Code = pCode;
                Name = pName;
            }
            /// <summary>
            /// The translated name as it stood when the shared dictionary was first loaded, not
            /// when this object was created. Creating a Country later does not re-read the
            /// localization source.
            /// </summary>
            public string Name { get; }
            /// <summary>
            /// The two-letter key this name was stored under. When the object comes from
            /// GetCountriesSortedByCode, it equals one of the COUNTRY_CODE constants.
            /// </summary>
            public string Code { get; }

            /// <summary>
            /// Produces the display text that GetCodeCountryList places in its list, so changing
            /// this format changes every string that method returns.
            /// </summary>
            public override string ToString()
            {
                // IsNullOrEmpty is called as an extension method, so a null Code reaches that
                // method instead of failing at the call site. When it returns true, the result is
                // Name, or "" if Name is null, so the text never starts with a dangling separator.
                // Otherwise the interpolation gives the code, a spaced hyphen and the name. For
                // code "FR" and name n, the result is "FR - n". A null Name interpolates as empty,
                // giving "FR - ".
                return Code.IsNullOrEmpty() ? Name ?? "" : $"{Code} - {Name}";
            }
        }

        /// <summary>
        /// Every read goes through Lazy.Value. The first read runs LoadCountryNames. Every later
        /// read returns that same dictionary instance, because the field is readonly and the Lazy
        /// is never replaced. Callers inside this class can therefore read Countries repeatedly, as
        /// the lambda below does once per code, without rebuilding anything.
        /// </summary>
        private static Dictionary<string, string> Countries => _countries.Value;
        /// <summary>
        /// The Lazy constructor that takes only a factory uses ExecutionAndPublication mode. If
        /// several threads read Value at once, LoadCountryNames runs on one thread while the others
        /// wait, and all of them receive the same instance. In this mode, an exception thrown by
        /// the factory is cached, and every later read of Value rethrows it. A failing localization
        /// lookup or a duplicate key would therefore break every later call, not just the first.
        /// </summary>
        private static readonly Lazy<Dictionary<string, string>> _countries
            = new Lazy<Dictionary<string, string>>(LoadCountryNames);

        /// <summary>
        /// Returns the Country name and code in a comboBox ready format
        /// so the items can be alphabetically sorted according to code
        /// </summary>
        public static List<Country> GetCountriesSortedByCode()
        {
            // The keys are copied into a new list for two reasons. Dictionary does not promise any
            // enumeration order. Sorting in place must not touch the cached dictionary that other
            // calls share. Because List has its own storage, the sort below changes only this
            // call's copy.
            var codes = new List<string>(Countries.Keys);
            // Sort with no argument uses the default string comparer, which follows the current
            // culture's collation rules rather than raw character codes. For the usual case it
            // puts "AD" before "AE" before "BA". Since the rules come from the culture of the
            // calling thread, two threads with different cultures could see different orders.
            // Passing StringComparer.Ordinal would make the order independent of culture.
            codes.Sort();

            // The indexer cannot throw KeyNotFoundException here, because every code in the list
            // came from the same dictionary's Keys and that dictionary is never modified. ToList
            // runs the projection right away. Each call therefore returns a new list of new
            // Country objects, and a caller that adds, removes or reorders items does not affect
            // the cache or any other caller's list.
            return codes.Select(code => new Country(code, Countries[code])).ToList();
        }

        /// <summary>
        /// Returns the Country code and name as a comboBox ready item list
        /// so the items can be displayed as code followed by name and sorted correctly.
        /// </summary>
        public static List<string> GetCodeCountryList()
        {
            // Reuses the sorted Country list, so the string order matches GetCountriesSortedByCode
            // exactly, including its culture-dependent sort. Each entry is the text from
            // Country.ToString. For a code "DE" with name n, the list holds "DE - n", and the name
            // alone appears only when the code check in ToString returns true. The returned list
            // is independent of the cache.
            return GetCountriesSortedByCode().Select(c => c.ToString()).ToList();
        }
    }
}
