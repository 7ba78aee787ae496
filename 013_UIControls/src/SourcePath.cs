/*
 * Data pair for one entry: its shortened display text and its full tooltip text.
 */
namespace UIControls
{
    public class SourcePath
    {
        public string Path
        {
            get;
            set;
        }

        public string Tooltip
        {
            get;
            set;
        }
    }
}
