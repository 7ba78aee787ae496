/*
 * Declares callbacks for drive additions or removals, flagged by isAdd, and for shell changes
 * identified by a parsing name.
 */
using ZennoRo.Shell;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace ZennoRo
{
    public delegate void DriveChangedEventhandler(List<string> drives, bool isAdd);
    public delegate void ShellChangedEventhandler(string parsingName); 
}
