namespace TalriZa.Theme.CustomControl
{
    /// <summary>
    /// The theme's name for the application's text box with a hint shown while it is empty
    /// (TalriZa.Common.WatermarkTextBox).
    /// </summary>
    public class HintTextBox : TalriZa.Common.WatermarkTextBox
    {
    }
}
