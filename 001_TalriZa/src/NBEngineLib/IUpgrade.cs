/*
 * COM interface with three argument-free calls that show the upgrade, show the splash screen and
 * hide it.
 */
using System;
using System.Runtime.InteropServices;

namespace NBEngineLib
{
    [ComImport, TypeIdentifier]
    [Guid("25147A5E-9366-4766-AD8F-CC07998E23F6")]
    public interface IUpgrade
    {
        [DispId(1)]
        void ShowUpgrade();
        [DispId(4)]
        void ShowSplashScreen();
        [DispId(5)]
        void HideSplashScreen();
    }
}
