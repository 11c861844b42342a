/*
 * Describes one detected clash as a MongoDB document, storing each property under the element name
 * from its BsonElement attribute, such as ClashObject under "clashObjects". The constructor only
 * creates the four lists, so code can add representations, snapshots, object ids or comments at
 * once. Every other reference or nullable member starts null.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace Brirario.DomainModels.Clashes
{
    public class Clash
    {
        [BsonElement("id")]
        public string ClashId { get; set; }

        [BsonElement("name")]
        public string Name { get; set; }

        [BsonElement("status")]
        public string Status { get; set; }

        [BsonElement("levelName")]
        public string LevelName { get; set; }

        [BsonElement("clashObjects")]
        public List<string> ClashObject { get; set; }

        [BsonElement("criticality")]
        public string Criticality { get; set; }

        [BsonElement("assignee")]
        public string Assignee { get; set; }

        /// <summary>
        /// The clash distance is kept as a string, so any numeric comparison has to parse it first.
        /// </summary>
        [BsonElement("clashDistance")]        
        public string ClashDistance { get; set; }

        /// <summary>
        /// Nullable, so a clash can be left without a due date.
        /// </summary>
        [BsonElement("dueDate")]
        public DateTime? DueDate { get; set; }

        [BsonElement("snapshots")]
        public List<string> Snapshots { get; set; }

        [BsonElement("representations")]
        public List<ClashRepresentation> Representations { get; set; }

        [BsonElement("projectId")]
        public string ProjectId { get; set; }

        [BsonElement("modelId")]
        public string ModelId { get; set; }

        [BsonElement("around3dGeometry")]
        public string Around3dGeometry { get; set; }

        [BsonElement("issueType")]
        public IssueType IssueType { get; set; }

        [BsonElement("dateCreated")]
        public DateTime? DateCreated { get; set; }

        [BsonElement("description")]
        public string Description { get; set; }

        [BsonElement("comments")]
        public List<Comment> Comments { get; set; }

        public Clash()
        {

            Representations = new List<ClashRepresentation>();
            Snapshots = new List<string>();
            ClashObject = new List<string>();
            Comments = new List<Comment>();
        }
    }
}
