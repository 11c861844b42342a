using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.IO;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    public class GetFilePropertyListResult : JobResult
    {
        /// <summary>
        /// A List of All File Keys found in the file
        /// If nothing is found, this this list is empty.
        /// </summary>
        private List<string> _fileProperties;
        public List<string> FileProperties
        {
            get { return _fileProperties; }
            set { _fileProperties = value; }
        }

        public GetFilePropertyListResult()
        {
            // Starts empty so a file with no properties gives an empty list, not null.
            FileProperties = new List<string>();
        }
    }

    public class GetUserNameResult : JobResult
    {
        /// <summary>
        /// Holds the user name returned by the job; it stays null when none is set.
        /// </summary>
        private String _userName;
        public String UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
    }
}
