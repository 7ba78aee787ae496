namespace TalriZa.Home.Calendar
{
    /// <summary>
    /// Which calendar of the job list is shown.
    /// </summary>
    public enum CalendarMode
    {
        Month,
        Day
    }
}
