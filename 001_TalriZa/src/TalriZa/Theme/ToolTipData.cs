namespace TalriZa.Theme
{
    /// <summary>
    /// The theme's name for the application's tooltip data (TalriZa.Common.ToolTipData): the string
    /// id of the tooltip text.
    /// </summary>
    public class ToolTipData : TalriZa.Common.ToolTipData
    {
        public ToolTipData(string id)
            : base(id)
        {
        }
    }
}
