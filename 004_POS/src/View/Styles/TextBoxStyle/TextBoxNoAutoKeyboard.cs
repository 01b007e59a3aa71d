/*
 * Reports itself to UI Automation through a generic FrameworkElementAutomationPeer instead of
 * TextBox's own text peer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace POS.View.Styles.TextBoxStyle
{
    public class TextBoxNoAutoKeyboard : TextBox
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }
    }
}
