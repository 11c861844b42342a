/*
 * Named permission lists for a group. Each PermissionDto pairs an integer permission code with an
 * allow flag, and PermissionType names the session codes those integers take.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class GroupPermissionDto
    {
        public string Name { get; set; }
        public List<PermissionDto> Permissions { get; set; }
    }

    public class PermissionDto
    {
        public int Type { get; set; }
        public bool Allow { get; set; }

        /// <summary>
        /// The session permission codes Type carries (RESTSessionPermissionType's numbers), by the names the SDK's
        /// session privileges read them under.
        /// </summary>
        public static class PermissionType
        {
            public const int Save = (int)RESTSessionPermissionType.SaveCopy;
            public const int Print = (int)RESTSessionPermissionType.PrintCopy;
            public const int Markup = (int)RESTSessionPermissionType.Markup;
            public const int AddDocuments = (int)RESTSessionPermissionType.AddDocuments;
            /// <summary>
            /// Resolves to 8, while RESTProjectPermissionType's FullControl is 9, so codes from the
            /// two enums must not be mixed.
            /// </summary>
            public const int FullControl = (int)RESTSessionPermissionType.FullControl;
            public const int MarkupAlert = (int)RESTSessionPermissionType.MarkupAlert;
        }
    }
}
