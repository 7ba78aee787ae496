using System.Collections.Generic;

namespace TalriZa.Infrastructure.Navigation
{
    /// <summary>
    /// Named values handed to the view navigated to.
    /// </summary>
    public class NavigationParameters : Dictionary<string, object>
    {
    }
}
