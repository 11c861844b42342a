/*
 * Describes a document checked out to a session: identifiers, name, source, location, size,
 * checksum, status, and creation and upload times.
 */
using System;

namespace Mirilix.Studio.API.Model
{
    public class CheckoutProjectFileToSessionResponseDto
    {
        public string CRC { get; set; }
        public DateTime Created { get; set; }
        public int DocumentID { get; set; }
        public Guid Guid { get; set; }
        public string Location { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }
        public string Source { get; set; }
        /// <summary>
        /// Typed as RESTDocumentStatus rather than a raw int.
        /// </summary>
        public RESTDocumentStatus Status { get; set; }
        public DateTime Uploaded { get; set; }
    }
}
