/*
 * Carries the outcome of one HTTP call: the body text in Response and the status in statusCode.
 * Each read-only flag below tests statusCode against one specific code. ServiceClient fills both
 * fields, and callers then branch on the flags.
 */
using System.Net;

namespace LORRADEX.Core.BusinessLayer.Service
{
    public class ServiceResponse
    {
        public string Response { get; set; }
        /// <summary>
        /// Stays at its default of 0 until set. That value matches none of the flags, so a response
        /// that was never filled reads as neither valid nor any error.
        /// </summary>
        public HttpStatusCode statusCode;

        public ServiceResponse()
        {
            Response = string.Empty;
        }

        #region Http-Response-Flags

        /// <summary>
        /// Only 200 counts as valid, so a 201 or 204 reply gives false here.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return statusCode == HttpStatusCode.OK;
            }
        }

        public bool NotFound
        {
            get
            {
                return statusCode == HttpStatusCode.NotFound;
            }
        }

        public bool NotModified
        {
            get
            {
                return statusCode == HttpStatusCode.NotModified;
            }
        }

        public bool Unauthorized
        {
            get
            {
                return statusCode == HttpStatusCode.Unauthorized;
            }
        }

        public bool Forbidden
        {
            get
            {
                return statusCode == HttpStatusCode.Forbidden;
            }
        }

        public bool BadRequest
        {
            get
            {
                return statusCode == HttpStatusCode.BadRequest;
            }
        }

        public bool InternalServerError
        {
            get
            {
                return statusCode == HttpStatusCode.InternalServerError;
            }
        }
        #endregion
    }
}
