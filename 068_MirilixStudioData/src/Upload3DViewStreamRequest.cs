/*
 * Holds a 3D view upload request whose view data arrives as a Stream in InputStream rather than as
 * a byte array. It sits alongside the usual token, session, document, annotation, page and name
 * fields.
 */
using System.IO;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class Upload3DViewStreamRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public int DocumentID { get; set; }
        public int AnnotationXRef { get; set; }
        public int PageIndex { get; set; }
        public string ViewName { get; set; }
        public Stream InputStream { get; set; }
    }
}
