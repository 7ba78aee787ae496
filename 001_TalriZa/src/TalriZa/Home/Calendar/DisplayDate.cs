namespace TalriZa.Home.Calendar
{
    using System;

    /// <summary>
    /// The day the day calendar shows.
    /// </summary>
    public class DisplayDate
    {
        public DisplayDate()
        {
            Date = DateTime.Today;
        }

        public DateTime Date { get; set; }
    }
}
