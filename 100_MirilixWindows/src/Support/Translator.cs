/*
 * Loads a remote translation manifest and then uses the endpoints it supplies to detect and
 * translate text. LoadManifest picks a server from the preference flags, adds the UI language,
 * downloads JSON and stores the API base, detect and translate paths, client IP, language list,
 * image and link in static fields. TryDetect and TryTranslate build query URLs from those fields,
 * so LoadManifest must succeed before either is called. Every public method reports failure by
 * returning false instead of throwing: LoadManifest also shows a message through the supplied
 * IShowMessage, and the two Try methods only log the error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.Core.Utilities;
using System.IO;
using System.Drawing;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Extensions;
using Newtonsoft.Json;
using Mirilix.Utilities.JSON;

namespace Mirilix.Windows.Support
{
    using PDF = DradeZa;

    public static class Translator
    {
        #region Globals

        /// <summary>
        /// Highest manifest version this code accepts; LoadManifest rejects a manifest whose
        /// version is greater.
        /// </summary>
        private const double VERSION = 1.0;

        private const string TRANSLATION_ENDPOINT = "https://translation.vendor.example/";
        private const string TRANSLATION_ENDPOINT_DEV = "https://translation.vendor-dev.example/";
        private const string TRANSLATION_ENDPOINT_QA = "https://translation.vendor-qa.example/";
        private const string TRANSLATION_ENDPOINT_STAGE = "https://translation.vendor-staging.example/";
        private const string REFERER = "http://www.vendor.example";

        /// <summary>
        /// Manifest Values (don't change these!):
        /// </summary>
        private static string s_sAPI;
        private static string s_sDetect;
        private static string s_sTranslate;
        private static string s_sIPAddress;
        /// <summary>
        /// Stays null until a manifest has loaded, as do the image and link fields; the public
        /// properties expose these values unchanged.
        /// </summary>
        private static Dictionary<string, string> s_oLanguages;
        public static Dictionary<string, string> Languages
        {
            get { return s_oLanguages; }
        }
        private static Bitmap s_oImage;
        public static Bitmap Image
        {
            get { return s_oImage; }
        }
        private static string s_sLink;
        public static string Link
        {
            get { return s_sLink; }
        }

        /// <summary>
        /// The checks run in order, so the dev flag wins over QA and QA over staging; with no flag
        /// set the production endpoint is used.
        /// </summary>
        private static string s_sTranslationEndpoint
        {
            get
            {
                if (PDF.APreferences.Keg.UseDevGDS)
                    return TRANSLATION_ENDPOINT_DEV;
                if (PDF.APreferences.Keg.UseQaGDS)
                    return TRANSLATION_ENDPOINT_QA;
                if (PDF.APreferences.Keg.UseStageGDS)
                    return TRANSLATION_ENDPOINT_STAGE;

                return TRANSLATION_ENDPOINT;
            }
        }

        #endregion Globals

        /// <summary>
        /// Property names are lowercase so that they match the manifest's JSON keys, because
        /// System.Text.Json matches names case-sensitively by default.
        /// </summary>
        public class TranslateManifest
        {
            public string ipaddress { get; set; }
            public string version { get; set; }
            public string api { get; set; }
            public string detect { get; set; }
            public string translate { get; set; }
            public Dictionary<string,string> languages { get; set; }
            public string link { get; set; }
            public string image { get; set; }
        }

        /// <summary>
        /// Retrieves the translation manifest, which has the request URLs in it.
        /// </summary>
        public static bool LoadManifest(IShowMessage messageManager)
        {
            try
            {
                StringBuilder oTranslateURL = new StringBuilder();
                oTranslateURL.Append(s_sTranslationEndpoint);
                oTranslateURL.Append("?lang=");
                // Sends the lowercase two-letter UI language, for example "de" under a German UI
                // culture.
                oTranslateURL.Append(System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower());

                WebUtil.Response oResponse;
                // This call passes no referer, unlike the detect and translate requests.
                if (!WebUtil.TryReadURL(oTranslateURL.ToString(), 5000, 3, false, out oResponse))
                {
                    PDF.Util.PDFUtil.Report.Warn("Translator", "TryReadURL process was unsuccessful");

                    messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrTheTranslationServiceCouldNotBeReached);
                    return false;
                }

                string webData;
                try
                {
                    webData = new StreamReader(oResponse.Content, Encoding.UTF8).ReadToEnd();
                }
                finally
                {
                    // The response is disposed once its body has been read, whether or not reading
                    // succeeded.
                    oResponse?.Dispose();
                }
                // A body of JSON null yields a null manifest; the null-conditional reads below
                // then store nulls and the method still returns true. Malformed JSON throws and is
                // handled by the catch below.
                var manifest = System.Text.Json.JsonSerializer.Deserialize<TranslateManifest>(webData);
                // This is assigned before the version check, so a rejected manifest still replaces
                // the stored IP while the other fields keep their earlier values.
                s_sIPAddress = manifest?.ipaddress;
                // A missing version defaults to "1.0", which equals VERSION and passes. A value
                // such as "1.1" fails the check, and an unparsable value throws and is reported as
                // an unexpected error.
                var version = double.Parse(manifest?.version ?? "1.0", PDF.Util.PDFUtil.NFI);
                
                if (VERSION < version)
                {
                    messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStrTranslationRequiresNewVersion, Revu.Application.Title));
                    return false; // this resource requires a new version of the program    
                }

                s_sAPI = manifest?.api;
                s_sDetect = manifest?.detect;
                s_sTranslate = manifest?.translate;
                s_oLanguages = manifest?.languages;

                var imageBase64 = manifest?.image;
                if (imageBase64 != null)
                    s_oImage = System.Drawing.Image.FromStream(new MemoryStream(Convert.FromBase64String(imageBase64))) as Bitmap;
                else
                    s_oImage = null;

                s_sLink = manifest?.link;

                return true;
            }
            catch (Exception ex)
            {
                // A WebException anywhere in the inner-exception chain is reported as the service
                // being unreachable; any other error logs the innermost exception and shows a
                // generic message.
                Exception webException = ex.GetInnerException<System.Net.WebException>();
                if (webException != null)
                {
                    PDF.Util.PDFUtil.Report.Err("Translator", "Web Exception", webException);

                    messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrTheTranslationServiceCouldNotBeReached);
                }
                else
                {
                    Exception initialException = ex.GetInitialException();

                    PDF.Util.PDFUtil.Report.Err("Translator", "Unexpected error with translation service", initialException);

                    messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrUnexpectedError);
                }
                return false;
            }
        }

        /// <summary>
        /// Detects the language of a given string.  This does no check on whether that language exists in the supported
        /// languages list.
        /// </summary>
        public static bool TryDetect(string pText, out string pLanguage, out bool pIsReliable, out float pConfidence)
        {
            try
            {
                // pIsReliable is not set here; it is assigned on each path further down, which
                // satisfies the out-parameter rule.
                pLanguage = String.Empty;
                pConfidence = 0;

                StringBuilder oDetectURL = new StringBuilder();
                // The URL is built from the API base plus the detect path taken from the manifest,
                // followed by the encoded text and the stored client IP.
                oDetectURL.Append(s_sAPI);
                oDetectURL.Append(s_sDetect);
                oDetectURL.Append("?q=");
                oDetectURL.Append(WebUtil.BBUrlEncode(pText));
                oDetectURL.Append("&v=");
                oDetectURL.Append("1.0");
                oDetectURL.Append("&userip=");
                oDetectURL.Append(s_sIPAddress);

                string sDataContent = String.Empty;
                WebUtil.Response oResponse = null;
                try
                {
                    if (!WebUtil.TryReadURL(oDetectURL.ToString(), 5000, 3, false, REFERER, out oResponse))
                        throw new Exception("Web Failure");

                    sDataContent = new StreamReader(oResponse.Content, Encoding.UTF8).ReadToEnd();
                }
                finally
                {
                    oResponse?.Dispose();
                }

                // Build Objects:
                JSONObject oResponseObject = JSONObject.ParseJSON(sDataContent);

                // Check For Failure:
                if ((Int32)(oResponseObject["responseStatus"] as JSONNumber).Value != 200)
                    throw new Exception((oResponseObject["responseDetails"] as JSONString).Value);

                JSONObject oDetectObject = oResponseObject["responseData"] as JSONObject;

                pLanguage = (oDetectObject["language"] as JSONString).Value;
                pIsReliable = (oDetectObject["isReliable"] as JSONBool).Value;
                pConfidence = (float)(oDetectObject["confidence"] as JSONNumber).Value;

                // An empty language returns false, but the reliability and confidence read above
                // are kept.
                if (!String.IsNullOrEmpty(pLanguage))
                {
                    pLanguage = pLanguage.ToLower();
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                pLanguage = String.Empty;
                pIsReliable = false;
                pConfidence = 0;

                PDF.Util.PDFUtil.Report.Err(ex);
                return false;
            }
        }

        /// <summary>
        /// Translates a given string from one language to another.  This does no validation on the
        /// languages or the strings.
        /// </summary>
        public static bool TryTranslate(string pText, string pFrom, string pTo, out string pTranslation)
        {
            try
            {
                StringBuilder oTranslateURL = new StringBuilder();
                oTranslateURL.Append(s_sAPI);
                oTranslateURL.Append(s_sTranslate);
                oTranslateURL.Append("?q=");
                oTranslateURL.Append(WebUtil.BBUrlEncode(pText));
                oTranslateURL.Append("&v=");
                oTranslateURL.Append("1.0");
                oTranslateURL.Append("&userip=");
                oTranslateURL.Append(s_sIPAddress);
                oTranslateURL.Append("&langpair=");
                // The pair is joined as "from|to" before encoding, so the pipe goes through the
                // same encoding as the text. For example, "en" and "de" give "en|de".
                oTranslateURL.Append(WebUtil.BBUrlEncode(pFrom + "|" + pTo));

                string sDataContent = String.Empty;
                WebUtil.Response oResponse = null;
                try
                {
                    if (!WebUtil.TryReadURL(oTranslateURL.ToString(), 5000, 3, false, REFERER, out oResponse))
                        throw new Exception("Failure");

                    sDataContent = new StreamReader(oResponse.Content, Encoding.UTF8).ReadToEnd();
                }
                finally
                {
                    oResponse?.Dispose();
                }

                // Build Objects:
                JSONObject oResponseObject = JSONObject.ParseJSON(sDataContent);

                // Check For Failure:
                if ((Int32)(oResponseObject["responseStatus"] as JSONNumber).Value != 200)
                    throw new Exception((oResponseObject["responseDetails"] as JSONString).Value);

                JSONObject oTranslationObject = oResponseObject["responseData"] as JSONObject;

                // The service's translated text is returned as it is, with no decoding or
                // trimming.
                pTranslation = (oTranslationObject["translatedText"] as JSONString).Value;
                return true;
            }
            catch (Exception ex)
            {
                PDF.Util.PDFUtil.Report.Err(ex);
                // Every failure, whether a web error, a non-200 status or a malformed reply,
                // leaves the translation null and returns false.
                pTranslation = null;
                return false;
            }
        }
    }
}
