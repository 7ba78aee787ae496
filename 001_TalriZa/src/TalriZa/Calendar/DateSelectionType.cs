namespace TalriZa.Calendar
{
    /// <summary>
    /// How the user chose a date in the calendar.
    /// </summary>
    public enum DateSelectionType
    {
        SingleClick
    }
}
