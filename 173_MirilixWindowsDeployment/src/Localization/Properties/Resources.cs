// The deployment editor's string resources (Mirilix.Windows.Deployment.Localization): this class reads
// each string its callers name from Resources.resx beside it.
using System.Globalization;
using System.Resources;

namespace Mirilix.Windows.Deployment.Localization.Properties
{
    public static class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Mirilix.Windows.Deployment.Localization.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string AddMstFileUsedInPreviousDeployment => ResourceManager.GetString("AddMstFileUsedInPreviousDeployment", Culture);
        public static string StrA4 => ResourceManager.GetString("StrA4", Culture);
        public static string StrConfigurationEditorScript => ResourceManager.GetString("StrConfigurationEditorScript", Culture);
        public static string StrCustomAssetScript => ResourceManager.GetString("StrCustomAssetScript", Culture);
        public static string StrDanish => ResourceManager.GetString("StrDanish", Culture);
        public static string StrDefault => ResourceManager.GetString("StrDefault", Culture);
        public static string StrDeploymentScriptIsGeneratedBelow => ResourceManager.GetString("StrDeploymentScriptIsGeneratedBelow", Culture);
        public static string StrDone => ResourceManager.GetString("StrDone", Culture);
        public static string StrDutch => ResourceManager.GetString("StrDutch", Culture);
        public static string StrEllipses => ResourceManager.GetString("StrEllipses", Culture);
        public static string StrEnglish => ResourceManager.GetString("StrEnglish", Culture);
        public static string StrEnglishGB => ResourceManager.GetString("StrEnglishGB", Culture);
        public static string StrEnterYourSerialNumberAndProductKey => ResourceManager.GetString("StrEnterYourSerialNumberAndProductKey", Culture);
        public static string StrErrorApplyingTransform => ResourceManager.GetString("StrErrorApplyingTransform", Culture);
        public static string StrFinnish => ResourceManager.GetString("StrFinnish", Culture);
        public static string StrFrench => ResourceManager.GetString("StrFrench", Culture);
        public static string StrGerman => ResourceManager.GetString("StrGerman", Culture);
        public static string StrHatchPattern => ResourceManager.GetString("StrHatchPattern", Culture);
        public static string StrIfYouHaveLostYourLicenseCertificate => ResourceManager.GetString("StrIfYouHaveLostYourLicenseCertificate", Culture);
        public static string StrInvalidFile => ResourceManager.GetString("StrInvalidFile", Culture);
        public static string StrItalian => ResourceManager.GetString("StrItalian", Culture);
        public static string StrJapanese => ResourceManager.GetString("StrJapanese", Culture);
        public static string StrKorean => ResourceManager.GetString("StrKorean", Culture);
        public static string StrLineStyle => ResourceManager.GetString("StrLineStyle", Culture);
        public static string StrMSIFilter => ResourceManager.GetString("StrMSIFilter", Culture);
        public static string StrMSPColon => ResourceManager.GetString("StrMSPColon", Culture);
        public static string StrMSPFilter => ResourceManager.GetString("StrMSPFilter", Culture);
        public static string StrMSTFilter => ResourceManager.GetString("StrMSTFilter", Culture);
        public static string StrMirilixRevuConfigurationEditor => ResourceManager.GetString("StrMirilixRevuConfigurationEditor", Culture);
        public static string StrMsiColon => ResourceManager.GetString("StrMsiColon", Culture);
        public static string StrNewDeploymentLocation => ResourceManager.GetString("StrNewDeploymentLocation", Culture);
        public static string StrNext => ResourceManager.GetString("StrNext", Culture);
        public static string StrNorwegian => ResourceManager.GetString("StrNorwegian", Culture);
        public static string StrOcrMissing => ResourceManager.GetString("StrOcrMissing", Culture);
        public static string StrOperatingSystem => ResourceManager.GetString("StrOperatingSystem", Culture);
        public static string StrPackageIsReadyToBeCreated => ResourceManager.GetString("StrPackageIsReadyToBeCreated", Culture);
        public static string StrPatchDeploymentLocation => ResourceManager.GetString("StrPatchDeploymentLocation", Culture);
        public static string StrProfiles => ResourceManager.GetString("StrProfiles", Culture);
        public static string StrRegistrationProcessRunsSilently => ResourceManager.GetString("StrRegistrationProcessRunsSilently", Culture);
        public static string StrRevuPreferencesFilter => ResourceManager.GetString("StrRevuPreferencesFilter", Culture);
        public static string StrScriptWillBeGeneratedBelow => ResourceManager.GetString("StrScriptWillBeGeneratedBelow", Culture);
        public static string StrSelectYourMirilixRevuMsi => ResourceManager.GetString("StrSelectYourMirilixRevuMsi", Culture);
        public static string StrSelectYourMirilixRevuMsp => ResourceManager.GetString("StrSelectYourMirilixRevuMsp", Culture);
        public static string StrSpanish => ResourceManager.GetString("StrSpanish", Culture);
        public static string StrSwedish => ResourceManager.GetString("StrSwedish", Culture);
        public static string StrThisLocationShouldBeOnACentrallyLocatedNetworkDrive => ResourceManager.GetString("StrThisLocationShouldBeOnACentrallyLocatedNetworkDrive", Culture);
        public static string StrToUseCustomParamtersAddMST => ResourceManager.GetString("StrToUseCustomParamtersAddMST", Culture);
        public static string StrToolSet => ResourceManager.GetString("StrToolSet", Culture);
        public static string StrToolSetsHatchPatternsAndLineStyles => ResourceManager.GetString("StrToolSetsHatchPatternsAndLineStyles", Culture);
        public static string StrUnableToWriteFileToFolder => ResourceManager.GetString("StrUnableToWriteFileToFolder", Culture);
        public static string StrWhenEnabledRevuDelaysAuthorizing => ResourceManager.GetString("StrWhenEnabledRevuDelaysAuthorizing", Culture);
        public static string StrX => ResourceManager.GetString("StrX", Culture);
        public static string StrYourCustomizedDeploymentPackageIsReady => ResourceManager.GetString("StrYourCustomizedDeploymentPackageIsReady", Culture);
        public static string StrYourPreviouslyDeployedRevuInstallation => ResourceManager.GetString("StrYourPreviouslyDeployedRevuInstallation", Culture);
    }
}
