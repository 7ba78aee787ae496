using System;
using System.ComponentModel.Composition.Hosting;

namespace TalriZa.ViewModels
{
    /// <summary>
    /// The MEF container of the application: it composes the parts this assembly exports (the
    /// start page's task groups and quick tasks, the view models found by name).
    /// </summary>
    public class CompositionHelper
    {
        private static readonly Lazy<CompositionHelper> LazyDefault = new Lazy<CompositionHelper>(() => new CompositionHelper());

        private CompositionHelper()
        {
            this.Container = new CompositionContainer(new AssemblyCatalog(typeof(CompositionHelper).Assembly));
        }

        /// <summary>
        /// The one helper of the application, created on first use.
        /// </summary>
        public static CompositionHelper Default
        {
            get { return LazyDefault.Value; }
        }

        public CompositionContainer Container { get; private set; }
    }
}
