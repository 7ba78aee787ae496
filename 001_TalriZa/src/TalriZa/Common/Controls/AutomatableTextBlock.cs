/*
 * A TextBlock whose automation peer reports it as a control element. That makes it visible in the
 * control view of the UI Automation tree. The nested peer keeps all other TextBlockAutomationPeer
 * behaviour.
 */
using System.Windows.Controls;

namespace TalriZa.Common.Controls
{
    public class AutomatableTextBlock : TextBlock
    {
        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new AutomatableTextBlockAutomationPeer(this);
        }

        private class AutomatableTextBlockAutomationPeer : System.Windows.Automation.Peers.TextBlockAutomationPeer
        {
            public AutomatableTextBlockAutomationPeer(TextBlock owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Returning true whatever the owner's state makes the element appear to automation
            /// clients that walk only control elements.
            /// </summary>
            protected override bool IsControlElementCore()
            {
                return true;
            }
        }

    }
}
