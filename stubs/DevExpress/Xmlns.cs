// Stand-in for the DevExpress WPF libraries (grid, editors, printing, reports), which are commercial
// and not served here. It holds only the types, members, events and XAML tags that the reports
// screen (Devart.ReviewAssistant.Reports) and the file chooser of the add-in (Devart.ReviewAssistant) use, so that their code and XAML compile:
// WPF does not run here, and nothing of it draws, prints or exports (those members throw
// NotSupportedException). The XAML namespaces map to the CLR namespaces below.
using System;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]

namespace DevExpress
{
    internal static class StandIn
    {
        public static Exception NotHere()
        {
            return new NotSupportedException("DevExpress is not available here: this is a stand-in that only lets the code compile.");
        }
    }
}
