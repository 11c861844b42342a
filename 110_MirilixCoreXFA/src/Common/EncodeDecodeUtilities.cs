/*
 * Turns a mailto-style query into an HttpValueCollection. Its first entry is keyed by Form.MAILTO
 * and holds the text after that prefix. Anything after a second '?' is parsed as URL-encoded
 * name=value pairs and placed after it.
 */
using Mirilix.Core.XFA.DOMRoots;
using System;

namespace Mirilix.Core.XFA.Common
{
    public sealed class EncodeDecodeUtilities
    {
        public static HttpValueCollection ParseQueryString(string query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            if ((query.Length > 0) && (query[0] == '?'))
            {
                query = query.Substring(1);
            }

            // A '?' still present after the leading one was removed separates the address part
            // from the parameters. Without one, the whole remainder becomes the single entry.
            int mailtoIndx = query.IndexOf('?');
            if (mailtoIndx == -1)
            {
                int mailtoLen = Form.MAILTO.Length;
                Tuple<string, string> mailTo = new Tuple<string, string>(Form.MAILTO, query.Substring(mailtoLen));

                return new HttpValueCollection() { mailTo };
            }
            else
            {
                int mailtoLen = Form.MAILTO.Length;
                // The first Form.MAILTO.Length characters are skipped without checking what they
                // are.
                Tuple<string, string> mailTo = new Tuple<string, string>(Form.MAILTO, query.Substring(mailtoLen, mailtoIndx - mailtoLen));


                HttpValueCollection collection = new HttpValueCollection(query.Substring(mailtoIndx + 1), true);
                collection.Insert(0, mailTo);
                return collection;
            }
        }
    }
}
