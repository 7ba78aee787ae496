using System.Windows.Controls;
using System.Windows;
using TalriZa.Common;
using TalriZa.Home.Calendar;
using System.Windows.Controls.Primitives;
using System.Media;

namespace TalriZa.Home.Calendar
{
}
