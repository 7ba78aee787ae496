namespace TalriZa.Common.Controls.FishEyeControl
{
    /// <summary>
    /// Holds information about the job selection
    /// </summary>
    public class JobSelectionArgs
    {
    }
}
