/*
 * Declares a prompt method with an event-handler signature, an HTTP send that takes header pairs
 * and a byte body and returns an XElement, and a read-only IsSigned flag.
 */
using System.Collections.Generic;
using System.Xml.Linq;
namespace Mirilix.Core.XFA
{
    public interface IPDFXFAForm
    {
        void DoXfaPrompt(object sender, XfaPromptEventArgs e);
        XElement SendHTTPRequest(string url, List<System.Tuple<string, string>> postHeaders, byte[] postRequestBody);

        bool IsSigned { get; }
    }
}
