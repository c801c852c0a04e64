using System.ComponentModel;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// How the user logs on to a repository.
    /// </summary>
    public enum AuthenticationMode
    {
        [Description("Basic authentication")]
        BasicAuthentication,
        [Description("Windows authentication")]
        WindowsAuthentication,
        [Description("Visual Studio authentication")]
        VisualStudioAuthentication
    }
}
