/*
 * Lists the special folder kinds that the files explorer tells apart. Values are implicit, running
 * from 0 for None to 9 for CurrentUserProfile, so default(SpecialFolderType) is None.
 */
using System.IO;
using System.Windows.Controls;
using DriveType = System.IO.DriveType;       // To resolve ambiguity between NBEngineLib.DriveType and System.IO.DriveType
                                             // Keep this after using System.IO;
using NBEngineLib;
using Microsoft.WindowsAPICodePack.Shell;
using System.Windows;
using System.Runtime.CompilerServices;

namespace TalriZa.FilesExplorer
{
    public enum SpecialFolderType
    {
        None,
        MyComputerControlPanel,
        Internet,
        RecycleBin,
        MyComputer,
        Network,
        SharedDocuments,
        MyDocuments,
        DesktopControlPanel,
        CurrentUserProfile,
    }
}
