/*
 * Extends the common job result with one string, FilePropertyValue; with no constructor it stays
 * null until assigned, unlike the list-based results that start empty.
 */
using System.Web.Script.Serialization;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    public class GetFilePropertyResult : JobResult
    {
        /// <summary>
        /// The Value of the FileProperty
        /// </summary>
        private string _filePropertyValue;
        public string FilePropertyValue
        {
            get { return _filePropertyValue; }
            set { _filePropertyValue = value; }
        }

    }

    
}
