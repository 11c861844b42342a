/*
 * Studio file creation shapes, where both responses return the file GUID with an upload URL.
 */
using System;

namespace Mirilix.Studio.API.Model
{
    public class CreateStudioFileRequestDto
    {
        public string Name { get; set; }
    }

    public class CreateStudioFileResponseDto
    {
        /// <summary>
        /// FileGuid and Name are fields, not properties, unlike Created and UploadURL below.
        /// </summary>
        public Guid FileGuid;

        public string Name;

        public DateTime Created { get; set; }

        public string UploadURL { get; set; }
    }

    public class CreateStudioFileRevisionResponseDto
    {
        public Guid FileGuid;

        public string UploadURL;
    }
}
