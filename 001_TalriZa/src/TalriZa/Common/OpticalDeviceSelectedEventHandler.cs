/*
 * Delegate type for handlers given the selected optical medium type.
 */
using NBEngineLib;

namespace TalriZa.Common
{
    public delegate void OpticalDeviceSelectedEventHandler(Medium_Type type);
}
