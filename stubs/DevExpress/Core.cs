// Stand-in for DevExpress.Xpf.Core (themes, floating containers), which is not served: only the
// members that Devart.ReviewAssistant and Devart.ReviewAssistant.Reports use. Themes are kept by name; nothing is restyled. See Xmlns.cs.
using System;
using System.Linq;
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class Theme
    {
        public static readonly Theme VS2010 = new Theme("VS2010");
        public static readonly Theme MetropolisDark = new Theme("MetropolisDark");
        public static readonly Theme MetropolisLight = new Theme("MetropolisLight");

        private Theme(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager));

        public static string GetThemeName(DependencyObject element)
        {
            return (string)element.GetValue(ThemeNameProperty);
        }

        public static void SetThemeName(DependencyObject element, string name)
        {
            // This stub only stores the name; the library's ThemeManager also applies that theme
            // to the element, which stays unstyled here.
            element.SetValue(ThemeNameProperty, name);
        }

        public static Theme GetTheme(DependencyObject element)
        {
            string name = GetThemeName(element);
            return new[] { Theme.VS2010, Theme.MetropolisDark, Theme.MetropolisLight }.FirstOrDefault(t => t.Name == name);
        }

        public static void SetTheme(DependencyObject element, Theme theme)
        {
            SetThemeName(element, theme == null ? null : theme.Name);
        }
    }

    public enum BestFitMode
    {
        Default,
        Smart
    }

    public delegate void DialogClosedDelegate(bool? dialogResult);

    public class FloatingContainerParameters
    {
        public string Title { get; set; }
        public bool AllowSizing { get; set; }
        public bool ShowApplyButton { get; set; }
        public bool CloseOnEscape { get; set; }
        public DialogClosedDelegate ClosedDelegate { get; set; }
    }

    public class FloatingContainer
    {
        public static FloatingContainer ShowDialogContent(FrameworkElement content, FrameworkElement owner, Size size, FloatingContainerParameters parameters)
        {
            // Always throws here, where the library shows the content as a modal floating dialog.
            throw StandIn.NotHere();
        }
    }
}
