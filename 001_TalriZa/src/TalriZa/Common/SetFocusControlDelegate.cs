/*
 * Delegate type for handlers given the key event arguments.
 */
using System.Windows.Input;

namespace TalriZa.Common
{
    public delegate void SetFocusControlDelegate(KeyEventArgs e);
}
