/*
 * Turns the named input fields of an HTML form into a name-to-value map and reads the standard
 * OAuth 2.0 / OpenID Connect response parameters from it. The map comes either from a caller's
 * dictionary or from scanning the input descendants of a WinForms HtmlElement. Each property does
 * its own case-insensitive lookup and yields null when the field is absent, and ExpiresIn also
 * turns a count of seconds into a TimeSpan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.UI.Revu.Browser
{
    public class OpenIdConnectAuthHtmlForm
    {
        /// <summary>
        /// The HtmlElement constructor fills this instance, while the dictionary constructor
        /// replaces it with the caller's own instance, so later changes the caller makes to that
        /// dictionary show through here.
        /// </summary>
        public Dictionary<string, string> Inputs = new Dictionary<string, string>();

        public OpenIdConnectAuthHtmlForm(Dictionary<string, string> inputs)
        {
            Inputs = inputs;
        }

        public OpenIdConnectAuthHtmlForm(HtmlElement form)
        {
            foreach (var el in form.GetElementsByTagName("input"))
            {
                var htmlInput = (HtmlElement) el;
                // Inputs without a name are skipped, and for a repeated name the last input in
                // document order wins.
                if (!string.IsNullOrEmpty(htmlInput.Name))
                {
                    Inputs[htmlInput.Name] = htmlInput.GetAttribute("value");
                }
            }
        }

        public string Error
        {
            get
            {
                // Scans every entry instead of indexing, so the match ignores case ("ERROR" finds
                // "error"). The dictionary itself is case-sensitive, so with both "error" and
                // "Error" present, the first one enumerated is returned. The other string
                // properties follow the same pattern.
                return (
                    from p in Inputs
                    where p.Key.Equals("error", StringComparison.CurrentCultureIgnoreCase)
                    select p.Value
                ).FirstOrDefault();
            }
        }

        public string ErrorDescription
        {
            get
            {
                return (
                    from p in Inputs
                    where p.Key.Equals("error_description", StringComparison.CurrentCultureIgnoreCase)
                    select p.Value
                ).FirstOrDefault();
            }
        }

        public string RefreshToken
        {
            get
            {
                return (
                    from p in Inputs
                    where p.Key.Equals("refresh_token", StringComparison.CurrentCultureIgnoreCase)
                    select p.Value
                ).FirstOrDefault();
            }
        }

        public string Code
        {
            get
            {
                return (
                    from p in Inputs
                    where p.Key.Equals("code", StringComparison.CurrentCultureIgnoreCase)
                    select p.Value
                ).FirstOrDefault();
            }
        }

        public string IdToken
        {
            get
            {
                return (
                    from p in Inputs
                    where p.Key.Equals("id_token", StringComparison.CurrentCultureIgnoreCase)
                    select p.Value
                ).FirstOrDefault();
            }
        }

        public string AccessToken
        {
            get
            {
                return (
                    from p in Inputs
                    where p.Key.Equals("access_token", StringComparison.CurrentCultureIgnoreCase)
                    select p.Value
                ).FirstOrDefault();
            }
        }

        public TimeSpan? ExpiresIn
        {
            get
            {
                string inputEi = (
                    from p in Inputs
                    where p.Key.Equals("expires_in", StringComparison.CurrentCultureIgnoreCase)
                    select p.Value
                ).FirstOrDefault();

                // Parsed with the current culture's rules: "3600" gives one hour, while a missing
                // or non-numeric value gives null.
                if (double.TryParse(inputEi, out var ei))
                    return TimeSpan.FromSeconds(ei);

                return null;
            }
        }
    }
}
