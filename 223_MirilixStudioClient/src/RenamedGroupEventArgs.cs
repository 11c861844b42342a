/*
 * Event data for a renamed group, holding the name before and after the rename as two strings
 * fixed at construction. Nothing checks that they differ or are non-null.
 */
using System;

namespace Mirilix.Studio.Client
{
    public class RenamedGroupEventArgs : EventArgs
    {
        public RenamedGroupEventArgs(string originalGroupName, string updatedGroupName)
        {
            this.originalGroupName = originalGroupName;
            this.updatedGroupName = updatedGroupName;
        }

        private readonly string originalGroupName;
        public string OriginalGroupName
        {
            get { return originalGroupName; }
        }

        private readonly string updatedGroupName;
        public string UpdatedGroupName
        {
            get { return updatedGroupName; }
        }
    }
}
