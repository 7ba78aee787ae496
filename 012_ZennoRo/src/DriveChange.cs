using System.Windows.Interop ;
using System.Windows;

namespace ZennoRo
{
}
