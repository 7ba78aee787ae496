/*
 * Builds the ICloudService for a requested cloud type and releases COM objects. The factory is a
 * switch in which Pogoplug is the only type constructed, and the host address and log path are
 * passed straight to its constructor.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.CloudAccess
{
    public static partial class CloudService
    {
        public enum Type
        { 
            UnKnown = 0,
            Ellemex = 1,
            DropBox = 2,
            Facebook = 3,
            Flickr = 4,
            Pogoplug = 5,
            SkyDrive = 6,

        }

        public static ICloudService CreateCloudService(CloudService.Type type, string hostAddress, string logPath)
        {
            ICloudService tService = null;
            switch (type)
            {
                case Type.Pogoplug:
                    {
                        tService = new global::Ellemex.CloudAccess.Pogoplug.Pogoplug( hostAddress,  logPath);
                        break;
                    }
                // Every other type, UnKnown included, throws NotSupportedException, so callers
                // never receive null.
                default:
                    {
                        throw new NotSupportedException("This CloudAccess.Type not supported yet.");
                    }
            }
            return tService;
        }

        /// <summary>
        /// Release COM object 
        /// </summary>
        public static void DisposeCOMObject(object obj)
        {
            if (obj == null)
                return;
            // ReleaseComObject raises ArgumentException when obj is not a COM object; that case is
            // swallowed so the call returns quietly.
            try
            {
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (ArgumentException e)
            { }
        }
    }
}
