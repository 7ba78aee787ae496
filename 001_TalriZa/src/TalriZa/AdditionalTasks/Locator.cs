using System;
using System.Windows;
using TalriZa.ViewModels;

namespace TalriZa.AdditionalTasks
{
    /// <summary>
    /// Owner of various view models, this class should be globally visible so all views can use
    /// to locate their respective view models.
    /// </summary>
    public class Locator
    {
        /// <summary>
        /// Lazy&lt;T&gt; with the default mode creates one instance, thread-safely, on first access
        /// of Instance. The constructor is public, so other instances with their own indexer can
        /// still be made.
        /// </summary>
        private static readonly Lazy<Locator> LazyInstance = new Lazy<Locator>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public Locator()
        {
            this.ViewModels = new ViewModelIndexer();
        }

        public static Locator Instance
        {
            get
            {
                return LazyInstance.Value;
            }
        }
        /// <summary>
        /// Gets the view model is responsible for what is displayed where.
        /// </summary>
        public ViewModelIndexer ViewModels { get; private set; }
    }
}
