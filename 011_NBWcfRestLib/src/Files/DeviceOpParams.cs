/*
 * Holds request parameters for creating or deleting a device node. Construction fails when the
 * device name is blank, and IsValid separately applies the path-name check.
 */
namespace NBWcfRestLib.Files
{
    using System;
    using System.Collections.Specialized;
    using System.IO;

    /// <summary>
    /// Parameters for delete and create device node
    /// </summary>
    internal class DeviceOpParams : FileOpParams
    {
        public DeviceOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            // Assert is device name format
            if (string.IsNullOrWhiteSpace(DeviceName))
            {
                throw new ArgumentException("Device Name is not acceptable!");
            }
        }

        protected override bool IsValid
        {
            get
            {
                // A name that passes the constructor's blank check can still fail here.
                return UtilityFunctions.IsValidPathName(DeviceName);
            }
        }
    }
}
