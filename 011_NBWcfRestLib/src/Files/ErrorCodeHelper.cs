/*
 * Translates internal error codes into HTTP status codes on a listener response. It uses one
 * shared instance, created when the class is first used. The table is filled once in the private
 * constructor and only read afterwards.
 */
namespace NBWcfRestLib.Files
{
    using System.Collections.Generic;
    using System.Net;
    using NBNetworkLib;

    internal class ErrorCodeHelper
    {
        #region Singleton
        private static readonly ErrorCodeHelper instance = new ErrorCodeHelper();

        public static ErrorCodeHelper Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion

        private Dictionary<ErrorCode, HttpStatusCode> ErrorCodeMap;

        private ErrorCodeHelper()
        {
            // Several codes share a status: parameter, id, offset, expiry and bad-request errors
            // all give 400, while AlreadyExists is reported as 403, like Forbidden.
            ErrorCodeMap = new Dictionary<ErrorCode, HttpStatusCode>
            {
                { ErrorCode.OK, HttpStatusCode.OK },
                { ErrorCode.InvalidParams, HttpStatusCode.BadRequest },
                { ErrorCode.InvalidId, HttpStatusCode.BadRequest },
                { ErrorCode.InvalidOffest, HttpStatusCode.BadRequest },
                { ErrorCode.Expired, HttpStatusCode.BadRequest },
                { ErrorCode.NotFound, HttpStatusCode.NotFound },
                { ErrorCode.AlreadyExists, HttpStatusCode.Forbidden },
                { ErrorCode.Forbidden, HttpStatusCode.Forbidden },
                { ErrorCode.BadRequest, HttpStatusCode.BadRequest },
                { ErrorCode.Busy, HttpStatusCode.ServiceUnavailable },
                { ErrorCode.BasePathNotSet, HttpStatusCode.ServiceUnavailable },
                { ErrorCode.TargetNoEnoughFreeSpace, HttpStatusCode.RequestEntityTooLarge },
                { ErrorCode.Unknown, HttpStatusCode.InternalServerError },
            };
        }

        public void WriteWebResponse(IListenerResponse response, ErrorCode code, string message = null)
        {
            // Any code missing from the table falls back to 500, so an unmapped code never fails
            // the lookup; only the status code is set on the response.
            if (ErrorCodeMap.ContainsKey(code))
            {
                response.StatusCode = ErrorCodeMap[code];
            }
            else
            {
                response.StatusCode = HttpStatusCode.InternalServerError;
            }
        }
    }
}
