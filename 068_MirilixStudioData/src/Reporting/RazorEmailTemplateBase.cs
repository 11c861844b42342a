/*
 * Renders an email from Razor-generated code: a subclass's Execute appends raw text through
 * WriteLiteral and HTML-encoded values through Write into a buffer that GetContent makes fresh for
 * each run and then returns.
 */
using System;
using System.Net;
using System.Text;

namespace Mirilix.Studio.Data.Reporting
{
    public abstract class RazorEmailTemplateBase
    {
        private StringBuilder _content;
        private object _data;

        public abstract void Execute();

        protected RazorEmailTemplateBase()
        {
        }

        public object data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Converts the value to a string, HTML-encodes it and appends it through WriteLiteral.
        /// </summary>
        protected void Write(object value)
        {
            WriteLiteral(WebUtility.HtmlEncode(Convert.ToString(value)));
        }

        protected void WriteLiteral(object value)
        {
            _content.Append(value);
        }

        /// <summary>
        /// runs the template against the data and returns the rendered text
        /// </summary>
        public string GetContent()
        {
            ((dynamic)data).HostName = Settings.GetFromCache().HostName;
            // A new buffer for each call keeps text from earlier renders out of the result; before
            // the first call _content is null, so Write or WriteLiteral would throw.
            _content = new StringBuilder();
            Execute();
            return _content.ToString();
        }
    }
}
