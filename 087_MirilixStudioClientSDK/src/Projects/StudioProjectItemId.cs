/*
 * Identifies a project item by its project id plus an integer. Equality covers both parts, so it
 * can serve as a dictionary key.
 */
using System;
using System.Diagnostics;

namespace Mirilix.Studio.Client.SDK.Projects
{
    [DebuggerDisplay("StudioProjectItemId Value:{" + nameof(Value) + "}")]
    public class StudioProjectItemId : IEquatable<StudioProjectItemId>
    {
        /// <summary>
        /// Leaves ProjectId null, and Equals and GetHashCode both read it, so it must be set before
        /// either is used.
        /// </summary>
        public StudioProjectItemId() { }
        public StudioProjectItemId(StudioProjectId projectId, int itemId)
        {
            if (projectId == null) throw new ArgumentNullException(nameof(projectId));

            ProjectId = projectId;
            Value = itemId;
        }

        public StudioProjectId ProjectId { get; set; }
        public int Value { get; set; }

        public bool Equals(StudioProjectItemId other)
        {
            if (other == null)
                return false;

            if (ProjectId.Equals(other.ProjectId))
            {
                return Value.Equals(other.Value);
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            var objAsStudioProjectItemId = obj as StudioProjectItemId;
            return objAsStudioProjectItemId != null && Equals(objAsStudioProjectItemId);
        }

        public override int GetHashCode()
        {
            // Item 5 in project A and item 5 in project B differ only through the project id's
            // hash, which XOR combines with the integer.
            return ProjectId.GetHashCode() ^ Value.GetHashCode();
        }
    }
}
