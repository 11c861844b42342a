using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// Key and Value are public fields rather than properties, so serializers that only read
    /// properties will skip them.
    /// </summary>
    public class AlertSubjectDataDto
    {
        /// <summary>
        /// This is a name given to the type of data. For example, "markup-xref", "document-id", "page-number", etc...
        /// </summary>
        public string Key;

        /// <summary>
        /// This is the data value associated with the key.
        /// </summary>
        public string Value;
    }

    /// <summary>
    /// Data is a field rather than a property, unlike Type and Value. It can hold any number of
    /// key/value pairs for one subject.
    /// </summary>
    public class AlertSubjectCreateDto
    {
        public string Type { get; set; }

        public int Value { get; set; }

        /// <summary>
        /// Multiple data values could be associated with a subject. This is a list of key/value pairs that contain the data.
        /// </summary>
        public List<AlertSubjectDataDto> Data;
    }

    /// <summary>
    /// Recipients holds user IDs and GroupNames holds group names. An alert can target both at
    /// once.
    /// </summary>
    public class AlertCreateDto
    {
        public string PublicSessionID { get; set; }

        public List<int> Recipients { get; set; }

        public List<string> GroupNames { get; set; }

        public List<AlertSubjectCreateDto> Subjects { get; set; }

        public string DisplayValue { get; set; }

        public string PagePosition { get; set; }
    }
}
