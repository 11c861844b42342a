/*
 * A value type holding one Active string and a List of Document strings.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
    public struct SessionPersistentDocumentState
    {
        public string Active;
        public List<string> Document;
    };
}
