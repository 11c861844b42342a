using System.ComponentModel.DataAnnotations;

namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// Request body for creating an account. Validation comes only from the data annotation
    /// attributes, so Password is the only field with a length rule: 6 to 100 characters.
    /// </summary>
    public class AccountCreateDto
    {
        /// <summary>
        /// The user name which is currently the same as the email address
        /// </summary>
        [Required]
        [Display(Name = "User name")]
        public string UserName { get; set; }

        /// <summary>
        /// The user's default name that will be used in Sessions and Projects
        /// </summary>
        [Display(Name = "Default name")]
        [Required]
        public string DefaultName { get; set; }

        /// <summary>
        /// Password
        /// </summary>
        [Display(Name = "Password")]
        [Required]
        [StringLength(100, ErrorMessage = "The {0} must be at least {2} characters long.", MinimumLength = 6)]
        [DataType(DataType.Password)]
        public string Password { get; set; }

        /// <summary>
        /// Confirm password
        /// </summary>
        [Display(Name = "Confirm password")]
        [DataType(DataType.Password)]
        public string ConfirmPassword { get; set; }

        /// <summary>
        /// Determines whether or not the user's email address should be exposed on his Studio profile page
        /// </summary>
        [Display(Name = "Show email")]
        public bool ShowEmail { get; set; }
    }

    /// <summary>
    /// Returned after an account is created. UserID is the integer key used in the device and
    /// check-in shapes.
    /// </summary>
    public class AccountCreateResponseDto
    {
        /// <summary>
        /// The Studio ID that identifies the user
        /// </summary>
        public int UserID { get; set; }
    }

    /// <summary>
    /// Unlike AccountCreateDto, this carries no user name or password, so an update cannot change
    /// either one.
    /// </summary>
    public class AccountUpdateDto
    {
        /// <summary>
        /// The user's default name that will be shown in Sessions
        /// </summary>
        [Required]
        [Display(Name = "Default name")]
        public string DefaultName { get; set; }
     
        /// <summary>
        /// Determines whether or not the user's email address should be exposed on his Studio profile page
        /// </summary>
        [Display(Name = "Show email")]
        public bool ShowEmail { get; set; }
    }
}
