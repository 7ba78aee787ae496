namespace TalriZa.AdditionalTasks
{
    /// <summary>
    /// Gives instances by name through an indexer, so a binding path such as
    /// ViewModels[StartPage.Default] reaches them.
    /// </summary>
    public abstract class IndexerBase<T> where T : class
    {
        public T this[string name]
        {
            get { return GetInstanceByName(name); }
        }

        protected internal abstract T GetInstanceByName(string name);
    }
}
