namespace TalriZa.SmartPhone.CommonWindow
{
    /// <summary>
    /// For SUCCESS or FAIL page 
    /// </summary>
    public interface IResultPageViewModel
    {
        /// <summary>
        /// Indicate whether it is the SUCCESS result or FAIL result.
        /// </summary>
        bool IsSuccessful { get; }
    }
}
