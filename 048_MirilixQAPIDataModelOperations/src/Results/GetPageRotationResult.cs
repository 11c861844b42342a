/*
 * Carries a page rotation as an int on top of the common job result fields; the constructor sets
 * it to 0, which is also its default value.
 */
using System.Web.Script.Serialization;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    public class GetPageRotationResult : JobResult
    {
        private int _pageRotation;
        /// <summary>
        /// Retrieves page rotation for an input file.
        /// </summary>
        public int PageRotation
        {
            get { return _pageRotation; }
            set { _pageRotation = value; }
        }

        public GetPageRotationResult()
        {
            PageRotation = 0;
        }
    }
}
