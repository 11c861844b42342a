namespace Mirilix.Core.Localization
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public sealed partial class Translated {
        
        public string StrCountryNameBD {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBD;
            }
        }
        
        public string StrCountryNameBE {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBE;
            }
        }
        
        public string StrCountryNameBF {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBF;
            }
        }
        
        public string StrCountryNameBG {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBG;
            }
        }
        
        public string StrCountryNameBH {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBH;
            }
        }
        
        public string StrCountryNameBI {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBI;
            }
        }
        
        public string StrCountryNameBJ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBJ;
            }
        }
        
        public string StrCountryNameBL {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBL;
            }
        }
        
        public string StrCountryNameBM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBM;
            }
        }
        
        public string StrCountryNameBN {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBN;
            }
        }
        
        public string StrCountryNameBO {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBO;
            }
        }
        
        public string StrCountryNameBQ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBQ;
            }
        }
        
        public string StrCountryNameBR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBR;
            }
        }
        
        public string StrCountryNameBS {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBS;
            }
        }
        
        public string StrCountryNameBT {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBT;
            }
        }
        
        public string StrCountryNameBV {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBV;
            }
        }
        
        public string StrCountryNameBW {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBW;
            }
        }
        
        public string StrCountryNameBY {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBY;
            }
        }
        
        public string StrCountryNameBZ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameBZ;
            }
        }
        
        public string StrCountryNameCA {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCA;
            }
        }
        
        public string StrCountryNameCC {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCC;
            }
        }
        
        public string StrCountryNameCD {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCD;
            }
        }
        
        public string StrCountryNameCF {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCF;
            }
        }
        
        public string StrCountryNameCG {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCG;
            }
        }
        
        public string StrCountryNameCH {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCH;
            }
        }
        
        public string StrCountryNameCI {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCI;
            }
        }
        
        public string StrCountryNameCK {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCK;
            }
        }
        
        public string StrCountryNameCL {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCL;
            }
        }
        
        public string StrCountryNameCM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCM;
            }
        }
        
        public string StrCountryNameCN {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCN;
            }
        }
        
        public string StrCountryNameCO {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCO;
            }
        }
        
        public string StrCountryNameCR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCR;
            }
        }
        
        public string StrCountryNameCU {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCU;
            }
        }
        
        public string StrCountryNameCV {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCV;
            }
        }
        
        public string StrCountryNameCW {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCW;
            }
        }
        
        public string StrCountryNameCX {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCX;
            }
        }
        
        public string StrCountryNameCY {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCY;
            }
        }
        
        public string StrCountryNameCZ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameCZ;
            }
        }
        
        public string StrCountryNameDE {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameDE;
            }
        }
        
        public string StrCountryNameDJ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameDJ;
            }
        }
        
        public string StrCountryNameDK {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameDK;
            }
        }
        
        public string StrCountryNameDM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameDM;
            }
        }
        
        public string StrCountryNameDO {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameDO;
            }
        }
        
        public string StrCountryNameDZ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameDZ;
            }
        }
        
        public string StrCountryNameEC {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameEC;
            }
        }
        
        public string StrCountryNameEE {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameEE;
            }
        }
        
        public string StrCountryNameEG {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameEG;
            }
        }
        
        public string StrCountryNameEH {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameEH;
            }
        }
        
        public string StrCountryNameER {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameER;
            }
        }
        
        public string StrCountryNameES {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameES;
            }
        }
        
        public string StrCountryNameET {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameET;
            }
        }
        
        public string StrCountryNameFI {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameFI;
            }
        }
        
        public string StrCountryNameFJ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameFJ;
            }
        }
        
        public string StrCountryNameFK {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameFK;
            }
        }
        
        public string StrCountryNameFM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameFM;
            }
        }
        
        public string StrCountryNameFO {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameFO;
            }
        }
        
        public string StrCountryNameFR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameFR;
            }
        }
        
        public string StrCountryNameGA {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGA;
            }
        }
        
        public string StrCountryNameGB {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGB;
            }
        }
        
        public string StrCountryNameGD {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGD;
            }
        }
        
        public string StrCountryNameGE {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGE;
            }
        }
        
        public string StrCountryNameGF {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGF;
            }
        }
        
        public string StrCountryNameGG {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGG;
            }
        }
        
        public string StrCountryNameGH {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGH;
            }
        }
        
        public string StrCountryNameGI {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGI;
            }
        }
        
        public string StrCountryNameGL {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGL;
            }
        }
        
        public string StrCountryNameGM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGM;
            }
        }
        
        public string StrCountryNameGN {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGN;
            }
        }
        
        public string StrCountryNameGP {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGP;
            }
        }
        
        public string StrCountryNameGQ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGQ;
            }
        }
        
        public string StrCountryNameGR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGR;
            }
        }
        
        public string StrCountryNameGS {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGS;
            }
        }
        
        public string StrCountryNameGT {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGT;
            }
        }
        
        public string StrCountryNameGU {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGU;
            }
        }
        
        public string StrCountryNameGW {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGW;
            }
        }
        
        public string StrCountryNameGY {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameGY;
            }
        }
        
        public string StrCountryNameHK {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameHK;
            }
        }
        
        public string StrCountryNameHM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameHM;
            }
        }
        
        public string StrCountryNameHN {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameHN;
            }
        }
        
        public string StrCountryNameHR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameHR;
            }
        }
        
        public string StrCountryNameHT {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameHT;
            }
        }
        
        public string StrCountryNameHU {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameHU;
            }
        }
        
        public string StrCountryNameID {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameID;
            }
        }
        
        public string StrCountryNameIE {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameIE;
            }
        }
        
        public string StrCountryNameIL {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameIL;
            }
        }
        
        public string StrCountryNameIM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameIM;
            }
        }
        
        public string StrCountryNameIN {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameIN;
            }
        }
        
        public string StrCountryNameIO {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameIO;
            }
        }
        
        public string StrCountryNameIQ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameIQ;
            }
        }
        
        public string StrCountryNameIR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameIR;
            }
        }
        
        public string StrCountryNameIS {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameIS;
            }
        }
        
        public string StrCountryNameIT {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameIT;
            }
        }
        
        public string StrCountryNameJE {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameJE;
            }
        }
        
        public string StrCountryNameJM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameJM;
            }
        }
        
        public string StrCountryNameJO {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameJO;
            }
        }
        
        public string StrCountryNameJP {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameJP;
            }
        }
        
        public string StrCountryNameKE {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameKE;
            }
        }
        
        public string StrCountryNameKG {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameKG;
            }
        }
        
        public string StrCountryNameKH {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameKH;
            }
        }
        
        public string StrCountryNameKI {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameKI;
            }
        }
        
        public string StrCountryNameKM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameKM;
            }
        }
        
        public string StrCountryNameKN {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameKN;
            }
        }
        
        public string StrCountryNameKP {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameKP;
            }
        }
        
        public string StrCountryNameKR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameKR;
            }
        }
        
        public string StrCountryNameKW {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameKW;
            }
        }
        
        public string StrCountryNameKY {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameKY;
            }
        }
        
        public string StrCountryNameKZ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameKZ;
            }
        }
        
        public string StrCountryNameLA {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameLA;
            }
        }
        
        public string StrCountryNameLB {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameLB;
            }
        }
        
        public string StrCountryNameLC {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameLC;
            }
        }
        
        public string StrCountryNameLI {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameLI;
            }
        }
        
        public string StrCountryNameLK {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameLK;
            }
        }
        
        public string StrCountryNameLR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameLR;
            }
        }
        
        public string StrCountryNameLS {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameLS;
            }
        }
        
        public string StrCountryNameLT {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameLT;
            }
        }
        
        public string StrCountryNameLU {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameLU;
            }
        }
        
        public string StrCountryNameLV {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameLV;
            }
        }
        
        public string StrCountryNameLY {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameLY;
            }
        }
        
        public string StrCountryNameMA {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMA;
            }
        }
        
        public string StrCountryNameMC {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMC;
            }
        }
        
        public string StrCountryNameMD {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMD;
            }
        }
        
        public string StrCountryNameME {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameME;
            }
        }
        
        public string StrCountryNameMF {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMF;
            }
        }
        
        public string StrCountryNameMG {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMG;
            }
        }
        
        public string StrCountryNameMH {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMH;
            }
        }
        
        public string StrCountryNameMK {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMK;
            }
        }
        
        public string StrCountryNameML {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameML;
            }
        }
        
        public string StrCountryNameMM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMM;
            }
        }
        
        public string StrCountryNameMN {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMN;
            }
        }
        
        public string StrCountryNameMO {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMO;
            }
        }
        
        public string StrCountryNameMP {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMP;
            }
        }
        
        public string StrCountryNameMQ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMQ;
            }
        }
        
        public string StrCountryNameMR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMR;
            }
        }
        
        public string StrCountryNameMS {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMS;
            }
        }
        
        public string StrCountryNameMT {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMT;
            }
        }
        
        public string StrCountryNameMU {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMU;
            }
        }
        
        public string StrCountryNameMV {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMV;
            }
        }
        
        public string StrCountryNameMW {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMW;
            }
        }
        
        public string StrCountryNameMX {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMX;
            }
        }
        
        public string StrCountryNameMY {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMY;
            }
        }
        
        public string StrCountryNameMZ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameMZ;
            }
        }
        
        public string StrCountryNameNA {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNA;
            }
        }
        
        public string StrCountryNameNC {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNC;
            }
        }
        
        public string StrCountryNameNE {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNE;
            }
        }
        
        public string StrCountryNameNF {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNF;
            }
        }
        
        public string StrCountryNameNG {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNG;
            }
        }
        
        public string StrCountryNameNI {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNI;
            }
        }
        
        public string StrCountryNameNL {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNL;
            }
        }
        
        public string StrCountryNameNO {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNO;
            }
        }
        
        public string StrCountryNameNP {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNP;
            }
        }
        
        public string StrCountryNameNR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNR;
            }
        }
        
        public string StrCountryNameNU {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNU;
            }
        }
        
        public string StrCountryNameNZ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameNZ;
            }
        }
        
        public string StrCountryNameOM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameOM;
            }
        }
        
        public string StrCountryNamePA {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePA;
            }
        }
        
        public string StrCountryNamePE {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePE;
            }
        }
        
        public string StrCountryNamePF {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePF;
            }
        }
        
        public string StrCountryNamePG {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePG;
            }
        }
        
        public string StrCountryNamePH {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePH;
            }
        }
        
        public string StrCountryNamePK {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePK;
            }
        }
        
        public string StrCountryNamePL {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePL;
            }
        }
        
        public string StrCountryNamePM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePM;
            }
        }
        
        public string StrCountryNamePN {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePN;
            }
        }
        
        public string StrCountryNamePR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePR;
            }
        }
        
        public string StrCountryNamePS {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePS;
            }
        }
        
        public string StrCountryNamePT {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePT;
            }
        }
        
        public string StrCountryNamePW {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePW;
            }
        }
        
        public string StrCountryNamePY {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNamePY;
            }
        }
        
        public string StrCountryNameQA {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameQA;
            }
        }
        
        public string StrCountryNameRE {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameRE;
            }
        }
        
        public string StrCountryNameRO {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameRO;
            }
        }
        
        public string StrCountryNameRS {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameRS;
            }
        }
        
        public string StrCountryNameRU {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameRU;
            }
        }
        
        public string StrCountryNameRW {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameRW;
            }
        }
        
        public string StrCountryNameSA {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSA;
            }
        }
        
        public string StrCountryNameSB {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSB;
            }
        }
        
        public string StrCountryNameSC {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSC;
            }
        }
        
        public string StrCountryNameSD {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSD;
            }
        }
        
        public string StrCountryNameSE {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSE;
            }
        }
        
        public string StrCountryNameSG {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSG;
            }
        }
        
        public string StrCountryNameSH {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSH;
            }
        }
        
        public string StrCountryNameSI {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSI;
            }
        }
        
        public string StrCountryNameSJ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSJ;
            }
        }
        
        public string StrCountryNameSK {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSK;
            }
        }
        
        public string StrCountryNameSL {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSL;
            }
        }
        
        public string StrCountryNameSM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSM;
            }
        }
        
        public string StrCountryNameSN {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSN;
            }
        }
        
        public string StrCountryNameSO {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSO;
            }
        }
        
        public string StrCountryNameSR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSR;
            }
        }
        
        public string StrCountryNameSS {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSS;
            }
        }
        
        public string StrCountryNameST {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameST;
            }
        }
        
        public string StrCountryNameSV {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSV;
            }
        }
        
        public string StrCountryNameSX {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSX;
            }
        }
        
        public string StrCountryNameSY {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSY;
            }
        }
        
        public string StrCountryNameSZ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameSZ;
            }
        }
        
        public string StrCountryNameTC {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTC;
            }
        }
        
        public string StrCountryNameTD {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTD;
            }
        }
        
        public string StrCountryNameTF {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTF;
            }
        }
        
        public string StrCountryNameTG {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTG;
            }
        }
        
        public string StrCountryNameTH {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTH;
            }
        }
        
        public string StrCountryNameTJ {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTJ;
            }
        }
        
        public string StrCountryNameTK {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTK;
            }
        }
        
        public string StrCountryNameTL {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTL;
            }
        }
        
        public string StrCountryNameTM {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTM;
            }
        }
        
        public string StrCountryNameTN {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTN;
            }
        }
        
        public string StrCountryNameTO {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTO;
            }
        }
        
        public string StrCountryNameTR {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTR;
            }
        }
        
        public string StrCountryNameTT {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTT;
            }
        }
        
        public string StrCountryNameTV {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTV;
            }
        }
        
        public string StrCountryNameTW {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrCountryNameTW;
            }
        }
    }
}
