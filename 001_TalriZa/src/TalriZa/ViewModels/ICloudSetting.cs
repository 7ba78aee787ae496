/*
 * Cloud settings with an account, a sequence of plans, and a Save to a file path that returns a
 * bool.
 */
using Ellemex.CloudAccess;

namespace TalriZa.ViewModels
{
    public interface ICloudSetting
    {
        ICloudAccount MyAccount { get; set; }
        System.Collections.Generic.IEnumerable<ICloudPlan> MyPlans { get; set; }
        bool Save(string filePath);
    }
}
