/*
 * Prism pub-sub event; publishing it makes each subscribed FeedbackView close itself.
 */
using Microsoft.Practices.Prism.Events;

namespace TalriZa.Feedback.Events
{
    public class CloseWindowEvent : CompositePresentationEvent<object>
    {
    }
}
