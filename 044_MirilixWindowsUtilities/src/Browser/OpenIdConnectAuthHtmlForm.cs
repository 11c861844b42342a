/*
 * Holds the name/value pairs of an HTML form returned by an OpenID Connect sign-in page and
 * exposes the standard response fields from them. The pairs either arrive as a prepared
 * dictionary, or the constructor reads the form's input elements through the mshtml DOM and keeps
 * only the hidden ones. Each property looks up its key ignoring case and returns null when the key
 * is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using mshtml;

namespace Mirilix.Windows.Utilities.Browser
{
    public class OpenIdConnectAuthHtmlForm
    {
		public Dictionary<string, string> Inputs = new Dictionary<string, string>();

        /// <summary>
        /// Keeps a reference to the caller's dictionary in place of the default one, so later
        /// changes made through either reference are seen by both.
        /// </summary>
        public OpenIdConnectAuthHtmlForm(Dictionary<string, string> inputs)
        {
            Inputs = inputs;
        }

        public OpenIdConnectAuthHtmlForm(System.Windows.Forms.HtmlElement form)
        {
            foreach (var input in form.GetElementsByTagName("input"))
            {
                var htmlInputElement = (IHTMLInputElement) ((System.Windows.Forms.HtmlElement) input).DomElement;
                var name = htmlInputElement.name;
                var value = htmlInputElement.value;
                // An unnamed input is stored under its type, so an unnamed hidden input is stored
                // under the key "hidden". A later input with the same key overwrites an earlier
                // one.
                if (name == null)
                {
                    name = htmlInputElement.type;
                }

                if (htmlInputElement.type == "hidden")
                {
                    Inputs[name] = value;
                }
            }
        }

		public string Error
		{
			// Keys are compared ignoring case under the current culture. If two keys differ only
			// in case, the first one in the dictionary's enumeration order wins.
			get { return Inputs.Where(p => p.Key.Equals("error", StringComparison.CurrentCultureIgnoreCase)).Select(p => p.Value).FirstOrDefault(); }
		}

		public string ErrorDescription
		{
			get { return Inputs.Where(p => p.Key.Equals("error_description", StringComparison.CurrentCultureIgnoreCase)).Select(p => p.Value).FirstOrDefault(); }
		}

        public string RefreshToken
        {
            get { return Inputs.Where(p => p.Key.Equals("refresh_token", StringComparison.CurrentCultureIgnoreCase)).Select(p => p.Value).FirstOrDefault(); }
        }

		public string Code
		{
			get { return Inputs.Where(p => p.Key.Equals("code", StringComparison.CurrentCultureIgnoreCase)).Select(p => p.Value).FirstOrDefault(); }
		}

		public string IdToken
		{
			get { return Inputs.Where(p => p.Key.Equals("id_token", StringComparison.CurrentCultureIgnoreCase)).Select(p => p.Value).FirstOrDefault(); }
		}

		public string AccessToken
		{
			get { return Inputs.Where(p => p.Key.Equals("access_token", StringComparison.CurrentCultureIgnoreCase)).Select(p => p.Value).FirstOrDefault(); }
		}

		public TimeSpan? ExpiresIn
		{
			get
			{
				// A missing or non-numeric expires_in gives null; "3600" gives one hour. The
				// number is parsed with the current culture's format.
				if (double.TryParse(Inputs.Where(p => p.Key.Equals("expires_in", StringComparison.CurrentCultureIgnoreCase)).Select(p => p.Value).FirstOrDefault(), out double expiresInSeconds))
				{
					return TimeSpan.FromSeconds(expiresInSeconds);
				}

				return null;
			}
		}
	}
}
