/*
 * Resolves view models by contract name from the shared MEF container for the indexer base,
 * logging each failure.
 */
using System;
using TalriZa.ViewModels;
using System.Diagnostics;
using System.ComponentModel.Composition;

namespace TalriZa.AdditionalTasks
{
    public class ViewModelIndexer : IndexerBase<ViewModelBase>
    {
        protected internal override ViewModelBase GetInstanceByName(string name)
        {
            try
            {
                return CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>(name);   
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);

                // Every exception is traced first; these four composition or disposal kinds yield
                // null, and any other kind is rethrown unchanged.
                if (ex is CompositionException ||
                    ex is CompositionContractMismatchException || 
                    ex is ObjectDisposedException ||
                    ex is ImportCardinalityMismatchException)
                {
                    return null;
                }

                throw;
            }

            
        }
    }
}
