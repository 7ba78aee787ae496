// Stands in for the coclass NBPogoplug of the COM library NBOnlineServiceLib and for the cloud
// sign-in service behind it (both absent here). The service's accounts, accepted terms, plans and
// files of this machine are kept in the text file "NBOnlineService.txt" in the folder given as log
// path, one record a header line followed by its pairs ("key=value", the key an NB_PAIRS_TYPE name
// or a number):
//   [account ann@example.com]   an account and its details (NB_PAIRS_TYPE_PASSWORD=..., ...)
//   [terms ann@example.com]     the account has accepted the current terms of service
//   [plan USD]                  a plan offered in that currency (keys: the caller's plan numbers)
//   [file ann@example.com]      a file or folder of the account (NAME, PATH, FOLDER=1, SIZE, times)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NBOnlineServiceLib
{
    public class NBPogoplug : INBPogoplug
    {
        private class Record
        {
            public string Kind;
            public string Tag;
            public NBDataPaires Pairs = new NBDataPaires();
        }

        private const string NotSignedIn = "Not signed in.";
        private const string NoAccount = "No account is registered for this email.";

        private string _stateFile;
        private string _hostAddress;
        private string _sessionEmail;
        private string _sessionID;
        private E_POGOPLUG_ERROR_CODE _lastErrorCode;
        private string _lastErrorString;

        public bool Initial(bool option, string hostAddress, string logPath)
        {
            // The state needs a folder of this machine; the option (always false) is not used.
            if (string.IsNullOrEmpty(logPath) || !Directory.Exists(logPath))
            {
                return false;
            }
            _stateFile = Path.Combine(logPath, "NBOnlineService.txt");
            _hostAddress = hostAddress;
            return true;
        }

        public E_POGOPLUG_ERROR_CODE GetLastErrorCode()
        {
            return _lastErrorCode;
        }

        public string GetLastErrorString()
        {
            return _lastErrorString;
        }

        public bool AcceptTOS(string email)
        {
            List<Record> records = Load();
            if (Find(records, "account", email).Count == 0)
            {
                return Fail<bool>(E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_FAILED, NoAccount);
            }
            if (Find(records, "terms", email).Count == 0)
            {
                records.Add(new Record { Kind = "terms", Tag = email });
                Save(records);
            }
            return Succeed(true);
        }

        public INBDataPaires Login(string email, string password)
        {
            List<Record> records = Load();
            Record account = Find(records, "account", email).FirstOrDefault();
            if (account == null || account.Pairs.GetData((short)NB_PAIRS_TYPE.NB_PAIRS_TYPE_PASSWORD) != password)
            {
                return Fail<INBDataPaires>(E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_FAILED, "The email or password is not correct.");
            }
            if (Find(records, "terms", email).Count == 0)
            {
                return Fail<INBDataPaires>(E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_NEED_TO_AGREE_NEW_TERMS, "The new terms of service must be accepted.");
            }
            return Succeed(StartSession(account));
        }

        /// <summary>
        /// Registers the account as given, with a new user ID and the sign-up time; signing up
        /// accepts the terms and signs in.
        /// </summary>
        public INBDataPaires CreateAccount(INBDataPaires accountInfo)
        {
            string email = accountInfo.GetData((short)NB_PAIRS_TYPE.NB_PAIRS_TYPE_EMAIL);
            List<Record> records = Load();
            if (string.IsNullOrEmpty(email) || Find(records, "account", email).Count > 0)
            {
                return Fail<INBDataPaires>(E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_FAILED, "This email is already registered.");
            }
            Record account = new Record { Kind = "account", Tag = email, Pairs = Copy((NBDataPaires)accountInfo) };
            account.Pairs.SetData((short)NB_PAIRS_TYPE.NB_PAIRS_TYPE_USER_ID, Guid.NewGuid().ToString("N"));
            account.Pairs.SetData((short)NB_PAIRS_TYPE.NB_PAIRS_TYPE_SIGNUP_TIME, DateTime.Now.ToString("s"));
            records.Add(account);
            records.Add(new Record { Kind = "terms", Tag = email });
            Save(records);
            return Succeed(StartSession(account));
        }

        public bool Logout()
        {
            if (_sessionID == null)
            {
                return Fail<bool>(E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_FAILED, NotSignedIn);
            }
            _sessionID = null;
            _sessionEmail = null;
            return Succeed(true);
        }

        /// <summary>
        /// Deletes the file, or the folder with everything under it, from the signed-in account.
        /// </summary>
        public bool DeletePogoplugFile(string path)
        {
            if (_sessionID == null)
            {
                return Fail<bool>(E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_FAILED, NotSignedIn);
            }
            List<Record> records = Load();
            List<Record> files = Find(records, "file", _sessionEmail);
            int removed = records.RemoveAll(record => files.Contains(record) &&
                (FilePath(record) == path || FilePath(record).StartsWith(path.TrimEnd('/') + "/")));
            if (removed == 0)
            {
                return Fail<bool>(E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_FAILED, "No such file: " + path);
            }
            Save(records);
            return Succeed(true);
        }

        public INBDataCollection GetPlanList(string currency)
        {
            NBDataCollection plans = new NBDataCollection();
            foreach (Record plan in Find(Load(), "plan", currency))
            {
                plans.Items.Add(Copy(plan.Pairs));
            }
            return Succeed(plans);
        }

        /// <summary>
        /// Lists the entries of the signed-in account directly in the folder path ("/" separated).
        /// The caller always asks for the whole list (offset and count 0).
        /// </summary>
        public INBDataCollection GetFileList(string path, E_POGOPLUG_FILE_TYPE fileType, uint offset, uint count)
        {
            if (_sessionID == null)
            {
                return Fail<INBDataCollection>(E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_FAILED, NotSignedIn);
            }
            string folder = (path ?? "").TrimEnd('/') + "/";
            NBDataCollection files = new NBDataCollection();
            foreach (Record file in Find(Load(), "file", _sessionEmail))
            {
                bool isFolder = file.Pairs.GetData((short)NB_PAIRS_TYPE.NB_PAIRS_TYPE_FOLDER) == "1";
                if (FilePath(file).StartsWith(folder) && FilePath(file).IndexOf('/', folder.Length) < 0 &&
                    (fileType == E_POGOPLUG_FILE_TYPE.POGOPLUG_FILE_TYPE_BOTH || isFolder == (fileType == E_POGOPLUG_FILE_TYPE.POGOPLUG_FILE_TYPE_DIR)))
                {
                    files.Items.Add(Copy(file.Pairs));
                }
            }
            return Succeed(files);
        }

        /// <summary>
        /// The details of the signed-in account; they are read from the state at every call.
        /// </summary>
        public INBDataPaires GetAccountInfo(bool refresh)
        {
            if (_sessionID == null)
            {
                return Fail<INBDataPaires>(E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_FAILED, NotSignedIn);
            }
            Record account = Find(Load(), "account", _sessionEmail).FirstOrDefault();
            if (account == null)
            {
                return Fail<INBDataPaires>(E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_FAILED, NoAccount);
            }
            return Succeed(Answer(account));
        }

        private INBDataPaires StartSession(Record account)
        {
            _sessionEmail = account.Tag;
            _sessionID = Guid.NewGuid().ToString("N");
            return Answer(account);
        }

        private INBDataPaires Answer(Record account)
        {
            NBDataPaires answer = Copy(account.Pairs);
            answer.SetData((short)NB_PAIRS_TYPE.NB_PAIRS_TYPE_LOGIN_SESSION_ID, _sessionID);
            answer.SetData((short)NB_PAIRS_TYPE.NB_PAIRS_TYPE_HOST_NAME, _hostAddress);
            return answer;
        }

        private static NBDataPaires Copy(NBDataPaires source)
        {
            NBDataPaires copy = new NBDataPaires();
            foreach (var pair in source.Values)
            {
                copy.SetData(pair.Key, pair.Value);
            }
            return copy;
        }

        private static string FilePath(Record file)
        {
            return file.Pairs.GetData((short)NB_PAIRS_TYPE.NB_PAIRS_TYPE_PATH) ?? "";
        }

        private static List<Record> Find(List<Record> records, string kind, string tag)
        {
            return records.Where(record => record.Kind == kind && string.Equals(record.Tag, tag, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        private T Fail<T>(E_POGOPLUG_ERROR_CODE code, string message)
        {
            _lastErrorCode = code;
            _lastErrorString = message;
            return default(T);
        }

        private T Succeed<T>(T result)
        {
            _lastErrorCode = E_POGOPLUG_ERROR_CODE.POGOPLUG_ERROR_SUCCESS;
            _lastErrorString = "";
            return result;
        }

        private List<Record> Load()
        {
            List<Record> records = new List<Record>();
            if (!File.Exists(_stateFile))
            {
                return records;
            }
            foreach (string line in File.ReadAllLines(_stateFile))
            {
                int separator = line.IndexOf('=');
                if (line.StartsWith("["))
                {
                    string[] header = line.Trim('[', ']').Split(new[] { ' ' }, 2);
                    records.Add(new Record { Kind = header[0], Tag = header.Length > 1 ? header[1] : "" });
                }
                else if (separator > 0 && records.Count > 0)
                {
                    short key = (short)(NB_PAIRS_TYPE)Enum.Parse(typeof(NB_PAIRS_TYPE), line.Substring(0, separator));
                    records[records.Count - 1].Pairs.SetData(key, line.Substring(separator + 1));
                }
            }
            return records;
        }

        private void Save(List<Record> records)
        {
            List<string> lines = new List<string>();
            foreach (Record record in records)
            {
                lines.Add("[" + record.Kind + (record.Tag == "" ? "" : " " + record.Tag) + "]");
                lines.AddRange(record.Pairs.Values.Select(pair => pair.Key + "=" + pair.Value));
            }
            File.WriteAllLines(_stateFile, lines);
        }
    }
}
