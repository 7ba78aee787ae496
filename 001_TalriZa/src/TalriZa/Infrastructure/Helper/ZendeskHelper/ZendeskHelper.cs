using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using LitJson;
using TalriZa.NLogger;
using Utilities.Common;

namespace TalriZa.Infrastructure.Helper.ZendeskHelper
{
    /// <summary>
    /// Sends feedback to the product's support desk (a Zendesk desk, which takes requests from
    /// anonymous users): the attachment is uploaded first, then the request refers to it.
    /// </summary>
    public static class ZendeskHelper
    {
        private const string SupportDeskUrl = "https://support.vendor.example/api/v2/";

        public static ZendeskError SendFeedback(string email, string userName, string description, string attachmentPath)
        {
            try
            {
                Dictionary<string, object> comment = new Dictionary<string, object> { { "body", description } };
                if (!string.IsNullOrEmpty(attachmentPath) && File.Exists(attachmentPath))
                {
                    comment["uploads"] = new[] { Upload(attachmentPath) };
                }

                Dictionary<string, object> request = new Dictionary<string, object>
                {
                    { "requester", new Dictionary<string, object> { { "name", userName }, { "email", email } } },
                    { "subject", StringConstant.DisplayedApplicationName + " feedback" },
                    { "comment", comment }
                };

                Post("requests.json", "application/json", Encoding.UTF8.GetBytes(JsonMapper.ToJson(new Dictionary<string, object> { { "request", request } })));
                return new ZendeskError(ZendeskErrorType.Success, string.Empty);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("SendFeedback failed", ex);
                return new ZendeskError(ZendeskErrorType.Failed, ex.Message);
            }
        }

        /// <summary>
        /// Uploads a file and returns the token a request names it by.
        /// </summary>
        private static string Upload(string filePath)
        {
            string response = Post("uploads.json?filename=" + Uri.EscapeDataString(Path.GetFileName(filePath)), "application/binary", File.ReadAllBytes(filePath));
            return (string)JsonMapper.ToObject(response)["upload"]["token"];
        }

        private static string Post(string address, string contentType, byte[] body)
        {
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = contentType;
                return Encoding.UTF8.GetString(client.UploadData(SupportDeskUrl + address, "POST", body));
            }
        }
    }
}
