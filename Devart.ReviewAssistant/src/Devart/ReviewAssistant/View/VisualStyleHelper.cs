using Microsoft.VisualStudio.PlatformUI;

namespace Devart.ReviewAssistant.View
{
    public static class VisualStyleHelper
    {
        /// <summary>
        /// The name of the grid theme that matches the IDE's colour theme.
        /// </summary>
        public static string CurrentThemeName
        {
            get
            {
                return ColorHelper.IsDarkColor(VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowBackgroundColorKey))
                    ? "MetropolisDark"
                    : "MetropolisLight";
            }
        }
    }
}
