/*
 * Parameters for an operation on one path: reads and end-trims the path key. IsValid accepts the
 * path only when IsValidPathName passes and StaysUnderBase keeps it inside the device folder.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class OnePathOpParams : FileOpParams
    {
        public const string PathKey = "path";

        public OnePathOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            WorkingPath = (string)QueryParams[PathKey];
            if (WorkingPath != null)
            {
                WorkingPath = WorkingPath.Trim(InvalidFileNameChars);
            }
        }

        public string WorkingPath { get; private set; }

        protected override bool IsValid
        {
            get
            {
                // Both checks must pass; CheckValid has already rejected a blank device name
                // before this runs.
                return UtilityFunctions.IsValidPathName(WorkingPath) && StaysUnderBase(WorkingPath);
            }
        }
    }
}
