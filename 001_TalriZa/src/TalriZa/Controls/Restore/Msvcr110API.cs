using System.Runtime.InteropServices;

namespace TalriZa.Controls.Restore
{
    /// <summary>
    /// Declarations of the C runtime (msvcr110.dll) that the shell calls.
    /// </summary>
    public static class Msvcr110API
    {
        /// <summary>
        /// Resets the floating-point package to its default state.
        /// </summary>
        [DllImport("msvcr110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void _fpreset();
    }
}
