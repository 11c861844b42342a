/*
 * Delete responses for a whole file or for one revision, each returning the identifying GUIDs
 * together with a DeleteURL string.
 */
using System;

namespace Mirilix.Studio.API.Model
{
    public class DeleteFileResponseDto
    {
        public Guid FileGuid { get; set; }

        public string DeleteURL { get; set; }
    }

    public class DeleteFileRevisionResponseDto
    {
        public Guid FileGuid { get; set; }

        public Guid RevisionGuid { get; set; }

        public string DeleteURL { get; set; }
    }
}
