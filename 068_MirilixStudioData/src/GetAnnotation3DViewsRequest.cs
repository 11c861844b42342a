/*
 * Carries the inputs of a request for an annotation's 3D views: the caller's user token, the
 * public session ID, the integer document ID and the AnnotationXRef value, each a plain get/set
 * property over its own private field.
 */
using System;

namespace Mirilix.Studio.Data
{
	public class GetAnnotation3DViewsRequest
	{
		String _userToken;
		String _publicSessionID;
		int _documentID;
		int _annotationXRef;

		public String UserToken
		{
			get { return _userToken; }
			set { _userToken = value; }
		}

		public String PublicSessionID
		{
			get { return _publicSessionID; }
			set { _publicSessionID = value; }
		}

		public int DocumentID
		{
			get { return _documentID; }
			set { _documentID = value; }
		}
		public int AnnotationXRef
		{
			get { return _annotationXRef; }
			set { _annotationXRef = value; }
		}
	}
}
