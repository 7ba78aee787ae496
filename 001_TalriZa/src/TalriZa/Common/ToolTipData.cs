using NBEngineLib;

namespace TalriZa.Common
{
    /// <summary>
    /// The text of a tooltip, named by its string id: an IDS_* key of the application's strings or
    /// an engine string id. An argument fills the string's {0}.
    /// </summary>
    public class ToolTipData
    {
        public ToolTipData(string id)
            : this(id, null)
        {
        }

        public ToolTipData(string id, string argument)
        {
            Id = id;
            Argument = argument;
        }

        public ToolTipData(NBRES_RESID resourceId)
        {
            ResourceId = resourceId;
        }

        public string Id { get; private set; }

        public NBRES_RESID? ResourceId { get; private set; }

        public string Argument { get; private set; }

        /// <summary>
        /// The loaded text, with the argument filled in when there is one.
        /// </summary>
        public string Text
        {
            get
            {
                string text = ResourceId.HasValue ? UtilityFunctions.LoadString(ResourceId.Value) : UtilityFunctions.LoadString(Id);
                if (Argument != null && !string.IsNullOrEmpty(text))
                {
                    text = string.Format(text, Argument);
                }

                return text;
            }
        }
    }
}
