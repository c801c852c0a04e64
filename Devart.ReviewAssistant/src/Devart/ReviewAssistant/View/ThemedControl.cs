using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.VisualStudio.PlatformUI;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// A view that follows the IDE's colour theme: the theme dictionary is merged into its
    /// resources, and its colours are checked when it loads and again on each theme change.
    /// </summary>
    public abstract class ThemedControl : UserControl
    {
        protected ThemedControl()
        {
            Resources.MergedDictionaries.Add(ResourceManager.ResourceDictionary);
            Loaded += (sender, e) =>
            {
                Initialize();
                VSColorTheme.ThemeChanged += OnThemeChanged;
            };
            Unloaded += (sender, e) => VSColorTheme.ThemeChanged -= OnThemeChanged;
        }

        protected Brush MainBackgroundBrush
        {
            get { return TryFindResource(ColorScheme.MainBackgroundKey) as Brush; }
        }

        protected Brush EditorBackgroundBrush
        {
            get { return TryFindResource(ColorScheme.EditorBackgroundKey) as Brush; }
        }

        protected Brush OptionsListBoxItemSelectedBackgroundBrush
        {
            get { return TryFindResource(ColorScheme.OptionsListBoxItemSelectedBackgroundKey) as Brush; }
        }

        protected Brush ToolbarBackgroundBrush
        {
            get { return TryFindResource(ColorScheme.ToolbarBackgroundKey) as Brush; }
        }

        protected virtual void Initialize()
        {
            ValidateMainColors();
            ValidateEditorColors();
            ValidateListBoxItemColors();
            ValidateToolbarColors();
        }

        private void OnThemeChanged(ThemeChangedEventArgs e)
        {
            Initialize();
        }

        protected virtual void ValidateMainColors()
        {
        }

        protected virtual void ValidateEditorColors()
        {
        }

        protected virtual void ValidateListBoxItemColors()
        {
        }

        protected virtual void ValidateToolbarColors()
        {
        }

        /// <summary>
        /// Holds the theme dictionary that ColorScheme fills, shared by all themed views.
        /// </summary>
        internal static class ResourceManager
        {
            public static readonly ResourceDictionary ResourceDictionary = new ResourceDictionary();
        }
    }
}
