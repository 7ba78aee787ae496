using System.Windows.Controls;
using System.Windows;
using System.Windows.Automation.Peers;

namespace TalriZa.Home.Calendar
{
}
