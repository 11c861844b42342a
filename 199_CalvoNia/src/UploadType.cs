/*
 * Lists the three upload modes; members carry no explicit numbers, so Standard is 0 and the
 * default.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using System.Runtime.CompilerServices;
using Brirario.DomainModels;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;
using CalvoNia.Config;
using Autodesk.Revit.UI;

namespace CalvoNia
{
    public enum UploadType 
    { 
        Standard, External, Local
    }

}
