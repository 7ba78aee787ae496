namespace TalriZa.Infrastructure
{
    /// <summary>
    /// The view model base as the shell's view models (About, Feedback, the tray icon, the
    /// options' models) name it: the application's TalriZa.ViewModels.ViewModelBase.
    /// </summary>
    public abstract class ViewModelBase : TalriZa.ViewModels.ViewModelBase
    {
        /// <summary>
        /// A view calls this when it has loaded; a view model with work to do then overrides it.
        /// </summary>
        public virtual void Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A view calls this when it has unloaded.
        /// </summary>
        public virtual void Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
