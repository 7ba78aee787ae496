/*
 * Parameters for a two-path operation: reads and end-trims from_path and to_path. IsValid demands
 * that both paths and the device name pass IsValidPathName and that both paths stay under the
 * device folder.
 */
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class TwoPathOpParams:FileOpParams
    {
        public const string FromPathKey = "from_path";
        public const string ToPathKey = "to_path";

        public string FromPath { get; private set; }
        public string ToPath { get; private set; }

        public TwoPathOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            this.FromPath = (string)QueryParams[FromPathKey];
            if (FromPath != null)
            {
                FromPath = FromPath.Trim(InvalidFileNameChars);
            }
            this.ToPath = (string)QueryParams[ToPathKey];
            if (ToPath != null)
            {
                ToPath = ToPath.Trim(InvalidFileNameChars);
            }
        }

        protected override bool IsValid
        {
            get 
            {
                // Any single failing check makes the whole request invalid; identical from and to
                // paths are still accepted here and are refused later by
                // MoveFileOperator.CanPerform.
                if(!UtilityFunctions.IsValidPathName(DeviceName) ||
                    !UtilityFunctions.IsValidPathName(FromPath) ||
                    !UtilityFunctions.IsValidPathName(ToPath) ||
                    !StaysUnderBase(FromPath) ||
                    !StaysUnderBase(ToPath))
                {
                    return false;
                }

                return true;
            }
        }
    }
}
