using System.ComponentModel.Composition;

namespace TalriZa.Modules.Restore
{
    /// <summary>
    /// The view model of the restore module's content explorer, one shared by the views.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ContentExplorerViewModel
    {
    }
}
