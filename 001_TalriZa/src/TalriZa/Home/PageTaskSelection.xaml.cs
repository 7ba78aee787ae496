using System.Windows;
using System.Windows.Controls;

using TalriZa.AdditionalTasks;
using TalriZa.Messaging;
using TalriZa.ViewModels;
using TalriZa.Common;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace TalriZa.Home
{
    /// <summary>
    /// Interaction logic for PageTaskSelection.xaml
    /// </summary>
    public partial class PageTaskSelection : Page
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PageTaskSelection"/> class.
        /// </summary>
        /// <param name="taskGroup">The task group.</param>
        public PageTaskSelection(ITaskGroup taskGroup)
        {

            // The task group becomes the DataContext before InitializeComponent, so the Icon and
            // Title bindings resolve on first load.
            this.DataContext = taskGroup;
            InitializeComponent();


        }
    }
}
