namespace TalriZa.Filters
{
    /// <summary>
    /// Which date of a file a date filter compares, as a filter profile keeps it in
    /// NB_PROFILE_PROPERTY_DATEFILTERTYPE (FilterData writes 0 for the creation date, 1 for the
    /// modification date and 2 for the last access).
    /// </summary>
    public enum DATE_FILTER_TYPE
    {
        NB_MODIFIED_DATE = 1,
        NB_LAST_ACCESSED = 2
    }
}
