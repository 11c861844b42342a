/*
 * Shared static helpers for the studio data service: they build Entity Framework contexts,
 * connection strings and transaction scopes, run operations, handle XML serialization and auth
 * tokens, and look up users and projects. A WCF request enters through ExecuteOperation, which
 * collects the language, user agent, client IP and action URI from the current operation contexts
 * into StudioOperationParams. ExecuteOperationWithParams then creates the operation by reflection,
 * runs it, and may turn a collaboration response into an XML string. It maps every outcome to a
 * response plus an integer error code. Operations resolve the caller through GetUser, which takes
 * the email from an identity or from a token made by GenerateAuthToken. The only shared state is
 * the static logger and two compiled regexes.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text.RegularExpressions;
using System.Transactions;
using System.Xml;
using System.Xml.Serialization;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using Project = Mirilix.Studio.Data.EntityModel.Project;
using User = Mirilix.Studio.Data.EntityModel.User;
using Mirilix.Studio.Data.ResponseObjects;
using Newtonsoft.Json;
using log4net;
using System.Data.Entity.Core.EntityClient;
using System.Data.SqlClient;
using System.Data.Entity.Core;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio.Data
{
    public static partial class StudioUtilities
    {
        public static readonly string LicenseTokenName = Demeanor.StringEncryptor.ᐁ("ᒵᓒᓌᓎᓗᓜᓎᒽᓘᓔᓎᓗ");

        /// <summary>
        /// Every helper here logs through this logger; the debug paths check IsDebugEnabled first,
        /// so message formatting is skipped when debug is off.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// IgnorePatternWhitespace means the spaces and line breaks inside the pattern are layout,
        /// not literal text; ParseUserAgentToProductTokens reads three named groups from each
        /// match.
        /// </summary>
        private static readonly Regex m_userAgentProductRegex = new Regex(Demeanor.StringEncryptor.ᐁ(@"ᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒑᒨᒥᓙᓛᓘᓍᓞᓌᓝᒽᓘᓔᓎᓗᒧᒉᓄᓊᒖᓣᒪᒖᓃᒙᒖᒢᓈᓅᒖᒗᓆᒔᒒᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒘᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒑᒨᒥᓙᓛᓘᓍᓞᓌᓝᒿᓎᓛᓜᓒᓘᓗᒧᒉᓄᓊᒖᓣᒪᒖᓃᒙᒖᒢᓈᓅᒖᒗᓆᒔᒒᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒑᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᓅᓜᒓᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᓅᒑᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒑᒨᒥᓌᓘᓖᓖᓎᓗᓝᒧᒉᓄᓇᒒᓆᒓᒒᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᓅᒒᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒒᒨᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉ"), RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        private static readonly Regex m_userAgentCommentRegex = new Regex(Demeanor.StringEncryptor.ᐁ(@"ᑶᑳᑲᑲᑲᑲᑲᓇᑶᑳᑲᑲᑲᑲᑲᑲᒑᓄᒙᒖᒢᓆᓤᒜᓦᒒᑶᑳᑲᑲᑲᑲᑲᑲᓄᒖᒗᒉᓆᒨᑶᑳᑲᑲᑲᑲᑲᑲᒑᓄᒙᒖᒢᓆᓤᒜᓦᒒᑶᑳᑲᑲᑲᑲᑲᑲᓄᒖᒗᒉᓆᒨᑶᑳᑲᑲᑲᑲᑲᑲᒑᓄᒙᒖᒢᓆᓤᒜᓦᒒᑶᑳᑲᑲᑲᑲᑲᒍᑶᑳᑲᑲᑲᑲ"), RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// The result is simply 24 hours after now, with no alignment to a fixed hour: a call at
        /// 13:05 UTC yields 13:05 UTC the next day.
        /// </summary>
        public static DateTime GetNextDirectorySyncTime()
        {
            // Needs to run once a day
            DateTime nextDirectorySyncTime = DateTime.UtcNow.AddDays(1);
            return nextDirectorySyncTime;
        }

        /// <summary>
        /// Each call returns a new context that the caller owns and must dispose; when debug
        /// logging is on, the database log callback sends each message to log4net trimmed, dropping
        /// messages that are blank after trimming.
        /// </summary>
        public static StudioDbContext CreateStudioDbContext()
        {
            StudioDbContext dbContext = new StudioDbContext(GetStudioDBConnectionString());
            if (m_log.IsDebugEnabled)
            {
                dbContext.Database.Log = message =>
                {
                    message = message.Trim();
                    if (!string.IsNullOrEmpty(message))
                    {
                        m_log.Debug(message);
                    }
                };
            }

            return dbContext;
        }

        /// <summary>
        /// The metadata and provider parts are fixed, and only the provider connection string comes
        /// from the cached settings; the string is rebuilt on every call.
        /// </summary>
        public static string GetStudioDBConnectionString()
        {
            EntityConnectionStringBuilder entityBuilder = new EntityConnectionStringBuilder();

            entityBuilder.Metadata = Demeanor.StringEncryptor.ᐁ("ᓛᓎᓜᒣᒘᒘᒓᒘᒼᓝᓞᓍᓒᓘᒮᓗᓝᓒᓝᓢᒶᓘᓍᓎᓕᒗᓌᓜᓍᓕᓥᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᓛᓎᓜᒣᒘᒘᒓᒘᒼᓝᓞᓍᓒᓘᒮᓗᓝᓒᓝᓢᒶᓘᓍᓎᓕᒗᓜᓜᓍᓕᓥᑶᑳᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᓛᓎᓜᒣᒘᒘᒓᒘᒼᓝᓞᓍᓒᓘᒮᓗᓝᓒᓝᓢᒶᓘᓍᓎᓕᒗᓖᓜᓕ");
            entityBuilder.Provider = Demeanor.StringEncryptor.ᐁ("ᒼᓢᓜᓝᓎᓖᒗᒭᓊᓝᓊᒗᒼᓚᓕᒬᓕᓒᓎᓗᓝ");
            entityBuilder.ProviderConnectionString = Settings.GetFromCache().ConnectionString;

            return entityBuilder.ToString();
        }

        public static TransactionScope CreateTransactionScope()
        {
            return CreateTransactionScope(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// Required joins an ambient transaction when one exists and otherwise starts a new one;
        /// the caller must call Complete before disposing the scope, or the work is rolled back.
        /// </summary>
        public static TransactionScope CreateTransactionScope(IsolationLevel isolationLevel)
        {
            var transactionOptions = new TransactionOptions();
            transactionOptions.IsolationLevel = isolationLevel;

            transactionOptions.Timeout = TimeSpan.MaxValue;

            return new TransactionScope(TransactionScopeOption.Required, transactionOptions);
        }
        
        public static StudioResponse ExecuteOperationWithParams<TOperation, TOperationParams>(TOperationParams opParams, out int errorCode, params object[] constructorArgs)
            where TOperation : class, IStudioOperation, IDisposable
        {
            // This overload always asks for collaboration responses to be serialized to XML.
            return ExecuteOperationWithParams<TOperation, TOperationParams>(opParams, true, out errorCode, constructorArgs);
        }

        /// <summary>
        /// Error codes: 0 when Execute returns normally, the StudioException's ErrorCode when one
        /// is thrown, and 99998 for any other exception; in both failure cases the method returns
        /// null. The operation is disposed in finally on every path where it was created.
        /// </summary>
        public static StudioResponse ExecuteOperationWithParams<TOperation, TOperationParams>(TOperationParams opParams, bool serializeResponse, out int errorCode, params object[] constructorArgs)
            where TOperation : class, IStudioOperation, IDisposable
        {
            TOperation operation = null;

            try
            {
                errorCode = 0;

                // opParams always becomes the first constructor argument: with constructorArgs
                // {ctx, 5} the array is {opParams, ctx, 5}, so TOperation needs a public
                // constructor taking those types in that order. A constructor exception arrives
                // wrapped in TargetInvocationException, so it lands in the general handler with
                // code 99998 and no metadata.
                object[] allConstructorArgs = new object[] { opParams }.Concat(constructorArgs).ToArray();
                operation = (TOperation)Activator.CreateInstance(typeof(TOperation), allConstructorArgs);

                try
                {
                    StudioResponse opResponse = operation.Execute();

                    // The response can either be return to service container as a MirilixCollaborationResponse object,
                    // to be serialized. Or it can be serialized here to xml into a string object, and be returned to
                    // the service container as response. The latter case is where we just want to serializeResponse.

                    BasicStudioResponse<MirilixCollaborationResponse> basicStudioResponse = opResponse as BasicStudioResponse<MirilixCollaborationResponse>;
                    // Any other response type passes through unchanged even when serializeResponse
                    // is true; the "as" test also matches subclasses of the collaboration response
                    // type.
                    if (serializeResponse && basicStudioResponse != null)
                    {
                        string mirilixCollaborationResponseXml = SerializeObjectToXml(basicStudioResponse.Value);
                        opResponse = new BasicStudioResponse<string>(mirilixCollaborationResponseXml);
                    }

                    return opResponse;
                }
                catch (Exception)
                {
                    // OnError runs only for failures in Execute or serialization, not in
                    // construction; the bare throw keeps the stack trace for the outer handlers,
                    // but an exception thrown by OnError itself replaces the original.
                    operation.OnError();

                    // Send exception again to be handled by caller
                    throw;
                }
            }
            catch (StudioException se)
            {
                // The exception is written at Error level, but only when debug logging is enabled,
                // so StudioExceptions are not logged under normal settings.
                if (m_log.IsDebugEnabled)
                {
                    m_log.Error(Demeanor.StringEncryptor.ᐁ("ᒸᓙᓎᓛᓊᓝᓒᓘᓗᒉᓎᓡᓌᓎᓙᓝᓒᓘᓗ"), se);
                }

                errorCode = se.ErrorCode;

                return null;
            }
            catch (Exception exception)
            {
                string requestJSON = null;

                // Capturing the request is best effort: any failure while reading or serializing
                // it is swallowed so the exception is still logged, and the JSON is cut to its
                // first 2000 characters.
                try
                {
                    if (operation != null)
                    {
                        object requestToSerialize = operation.RequestForSerialization;
                        requestJSON = JsonConvert.SerializeObject(requestToSerialize);
                        if (requestJSON.Length > 2000) requestJSON = requestJSON.Substring(0, 2000);
                    }
                }
                catch
                {
                }

                IStudioOperationMetadata opMetadata = operation == null ? null : operation.Metadata;

                LogException(exception, opMetadata, requestJSON);

                // 99998 is the single code for every exception that is not a StudioException.
                errorCode = 99998;

                return null;
            }
            finally
            {
                if (operation != null)
                {
                    operation.Dispose();
                }
            }
        }

        /// <summary>
        /// Must run inside a WCF call, because WebOperationContext.Current and
        /// OperationContext.Current are dereferenced without null checks; the language keeps its
        /// fixed default unless the header below parses.
        /// </summary>
        public static StudioResponse ExecuteOperation<TOperation, TRequest>(TRequest request, out int errorCode, params object[] constructorArgs)
            where TOperation : class, IStudioOperation, IDisposable
        {
            string language = Demeanor.StringEncryptor.ᐁ("ᒮᒷ");

            string[] headerKeys = WebOperationContext.Current.IncomingRequest.Headers.AllKeys;
            // Header names are compared in lower case, so differently cased forms of the header
            // are detected.
            if (headerKeys.Any(key => key.ToLower() == Demeanor.StringEncryptor.ᐁ("ᒪᓌᓌᓎᓙᓝᒖᒵᓊᓗᓐᓞᓊᓐᓎ")))
            {
                string csiHeader = WebOperationContext.Current.IncomingRequest.Headers[Demeanor.StringEncryptor.ᐁ("ᒪᓌᓌᓎᓙᓝᒖᒵᓊᓗᓐᓞᓊᓐᓎ")];
                try
                {
                    // Only the first token counts: "fr-CA,fr;q=0.8" splits on ',' and ';' to
                    // "fr-CA", which gives "fr" and then "FR". An unknown culture name throws
                    // CultureNotFoundException, an ArgumentException, so the default stays.
                    language = new CultureInfo(csiHeader.Split(',', ';')[0].Trim()).TwoLetterISOLanguageName.ToUpper();
                }
                catch (ArgumentException)
                {
                }
            }

            // Get the current action (requestUri is preferred, but its been empty sometimes).
            string requestUri = OperationContext.Current.IncomingMessageHeaders.Action;

            try
            {
                // When the Action header is empty, the To URI is used instead; any exception in
                // that fallback is swallowed, leaving the empty or null Action value in place.
                if (string.IsNullOrEmpty(requestUri))
                {
                    requestUri = OperationContext.Current.IncomingMessageHeaders.To.OriginalString;
                }
            }
            catch { }

            // A fixed user-agent string is substituted when the request sends none, so UserAgent
            // is never null downstream.
            StudioOperationParams<TRequest> opParams = new StudioOperationParams<TRequest>
            {
                Request = request,
                Language = language,
                UserAgent = WebOperationContext.Current.IncomingRequest.UserAgent
                          ?? Demeanor.StringEncryptor.ᐁ("ᒫᓕᓞᓎᓋᓎᓊᓖᒖᒼᓝᓞᓍᓒᓘᒘᒚᒗᒙ"),

                // Note: The address returned from the service reference will be the end user address
                // when the service container layer is put in between the user and the service:
                ClientIP = (OperationContext.Current.IncomingMessageProperties
                            [RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty).Address,

                RequestUri = requestUri
            };

            return ExecuteOperationWithParams<TOperation, StudioOperationParams<TRequest>>(opParams, out errorCode, constructorArgs);
        }

        /// <summary>
        /// Keys are product tokens and the last match wins: for "A/1 B/2 A/3", A maps to the spec
        /// with version 3. An empty string yields an empty dictionary.
        /// </summary>
        public static IDictionary<string, UserAgentProductSpec> ParseUserAgentToProductTokens(string userAgent)
        {
            Dictionary<string, UserAgentProductSpec> productToVersionPair = new Dictionary<string, UserAgentProductSpec>();

            foreach (Match match in m_userAgentProductRegex.Matches(userAgent))
            {
                UserAgentProductSpec userAgentSpec = new UserAgentProductSpec
                {
                    ProductToken = match.Groups[Demeanor.StringEncryptor.ᐁ("ᓙᓛᓘᓍᓞᓌᓝᒽᓘᓔᓎᓗ")].Value,
                    VersionToken = match.Groups[Demeanor.StringEncryptor.ᐁ("ᓙᓛᓘᓍᓞᓌᓝᒿᓎᓛᓜᓒᓘᓗ")].Value,
                    CommentToken = match.Groups[Demeanor.StringEncryptor.ᐁ("ᓌᓘᓖᓖᓎᓗᓝ")].Value
                };

                productToVersionPair[userAgentSpec.ProductToken] = userAgentSpec;
            }

            return productToVersionPair;
        }

        public static bool ParseVersionFromUserAgent(string userAgent, out StudioServerVersions studioVersion)
        {
            UserAgentSpec userAgentSpec = new UserAgentSpec(userAgent);
            IUserAgentParser parser = UserAgentParserFactory.CreateInstance();
            // The version comes from the factory-created parser, and the method returns true on
            // every path that does not throw.
            studioVersion = parser.ParseToStudioVersion(userAgent);

            return (true);
        }

        /// <summary>
        /// Logging must never raise: all errors inside are swallowed. Null metadata logs empty
        /// strings for IP, agent and URI, and extraInfo selects the format template with a fourth
        /// placeholder.
        /// </summary>
        public static void LogException(Exception e, IStudioOperationMetadata metadata, string extraInfo = null)
        {
            try
            {
                // Null metadata is not erroneous (some incorrect requests would legitimately arrive here)
                string clientIP = metadata != null ? metadata.ClientIP : string.Empty;
                string userAgent = metadata != null ? metadata.UserAgent : string.Empty;
                string requestUri = metadata != null ? metadata.RequestUri : string.Empty;

                string msg;
                if (extraInfo != null)
                {
                    msg = string.Format(Demeanor.StringEncryptor.ᐁ("ᒬᓕᓒᓎᓗᓝᒉᒲᒹᒣᒉᒉᓤᒙᓦᑳᒶᓎᓝᓑᓘᓍᒣᒉᒉᓤᒚᓦᑳᒾᓜᓎᓛᒉᒪᓐᓎᓗᓝᒣᒉᒉᓤᒛᓦᑳᒮᓡᓝᓛᓊᒉᒲᓗᓏᓘᒣᒉᒉᓤᒜᓦ"),
                        clientIP, requestUri, userAgent, extraInfo);
                }
                else
                {
                    msg = string.Format(Demeanor.StringEncryptor.ᐁ("ᒬᓕᓒᓎᓗᓝᒉᒲᒹᒣᒉᒉᓤᒙᓦᑳᒶᓎᓝᓑᓘᓍᒣᒉᒉᓤᒚᓦᑳᒾᓜᓎᓛᒉᒪᓐᓎᓗᓝᒣᒉᒉᓤᒛᓦ"),
                        clientIP, requestUri, userAgent);
                }

                m_log.Error(msg, e);
            }
            catch
            {
            }
        }

        public static string SerializeObjectToXml(object o)
        {
            // The XmlWriter is disposed before sw.ToString() runs, which flushes buffered output
            // into the StringWriter; reading earlier could return truncated XML.
            using (StringWriter sw = new StringWriter())
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add(Demeanor.StringEncryptor.ᐁ(""), Demeanor.StringEncryptor.ᐁ(""));

                // The XML declaration is omitted, so the string starts directly at the root
                // element.
                XmlWriterSettings xmlSettings = new XmlWriterSettings { OmitXmlDeclaration = true };
                using (XmlWriter xmlWriter = XmlWriter.Create(sw, xmlSettings))
                {
                    // The serializer is built from the runtime type of o, not the static type, so
                    // derived types serialize with their own members; a null o throws here.
                    XmlSerializer xmlSerializer = new XmlSerializer(o.GetType());
                    xmlSerializer.Serialize(xmlWriter, o, ns);
                }

                return sw.ToString();
            }
        }

        /// <summary>
        /// DTDs are ignored and no resolver is set, so no external entities are loaded while
        /// reading; "as T" yields null when the deserialized object is not a T.
        /// </summary>
        public static T DeserializeObjectFromXML<T>(string s) where T : class
        {
            using (StringReader st = new StringReader(s))
            using (XmlReader xmlReader = XmlReader.Create(st, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                return new XmlSerializer(typeof(T)).Deserialize(xmlReader) as T;
            }
        }

        /// <summary>
        /// The token expires 30 minutes after it is made, for example created at 10:00 UTC,
        /// expiring at 10:30 UTC; both times come from separate UtcNow reads.
        /// </summary>
        public static string GenerateAuthToken(User user, string clientIP, string userAgent)
        {
            AuthTokenContent tokenContent = new AuthTokenContent { UserEmail = user.Email, ClientIP = clientIP, UserAgent = userAgent };

            tokenContent.Created = DateTime.UtcNow;
            tokenContent.Expiration = DateTime.UtcNow.AddMinutes(30);

            Token<AuthTokenContent> authTokenHeaderToken = new Token<AuthTokenContent>(tokenContent);

            return authTokenHeaderToken.Serialize();
        }

        /// <summary>
        /// Shared by GetUser. A token that fails Valid() is logged as JSON and rejected with 12011;
        /// an expired token gets the same code.
        /// </summary>
        private static string GetEmailFromAuthToken(string serializedAuthToken, StudioServerVersions serverVersion)
        {
            Token<AuthTokenContent> authTokenHeaderToken = new Token<AuthTokenContent>(serializedAuthToken);
            AuthTokenContent authTokenHeader = authTokenHeaderToken.obj;
            if (!authTokenHeaderToken.Valid())
            {
                string json = JsonConvert.SerializeObject(authTokenHeaderToken);

                m_log.ErrorFormat(Demeanor.StringEncryptor.ᐁ("ᒽᓘᓔᓎᓗᒉᓒᓜᒉᓒᓗᓟᓊᓕᓒᓍᒗᒉᒽᓘᓔᓎᓗᒣᒉᓤᒙᓦᒕᒉᒭᓒᓐᓎᓜᓝᒣᒉᓤᒚᓦ"),
                    json, string.Empty);

                throw new StudioException(12011);
            }

            // Expiration is checked for every server version except Version1_0, so a Version1_0
            // client's valid token is accepted past its expiry time.
            if (serverVersion != StudioServerVersions.Version1_0 && DateTime.UtcNow > authTokenHeader.Expiration)
            {
                throw new StudioException(12011);
            }

            string userEmail = authTokenHeader.UserEmail;

            return userEmail;
        }

        public static User GetUser(StudioDbContext dbContext, string authToken, System.Security.Principal.IIdentity identity, 
                                   StudioServerVersions clientStudioVersion)
        {
            string userEmail;

            // A non-null identity takes precedence, and its Name is used as the email without
            // consulting the auth token.
            if (identity != null)
            {
                userEmail = identity.Name;
                if (m_log.IsDebugEnabled)
                {
                    m_log.DebugFormat(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓒᓗᓐᒉᓒᓖᓙᓕᓒᓌᓒᓝᒉᓒᓍᓎᓗᓝᓒᓝᓢᒣᒉᓤᒙᓦ"), userEmail);
                }
            }
            else
            {
                userEmail = GetEmailFromAuthToken(authToken, clientStudioVersion);
                if (m_log.IsDebugEnabled)
                {
                    m_log.DebugFormat(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓒᓗᓐᒉᓒᓍᓎᓗᓝᓒᓝᓢᒉᓏᓛᓘᓖᒉᓊᓞᓝᓑᒉᓝᓘᓔᓎᓗᒣᒉᓤᒙᓦ"), userEmail);
                }
            }

            // The one that calls this function should already have a db lock on the user entry
            // that was retrieved based on the email, so there is not need to do it again.
            User user = dbContext.Users.FirstOrDefault(u => u.Email == userEmail);
            // An email with no matching user, including one from a valid token, is rejected with
            // 12001.
            if (user == null)
            {
                throw new StudioException(12001);
            }

            return user;
        }

        public static User GetUserFromEmail(StudioDbContext dbContext, string userEmail)
        {
            // Throwing counterpart of TryGetUserFromEmail, using the same 12001 code as GetUser.
            User user = TryGetUserFromEmail(dbContext, userEmail);
            if (user == null)
            {
                throw new StudioException(12001);
            }

            return user;
        }

        public static User TryGetUserFromEmail(StudioDbContext dbContext, string userEmail)
        {
            // Returns null when no user matches, leaving the decision to the caller.
            User user = dbContext.Users.Where(u => u.Email == userEmail).FirstOrDefault();

            return user;
        }

        public static void CheckAccountValidation(StudioDbContext dbContext, User user)
        {
            // Only accounts whose email is not yet validated are checked; a ValidationDays setting
            // of zero or less turns the check off.
            if (user.EmailValidated == 0)
            {
                Settings serverSettings = Settings.GetFromCache();
                int daysToValidate = serverSettings.StudioService.ValidationDays;
                TimeSpan secondsPastAccountCreation = DateTime.UtcNow.Subtract(user.Created);

                // This account has been allowed validationDays to verify their account before they are asked to validate
                if ((daysToValidate > 0) && (secondsPastAccountCreation.Days > daysToValidate))
                {
                    SendValidateAccountEmail(dbContext, user);

                    throw new StudioException(12004);
                }
            }
        }

        public static void CheckAccountStatus(StudioDbContext dbContext, User user)
        {
            // Suspended accounts fail with 12008 and get no email; Closed accounts get a recovery
            // email queued and then fail with 12009; every other status passes.
            if (user.UserStatus == UserStatus.Suspended)
            {
                throw new StudioException(12008);
            }
            else if (user.UserStatus == UserStatus.Closed)
            {
                SendRecoverAccountEmail(dbContext, user);

                throw new StudioException(12009);
            }
        }

        private static void SendValidateAccountEmail(StudioDbContext dbContext, User user)
        {
            // The validation key is generated for the AccountValidation action, so the link in
            // this email is tied to that action rather than to recovery.
            Dictionary<string, string> emailTokens = new Dictionary<string, string>()
            {
                {Demeanor.StringEncryptor.ᐁ("ᓎᓖᓊᓒᓕ"), user.Email},
                {Demeanor.StringEncryptor.ᐁ("ᓟᓊᓕᓒᓍᓊᓝᓒᓘᓗᓔᓎᓢ"), StudioUtilities.GenerateValidationKey(user, EmailAction.AccountValidation)},
            };

            EmailDispatcher.QueueEmail(Demeanor.StringEncryptor.ᐁ("ᒮᓖᓊᓒᓕᒿᓊᓕᓒᓍᓊᓝᓒᓘᓗ"), user.Email, -1, -1, emailTokens);
        }

        public static void SendRecoverAccountEmail(StudioDbContext dbContext, User user)
        {
            // Unlike the validation email, this one also carries the user's stored Token, and its
            // key is generated for AccountRecovery.
            Dictionary<string, string> emailTokens = new Dictionary<string, string>()
            {
                {Demeanor.StringEncryptor.ᐁ("ᓎᓖᓊᓒᓕ"), user.Email},
                {Demeanor.StringEncryptor.ᐁ("ᓟᓊᓕᓒᓍᓊᓝᓒᓘᓗᓔᓎᓢ"), GenerateValidationKey(user, EmailAction.AccountRecovery)},
                {Demeanor.StringEncryptor.ᐁ("ᓝᓘᓔᓎᓗ"), user.Token},
            };

            EmailDispatcher.QueueEmail(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓌᓘᓟᓎᓛᒪᓌᓌᓘᓞᓗᓝ"), user.Email, -1, -1, emailTokens);
        }

        public static Project GetProject(StudioDbContext dbContext, string publicProjectID)
        {
            // Deleted projects are filtered in the query, so a deleted project gives the same
            // 22000 error as a nonexistent one.
            Project project =
                dbContext.Projects.Where(p => p.PublicID == publicProjectID &&
                                              p.Status != (int)ProjectStatus.Deleted).FirstOrDefault();

            if (project == null)
            {
                throw new StudioException(22000);
            }

            return project;
        }
    }
}
