/*
 * Carries a Studio user's primary key and email address together.
 */
using System.Web;

namespace Mirilix.Studio.AdminPortal.Models
{
    public class StudioUserDto
    {
        public int UserId { get; set; }

        public string UserEmail { get; set; }
    }
}
