using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using NBWcfRestLib;
using NBWcfRestLib.Files;
using NBWcfRestLib.WifiControl;
using Xunit;

namespace TalriZa.Tests.NBWcfRestLib
{
    /// <summary>
    /// Starts the Wi-Fi file service as NBService does, on a free local port, with its target path
    /// setting pointed at a temp folder.
    /// </summary>
    public class FileTransferServiceFixture : IDisposable
    {
        private readonly FileTransferService _service;

        public string TargetPath { get; private set; }

        public string BaseAddress { get; private set; }

        public FileTransferServiceFixture()
        {
            TargetPath = Path.Combine(Path.GetTempPath(), "wifitarget-" + Guid.NewGuid().ToString("N"));
            FileTransferService.SetTargetPath(TargetPath);

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            _service = new FileTransferService(port);
            _service.Start();
            BaseAddress = "http://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            _service.Close();
            Directory.Delete(TargetPath, true);
        }
    }

    [Collection("WifiService")]
    public class FileTransferServiceTests : IClassFixture<FileTransferServiceFixture>
    {
        private readonly FileTransferServiceFixture _fixture;

        public FileTransferServiceTests(FileTransferServiceFixture fixture)
        {
            _fixture = fixture;
        }

        private HttpStatusCode Send(string method, string pathAndQuery, string body, out string answer)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_fixture.BaseAddress + pathAndQuery);
            request.Method = method;
            request.Proxy = null;
            if (method == "POST")
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                request.ContentLength = bytes.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                response = (HttpWebResponse)ex.Response;
            }

            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                answer = reader.ReadToEnd();
                return response.StatusCode;
            }
        }

        private string Post(string pathAndQuery, string body)
        {
            string answer;
            Assert.Equal(HttpStatusCode.OK, Send("POST", pathAndQuery, body, out answer));
            return answer;
        }

        private string Get(string pathAndQuery)
        {
            string answer;
            Assert.Equal(HttpStatusCode.OK, Send("GET", pathAndQuery, null, out answer));
            return answer;
        }

        private string CreateDevice(string name)
        {
            Post("create_device", "{\"device_name\":\"" + name + "\"}");
            return Path.Combine(_fixture.TargetPath, name);
        }

        [Fact]
        public void ServiceAndTargetInfoAnswerOnGetAndPost()
        {
            Assert.Contains("\"max_chunk_size\":4194304", Get("get_service_info"));
            Assert.Contains("\"service_post_supported\":true", Post("get_service_info", ""));
            Assert.Contains("\"available_free_space\":", Get("get_target_info"));
            Assert.Contains("\"total_space\":", Post("get_target_info", ""));
        }

        [Fact]
        public void SetConnectionStateRecordsTheDeviceAndRejectsAnUnhandledState()
        {
            string answer = Post("set_connection_state", "{\"device_name\":\"phone-1\",\"device_model\":\"m1\",\"device_state\":\"StateIsConnnected\"}");

            Assert.Contains("\"device_name\":\"phone-1\"", answer);
            Assert.Equal(WifiDeviceState.StateIsConnnected, WifiStatus.Instance.GetDeviceState("phone-1", "m1"));

            Assert.Equal(HttpStatusCode.BadRequest, Send("POST", "set_connection_state",
                "{\"device_name\":\"phone-1\",\"device_model\":\"m1\",\"device_state\":\"StateIsMonitoring\"}", out answer));
        }

        [Fact]
        public void DevicesAreCreatedListedAndDeleted()
        {
            string answer;
            string devicePath = CreateDevice("devices-1");

            Assert.True(Directory.Exists(devicePath));
            Assert.Contains("{\"Name\":\"devices-1\"}", Get("get_devices"));
            Assert.Equal(HttpStatusCode.Forbidden, Send("POST", "create_device", "{\"device_name\":\"devices-1\"}", out answer));

            Assert.Contains("devices-1", Post("delete_device", "{\"device_name\":\"devices-1\"}"));
            Assert.False(Directory.Exists(devicePath));
        }

        [Fact]
        public void UploadedFileIsDownloadedByGetAndPost()
        {
            string answer;
            string devicePath = CreateDevice("transfer-1");

            Post("file?device_name=transfer-1&path=docs/a.txt", "hello");

            Assert.Equal("hello", File.ReadAllText(Path.Combine(devicePath, "docs", "a.txt")));
            Assert.Equal("hello", Get("file?device_name=transfer-1&path=docs/a.txt"));
            Assert.Equal("hello", Post("download", "{\"device_name\":\"transfer-1\",\"path\":\"docs/a.txt\"}"));

            Assert.Equal(HttpStatusCode.NotFound, Send("GET", "file?device_name=no-such-device&path=docs/a.txt", null, out answer));
            Assert.Equal(HttpStatusCode.BadRequest, Send("GET", "file?device_name=transfer-1&path=", null, out answer));
        }

        [Fact]
        public void ChunksAreAppendedByOffsetAndCommittedToThePath()
        {
            string answer;
            string devicePath = CreateDevice("chunks-1");

            string first = Post("chunked_upload?upload_id=&offset=0", "abc");
            Assert.Contains("\"offset\":3", first);
            string uploadId = first.Substring(first.IndexOf("\"upload_id\":\"") + 13, 32);

            Assert.Equal(HttpStatusCode.BadRequest, Send("POST", "chunked_upload?upload_id=" + uploadId + "&offset=1", "x", out answer));
            Assert.Contains("\"offset\":6", Post("chunked_upload?upload_id=" + uploadId + "&offset=3", "def"));

            Post("commit_chunked_upload", "{\"device_name\":\"chunks-1\",\"path\":\"big.bin\",\"upload_id\":\"" + uploadId + "\"}");

            Assert.Equal("abcdef", File.ReadAllText(Path.Combine(devicePath, "big.bin")));
            Assert.Equal(HttpStatusCode.BadRequest, Send("POST", "chunked_upload?upload_id=" + uploadId + "&offset=6", "g", out answer));
        }

        [Fact]
        public void ACommitOntoAnExistingFileAnswersAnError()
        {
            string answer;
            string devicePath = CreateDevice("chunks-3");
            File.WriteAllText(Path.Combine(devicePath, "big.bin"), "old");

            string first = Post("chunked_upload?upload_id=&offset=0", "new");
            string uploadId = first.Substring(first.IndexOf("\"upload_id\":\"") + 13, 32);
            Assert.Equal(HttpStatusCode.InternalServerError, Send("POST", "commit_chunked_upload", "{\"device_name\":\"chunks-3\",\"path\":\"big.bin\",\"upload_id\":\"" + uploadId + "\"}", out answer));

            Assert.DoesNotContain("\"bytes\"", answer);
            Assert.Equal("old", File.ReadAllText(Path.Combine(devicePath, "big.bin")));
        }

        [Fact]
        public void AChunkLongerThanOneReadIsStoredWhole()
        {
            string devicePath = CreateDevice("chunks-2");
            string body = new string('x', 1024 * 1024);

            string first = Post("chunked_upload?upload_id=&offset=0", body);
            Assert.Contains("\"offset\":" + body.Length, first);
            string uploadId = first.Substring(first.IndexOf("\"upload_id\":\"") + 13, 32);
            Post("commit_chunked_upload", "{\"device_name\":\"chunks-2\",\"path\":\"big.bin\",\"upload_id\":\"" + uploadId + "\"}");

            Assert.Equal(body.Length, new FileInfo(Path.Combine(devicePath, "big.bin")).Length);
        }

        [Fact]
        public void AFileOpenForReadingElsewhereIsDownloaded()
        {
            string devicePath = CreateDevice("shared-1");
            string file = Path.Combine(devicePath, "a.txt");
            File.WriteAllText(file, "shared");

            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Equal("shared", Get("file?device_name=shared-1&path=a.txt"));
                Assert.Equal("shared", Post("download", "{\"device_name\":\"shared-1\",\"path\":\"a.txt\"}"));
            }
        }

        [Fact]
        public void MetadataDescribesOneFileAndListsAFolder()
        {
            string devicePath = CreateDevice("meta-1");
            File.WriteAllText(Path.Combine(devicePath, "a.txt"), "12345");
            Directory.CreateDirectory(Path.Combine(devicePath, "sub"));

            string file = Get("metadata?device_name=meta-1&path=a.txt");
            Assert.Contains("\"bytes\":5", file);
            Assert.Contains("\"is_dir\":false", file);

            string folder = Post("metadata", "{\"device_name\":\"meta-1\",\"path\":\"\",\"list\":\"true\"}");
            Assert.StartsWith("{", folder);
            Assert.Contains("\"is_dir\":true", folder);
            Assert.Contains("\"path\":\"a.txt\"", folder);
            Assert.Contains("\"path\":\"sub\"", folder);
        }

        [Fact]
        public void FileOperationsCopyMoveDeleteAndCreate()
        {
            string answer;
            string devicePath = CreateDevice("ops-1");
            File.WriteAllText(Path.Combine(devicePath, "a.txt"), "data");

            Assert.Contains("\"path\":\"b.txt\"", Post("fileops/copy", "{\"device_name\":\"ops-1\",\"from_path\":\"a.txt\",\"to_path\":\"b.txt\"}"));
            Assert.Equal(HttpStatusCode.Forbidden, Send("POST", "fileops/copy", "{\"device_name\":\"ops-1\",\"from_path\":\"a.txt\",\"to_path\":\"b.txt\"}", out answer));
            Post("fileops/move", "{\"device_name\":\"ops-1\",\"from_path\":\"b.txt\",\"to_path\":\"c.txt\"}");
            Assert.Equal(HttpStatusCode.NotFound, Send("POST", "fileops/move", "{\"device_name\":\"ops-1\",\"from_path\":\"b.txt\",\"to_path\":\"d.txt\"}", out answer));
            Post("fileops/delete", "{\"device_name\":\"ops-1\",\"path\":\"a.txt\"}");
            Post("fileops/create_folder", "{\"device_name\":\"ops-1\",\"path\":\"new\"}");
            Assert.Contains("\"is_dir\":false", Post("fileops/create_file", "{\"device_name\":\"ops-1\",\"path\":\"new/e.txt\"}"));

            Assert.False(File.Exists(Path.Combine(devicePath, "a.txt")));
            Assert.False(File.Exists(Path.Combine(devicePath, "b.txt")));
            Assert.Equal("data", File.ReadAllText(Path.Combine(devicePath, "c.txt")));
            Assert.True(File.Exists(Path.Combine(devicePath, "new", "e.txt")));
        }

        [Fact]
        public void AFolderIsCopiedIntoItsOwnSubfolderOnce()
        {
            string devicePath = CreateDevice("ops-2");
            Directory.CreateDirectory(Path.Combine(devicePath, "album"));
            File.WriteAllText(Path.Combine(devicePath, "album", "a.txt"), "data");

            Assert.Contains("\"is_dir\":true", Post("fileops/copy", "{\"device_name\":\"ops-2\",\"from_path\":\"album\",\"to_path\":\"album/copy\"}"));

            Assert.Equal("data", File.ReadAllText(Path.Combine(devicePath, "album", "copy", "a.txt")));
            Assert.False(Directory.Exists(Path.Combine(devicePath, "album", "copy", "copy")));
        }

        [Fact]
        public void RouterMatchesTheWholePathAndIgnoresTheQuery()
        {
            string devicePath = CreateDevice("router-1");

            // "download" appears only in the query: this is an upload.
            Post("file?device_name=router-1&path=download.txt", "up");
            Assert.Equal("up", File.ReadAllText(Path.Combine(devicePath, "download.txt")));

            // "chunked_upload" is only the end of "commit_chunked_upload": this is a commit.
            string first = Post("chunked_upload?upload_id=&offset=0", "xyz");
            string uploadId = first.Substring(first.IndexOf("\"upload_id\":\"") + 13, 32);
            Post("commit_chunked_upload?device_name=router-1&path=c.bin&upload_id=" + uploadId, "");
            Assert.Equal("xyz", File.ReadAllText(Path.Combine(devicePath, "c.bin")));
        }

        [Theory]
        [InlineData("GET", "no_such_api", null, HttpStatusCode.NotFound)]
        [InlineData("POST", "chunked_upload?upload_id=", "abc", HttpStatusCode.BadRequest)]
        [InlineData("POST", "create_device", "{\"device_name\":\"\"}", HttpStatusCode.InternalServerError)]
        public void AnUnknownPathAMissingArgumentAndAFailedMethodAreNotAnsweredWithOk(string method, string pathAndQuery, string body, HttpStatusCode expected)
        {
            string answer;
            Assert.Equal(expected, Send(method, pathAndQuery, body, out answer));
        }

        [Fact]
        public void ParameterChecksRejectEmptyAndEscapingPaths()
        {
            string answer;
            CreateDevice("checks-1");

            // OnePathOpParams: no ".." segment, no empty path.
            Assert.Equal(HttpStatusCode.BadRequest, Send("POST", "fileops/create_folder", "{\"device_name\":\"checks-1\",\"path\":\"../escaped\"}", out answer));
            Assert.Equal(HttpStatusCode.BadRequest, Send("POST", "fileops/create_file", "{\"device_name\":\"checks-1\",\"path\":\"\"}", out answer));
            Assert.False(Directory.Exists(Path.Combine(_fixture.TargetPath, "escaped")));

            // TwoPathOpParams: both paths must be given.
            Assert.Equal(HttpStatusCode.BadRequest, Send("POST", "fileops/copy", "{\"device_name\":\"checks-1\",\"from_path\":\"a.txt\",\"to_path\":\"\"}", out answer));

            // CommitChunkUploadParams: an upload id is required.
            Assert.Equal(HttpStatusCode.BadRequest, Send("POST", "commit_chunked_upload", "{\"device_name\":\"checks-1\",\"path\":\"x.bin\",\"upload_id\":\"\"}", out answer));
        }
    }
}
