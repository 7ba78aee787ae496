/*
 * Code-behind for a WPF user control whose content comes from its paired XAML.
 */
using System.Windows.Controls;
using System.Windows;

//-----------------------------------------------------------------------
namespace TalriZa.Home
{
  //-----------------------------------------------------------------------
  public partial class UserControlMediaCategory : UserControl
  {
    public UserControlMediaCategory()
    {
      // Builds the XAML content, and leaving it out leaves the control empty.
      this.InitializeComponent();
    }
  }
}
