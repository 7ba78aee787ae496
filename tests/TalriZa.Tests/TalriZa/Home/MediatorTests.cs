using System.Collections.Generic;
using global::TalriZa.Messaging;
using Xunit;

namespace TalriZa.Tests.TalriZa.Home
{
    /// <summary>
    /// The messages between the main window, its menus and the job management
    /// (e.g. "OnCheckBoxClick" from the job list to the commands manager).
    /// </summary>
    public class MediatorTests
    {
        private class Colleague
        {
            public readonly List<object> Received = new List<object>();

            [MediatorMessageSink("OnCheckBoxClick", ParameterType = typeof(object))]
            private void OnCheckBoxClick(object parameter)
            {
                Received.Add(parameter);
            }

            [MediatorMessageSink("CloseMenuMessage")]
            public void CloseMenu()
            {
                Received.Add("closed");
            }
        }

        [Fact]
        public void RegisteredSinksGetTheirMessagesUntilUnregistered()
        {
            Mediator mediator = new Mediator();
            Colleague colleague = new Colleague();
            mediator.Register(colleague);

            object[] array = new object[] { 1, 2 };
            mediator.NotifyColleagues<object>("OnCheckBoxClick", array);
            mediator.NotifyColleagues<bool>("CloseMenuMessage", true);
            mediator.NotifyColleagues<bool>("NoSuchMessage", true);
            Assert.Equal(new object[] { array, "closed" }, colleague.Received);

            mediator.UnRegister(colleague);
            mediator.NotifyColleagues<object>("OnCheckBoxClick", "again");
            Assert.Equal(2, colleague.Received.Count);
        }
    }
}
