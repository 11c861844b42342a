/*
 * Update body for an alert with two nullable flags and a subject list, each subject marked as
 * requiring a markup ID and render path.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Mirilix.Studio.API.Model
{
    public class AlertSubjectUpdateDto
    {
        [Required]
        public int MarkupID { get; set; }

        [Required]
        public string RenderPath { get; set; }
    }

    public class AlertUpdateDto
    {
        public bool? Dismissed { get; set; }

        public bool? Read { get; set; }

        public List<AlertSubjectUpdateDto> Subjects { get; set; }
    }
}
