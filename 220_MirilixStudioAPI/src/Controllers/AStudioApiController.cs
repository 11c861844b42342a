using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using Mirilix.Studio.Data;
using log4net;

namespace Mirilix.Studio.API.Controllers
{
    /// <summary>
    /// Basic Studio API controller that contains shared code
    /// </summary>
    public abstract class AStudioApiController : System.Web.Http.ApiController
    {
        // Clients IP Address
        private string clientIP;
        // User agent (type of browser)
        private string userAgent;
        // URL Request
        private string requestUri;
        /// <summary>
        /// Stays null when Request is absent at Initialize; operations then receive a null
        /// Language.
        /// </summary>
        private string language;

        /// <summary>
        /// Logger
        /// </summary>
        protected readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Converts between Model and Dto objects
        /// </summary>
        protected DtoConverter dtoConverter = new DtoConverter();

        /// <summary>
        /// Initialize a new instance of the AStudioApiController class
        /// </summary>
        protected AStudioApiController()
        {
            // Fallback values used when Initialize finds no Request; Initialize overwrites them
            // otherwise, and clientIP may then become empty.
            this.clientIP = "0.0.0.0";
            this.userAgent = "Mirilix-Revu/15 Mirilix-Studio/2.0";
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="controllerContext">controller context</param>
        protected override void Initialize(System.Web.Http.Controllers.HttpControllerContext controllerContext)
        {
            base.Initialize(controllerContext);

            // Request can be null when the controller is built outside the Web API pipeline, so
            // the defaults from the constructor stand.
            if (Request != null)
            {
                this.clientIP = this.GetClientIP(Request);
                // ToString on the typed header collection gives the joined header value, or an
                // empty string when the header is absent.
                this.userAgent = Request.Headers.UserAgent.ToString();
                this.language = Request.Headers.AcceptLanguage.ToString();
                this.requestUri = Request.RequestUri.AbsoluteUri;
            }
        }

        /// <summary>
        /// Execute Studio Operation
        /// </summary>
        /// <typeparam name="TOperation">Operation type to execute</typeparam>
        /// <typeparam name="T">request type</typeparam>
        /// <param name="request">request object</param>
        /// <param name="constructorArgs">additional constructor args</param>
        /// <returns>studio response</returns>
        protected StudioResponse Execute<TOperation, T>(T request, params object[] constructorArgs) where TOperation : class, IStudioOperation
        {
            // User.Identity may be unauthenticated on AllowAnonymous actions; the operation
            // receives it as is.
            var identity = User.Identity;
            var args = new StudioOperationParams<T>
            { 
                Request = request,
                UserAgent = this.userAgent, 
                ClientIP = this.clientIP, 
                Identity = identity, 
                Language = this.language, 
                RequestUri = this.requestUri 
            };

            int errorCode;
            // The false argument and the out error code come from the operation runner; the code
            // is checked only after the response is built.
            StudioResponse response = StudioUtilities.ExecuteOperationWithParams<TOperation, StudioOperationParams<T>>(args, false, out errorCode, constructorArgs);

            // Throws an HTTP response exception for a non-success code, so callers only see a
            // response after success; the response itself can still be null.
            this.EnsureSuccessErrorCode(errorCode);

            return response;
        }

        /// <summary>
        /// Reads the address from the ASP.NET HttpContext that Web API stores under
        /// "MS_HttpContext"; under self-host or OWIN-only hosting that key is absent.
        /// </summary>
        private string GetClientIP(HttpRequestMessage request)
        {
            if (request.Properties.ContainsKey("MS_HttpContext")) 
            { 
                HttpContextWrapper httpContext = request.Properties["MS_HttpContext"] as HttpContextWrapper; 
                if (httpContext != null) 
                { 
                    string ipAddress = httpContext.Request.UserHostAddress;
                    return ipAddress; 
                } 
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets a model and file from a multipart message
        /// </summary>
        /// <typeparam name="T">Type of model to deserialize</typeparam>
        /// <param name="request">http request</param>
        /// <returns>tuple with a model and file</returns>
        protected async Task<Tuple<T, byte[]>> ReadMultipartContent<T>(System.Net.Http.HttpRequestMessage request)
        {
            // Rejects non-multipart bodies with 415 before any content is buffered.
            if (!request.Content.IsMimeMultipartContent())
            {
                throw new System.Web.Http.HttpResponseException(System.Net.HttpStatusCode.UnsupportedMediaType);
            }

            // Buffers every part in memory, so large uploads cost memory in proportion to their
            // size.
            var provider = await request.Content.ReadAsMultipartAsync();

            // Exactly two parts are required: part 0 is the model and part 1 is the file. One or
            // three parts give 415, not 400.
            if (provider.Contents.Count != 2)
            {
                throw new System.Web.Http.HttpResponseException(System.Net.HttpStatusCode.UnsupportedMediaType);
            }

            // deserialize content
            var model = await provider.Contents[0].ReadAsAsync<T>();
            // The whole file part is copied into a byte array.
            var file = await provider.Contents[1].ReadAsByteArrayAsync();

            return Tuple.Create(model, file);
        }

        /// <summary>
        /// Gets a model and file stream from a multipart message
        /// </summary>
        /// <typeparam name="T">Type of model to deserialize</typeparam>
        /// <param name="request">http request</param>
        /// <returns>tuple with a model and file stream</returns>
        protected async Task<Tuple<T, System.IO.Stream>> ReadMultipartContentStream<T>(System.Net.Http.HttpRequestMessage request)
        {
            if (!request.Content.IsMimeMultipartContent())
            {
                throw new System.Web.Http.HttpResponseException(System.Net.HttpStatusCode.UnsupportedMediaType);
            }

            var provider = await request.Content.ReadAsMultipartAsync();

            if (provider.Contents.Count != 2)
            {
                throw new System.Web.Http.HttpResponseException(System.Net.HttpStatusCode.UnsupportedMediaType);
            }

            // deserialize content
            var model = await provider.Contents[0].ReadAsAsync<T>();
            // Returns a stream over the already buffered part; the caller owns it and disposes it.
            var file = await provider.Contents[1].ReadAsStreamAsync();

            return Tuple.Create(model, file);
        }

        /// <summary>
        /// Ensures the error code is success or throws an HTTP Response Exception
        /// </summary>
        /// <param name="errorCode">db error code</param>
        protected void EnsureSuccessErrorCode(int errorCode)
        {
            // Passes this controller's logger so failures are logged under its type.
            HttpExceptionUtility.EnsureSuccessErrorCode(errorCode, this.log);
        }
    }
}
