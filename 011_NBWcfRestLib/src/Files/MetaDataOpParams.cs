/*
 * Turns the query of a metadata request into a cleaned relative path and a list flag, on top of
 * whatever the base class parses from the base path, query and body. The constructor normalizes
 * the path and reads the flag, and it swallows lookup failures. IsValid later rejects the path
 * unless IsValidPathName passes it and StaysUnderBase accepts it.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    class MetaDataOpParams : FileOpParams
    {
        public const string PathKey = "path";
        public const string ListKey = "list";

        public MetaDataOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            // get and check path
            try
            {
                // If this lookup or cast throws, WorkingPath stays null, and IsValid then fails
                // because IsValidPathName returns false for null.
                WorkingPath = (string)QueryParams[PathKey];

                if (WorkingPath != null)
                {
                    // For "/docs/a.txt", TrimStart gives "docs/a.txt" and the last step gives
                    // "docs\\a.txt". In between, any InvalidFileNameChars characters are cut from
                    // both ends.
                    WorkingPath = WorkingPath.TrimStart(new char[] { '/' });
                    WorkingPath = WorkingPath.Trim(InvalidFileNameChars);
                    WorkingPath = WorkingPath.Replace("/", "\\");
                }
            }
            catch (Exception)
            {
            }

            // get and check list
            try
            {
                string list = QueryParams[ListKey].ToString();
                // Only a case-insensitive "true" sets the flag, so "1", "yes", an empty value or a
                // missing key all give false.
                IsList = !string.IsNullOrEmpty(list) && String.Equals(list, "true", StringComparison.CurrentCultureIgnoreCase);
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                IsList = false;
            }
            catch (Exception)
            {
                IsList = false;
            }
        }

        public string WorkingPath { get; private set; }

        public bool IsList { get; private set; }

        protected override bool IsValid
        {
            get
            {
                return UtilityFunctions.IsValidPathName(WorkingPath) && StaysUnderBase(WorkingPath);
            }
        }
    }
}
