namespace TalriZa.Infrastructure.Models
{
    /// <summary>
    /// One feedback message as the user wrote it, kept when it could not be sent.
    /// </summary>
    public class Feedback
    {
        public string UserName { get; set; }

        public string Email { get; set; }

        public string Description { get; set; }

        public bool IsLogAttached { get; set; }
    }
}
