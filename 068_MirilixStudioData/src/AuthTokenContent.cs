using System;
using Newtonsoft.Json;

namespace Mirilix.Studio.Data {
    /// <summary>
    /// This is the actual serialized content of the access token.
    /// </summary>
    [Serializable]
    class AuthTokenContent
    {
        /// <summary>
        /// These fields are what gets serialized into the token, so renaming a property changes the
        /// token format.
        /// </summary>
        public string UserEmail { get; set; }
        public string ClientIP { get; set; }
        public string UserAgent { get; set; }
        public DateTime Created { get; set; }
        public DateTime Expiration { get; set; }

    }
}
