using System;
using System.Collections.Generic;
using System.Web;

namespace Mirilix.Studio.AdminPortal.Models
{
    public class UserGridModel
    {
        /// <summary>
        /// Starts with an empty list so a view can enumerate MappedUsers even when no users were
        /// found.
        /// </summary>
        public UserGridModel()
        {
            MappedUsers = new List<MappedUserDto>();
        }

        public IEnumerable<MappedUserDto> MappedUsers { get; set; }

        /// <summary>
        /// When true the client will update itself with checked items and provided view model
        /// </summary>
        public Boolean UpdateFilteringOptions { get; set; }

        /// <summary>
        /// Contains information about how results are paged
        /// </summary>
        public PagingModel PageModel { get; set; }
    }
}
