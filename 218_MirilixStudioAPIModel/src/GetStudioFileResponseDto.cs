/*
 * Read-side shapes for studio files and their revisions: single-file metadata with a download URL,
 * a file's revision list, one revision with its download URL, and the results of a download or an
 * upload. They hold data only, and GetStudioFileRevisionsDto is the one type that nests another,
 * as a list of StudioFileRevisionInfoDto.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class GetStudioFileResponseDto
    {
        /// <summary>
        /// Spelled FileGUID in this class and GetStudioFileRevisionsDto but FileGuid in the rest of
        /// this file, which matters for case-sensitive serializers.
        /// </summary>
        public Guid FileGUID { get; set; }

        public string Name { get; set; }

        public DateTime Modified { get; set; }

        public string DownloadUrl { get; set; }
    }

    public class GetStudioFileRevisionsDto
    {
        public Guid FileGUID { get; set; }

        public string Name { get; set; }

        public List<StudioFileRevisionInfoDto> Revisions { get; set; }
    }

    public class StudioFileRevisionInfoDto
    {
        public Guid RevisionGuid { get; set; }

        public long Size { get; set; }

        public int Checksum { get; set; }

        public DateTime Created { get; set; }
    }

    public class GetStudioFileRevisionResponseDto
    {
        public Guid FileGuid { get; set; }

        public Guid RevisionGuid { get; set; }

        public long Size { get; set; }

        public int Checksum { get; set; }

        public DateTime Created { get; set; }

        public string DownloadUrl { get; set; }
    }

    public class DownloadStudioFileResponseDto
    {
        public Guid FileGuid { get; set; }

        public string Name { get; set; }

        public Guid RevisionGuid { get; set; }

        public long Size { get; set; }

        public int Checksum { get; set; }

        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }
    }

    public class UploadStudioFileResponseDto
    {
        public Guid FileGuid { get; set; }

        public Guid RevisionGuid { get; set; }

        public DateTime Created { get; set; }
    }
}
