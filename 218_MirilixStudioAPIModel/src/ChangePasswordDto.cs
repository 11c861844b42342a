/*
 * Password-change form whose annotations require the user name, current password and new password,
 * and limit the new password to 6 to 100 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace Mirilix.Studio.API.Model
{
    public class ChangePasswordDto
    {
        [Required]
        [Display(Name = "User name")]
        public string UserName { get; set; }

        [Required]
        [DataType(DataType.Password)]
        [Display(Name = "Current password")]
        public string OldPassword { get; set; }

        /// <summary>
        /// In the error message, {0} is the display name and {2} the minimum length, giving "The
        /// New password must be at least 6 characters long."
        /// </summary>
        [Required]
        [StringLength(100, ErrorMessage = "The {0} must be at least {2} characters long.", MinimumLength = 6)]
        [DataType(DataType.Password)]
        [Display(Name = "New password")]
        public string NewPassword { get; set; }

        /// <summary>
        /// Carries no validation attribute, so an empty or different value passes these
        /// annotations.
        /// </summary>
        [DataType(DataType.Password)]
        [Display(Name = "Confirm new password")]
        public string ConfirmPassword { get; set; }
    }
}
