namespace TalriZa.UIModel
{
    /// <summary>
    /// The order that OrderCancelWindow shows; it is the window's DataContext.
    /// </summary>
    public class OrderInformation
    {
    }
}
