/*
 * Holds one markup's data from a job result: a markup id plus a list of MarkupProperty entries,
 * each pairing a MarkupPropertyName with a string value and a separate string name.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Mirilix.Q.API.DataModel.Operations.Base;
using Mirilix.Q.API.DataModel.Operations.ScriptTasks;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    public class MarkupProperty
    {
        private MarkupPropertyName _name;
        public MarkupPropertyName Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _value;
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Set independently of Name; nothing here keeps the two in step.
        /// </summary>
        private string _nameAsString;
        public string NameAsString
        {
            get { return _nameAsString; }
            set { _nameAsString = value; }
        }
    }

    public class GetMarkupResult : JobResult
    {
        private List<MarkupProperty> _markupProperties;
        public List<MarkupProperty> MarkupProperties
        {
            get { return _markupProperties; }
            // The setter is protected, so outside code can change the list's contents but cannot
            // replace the list.
            protected set { _markupProperties = value; }
        }

        private string _markupId;
        public string MarkupId
        {
            get { return _markupId; }
            set { _markupId = value; }
        }

        public GetMarkupResult()
        {
            MarkupProperties = new List<MarkupProperty>();
            // Starts as an empty string rather than null, so it can be read before any id is
            // assigned.
            MarkupId = string.Empty;
        }
    }
}
