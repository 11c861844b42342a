/*
 * Read-side alert shapes: AlertDto nests a list of AlertSubjectDto values, while IdentityDto and
 * AlertThumbnailDto stand alone, each a plain set of auto-properties with no logic or validation.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class IdentityDto
    {
        public string EmailAddressKey { get; set; }
        public string EmailAddress { get; set; }
        public string DefaultName { get; set; }
        public bool ShowEmail { get; set; }
    }

    public class AlertSubjectDto
    {
        public string Subject { get; set; }

        public int DocumentID { get; set; }
		
		/// <summary>
		/// Nullable, so a subject can name a document without a page, while DocumentID and MarkupID
		/// are plain ints that read 0 when unset.
		/// </summary>
		public int? PageNumber { get; set; }

        public int MarkupID { get; set; }

        public string MarkupSubject { get; set; }

        public string MarkupType { get; set; }

    }

    public class AlertDto
    {
        public int AlertID { get; set; }
        public int SenderID { get; set; }
        public string SenderName { get; set; }
        public string SenderEmail { get; set; }
        public List<AlertSubjectDto> Subjects { get; set; }
        /// <summary>
        /// Dismissed and Read are non-nullable here, whereas AlertUpdateDto carries them as bool?
        /// and allows null there.
        /// </summary>
        public bool Dismissed { get; set; }
        public bool Read { get; set; }
        public DateTime Created { get; set; }
        public string DisplayValue { get; set; }
        public string PagePosition { get; set; }
        /// <summary>
        /// Named SessionPublicID here but PublicSessionID in AlertCreateDto, so mapping code has to
        /// bridge the two spellings.
        /// </summary>
        public string SessionPublicID { get; set; }
    }

    public class AlertThumbnailDto
    {
        public int AlertID { get; set; }

        public string DownloadURL { get; set; }
    }
}
