/*
 * Plain request data for moving a markup: a user token, the ID of the markup to move, and the ID
 * of the markup it should follow, each held in a private field behind a read/write property.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Mirilix.Studio.Data
{
    public class MoveMarkupWebRequest
    {
        private string _userToken;
        private int _markupID;
        private int _afterMarkupID;
        
        public string UserToken
        {
            get { return _userToken; }
            set { _userToken = value;}
        }

        public int MarkupID
        {
            get { return _markupID; }
            set { _markupID = value; }
        }

        public int AfterMarkupID
        {
            get { return _afterMarkupID; }
            set { _afterMarkupID = value; }
        }
    }
}
