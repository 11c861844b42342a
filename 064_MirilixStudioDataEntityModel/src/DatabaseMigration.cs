/*
 * Logs one migration by name, whether it succeeded and its TimeStamp, each row identified by
 * MigrationID.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public partial class DatabaseMigration
    {
        public int MigrationID { get; set; }
        public string Name { get; set; }
        public bool Success { get; set; }
        public System.DateTime TimeStamp { get; set; }
    }
}
