/*
 * Holds one text comment with its creation time. Unlike the dates on Clash, DateCreated is not
 * nullable and is always set by the constructor.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace Brirario.DomainModels.Clashes
{
    public class Comment
    {
        [BsonElement("content")]
        public string Content { get; set; }

        [BsonElement("dateCreated")]
        public DateTime DateCreated { get; set; }

        public Comment(string content, DateTime dateCreated)
        {
            Content = content;
            DateCreated = dateCreated;
        }
    }
}
