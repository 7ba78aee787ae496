/*
 * Native interop layout: with Pack = 1 the uint and four bytes sit unpadded in eight bytes.
 */
using System.Runtime.InteropServices;

namespace NBFileWatcher
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STORAGE_HOTPLUG_INFO
    {
        public uint Size;
        public byte MediaRemovable;
        public byte MediaHotplug;
        public byte DeviceHotplug;
        public byte WriteCacheEnableOverride;
    }; 
}
