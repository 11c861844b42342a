/*
 * Holds three public fields that together identify a user token, a public session and a numbered
 * view.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;

namespace Mirilix.Studio.Data
{
  public class Download3DViewStreamRequest
  {
    public string UserToken;
    public string PublicSessionID;
    public int ViewID;
  }
}
