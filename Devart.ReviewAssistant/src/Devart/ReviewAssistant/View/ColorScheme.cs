/*
 * Defines the resource keys used by the extension's UI and fills a ResourceDictionary with light
 * or dark brushes for them. The string keys share one prefix and get their values only from the
 * Set methods here. The object-typed keys return Visual Studio VsBrushes keys, so those elements
 * follow the IDE theme without any entry from this class. A caller picks a theme by calling the
 * matching main and editor setters and SetOptionsListBoxItemSelectedForeground. Each setter
 * overwrites just the entries it writes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Microsoft.VisualStudio.Shell;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.View
{
    public static class ColorScheme
    {
        /// <summary>
        /// Static field initializers run in textual order, so this prefix must stay above the keys
        /// built from it. If it were moved below them, they would be concatenated with null and
        /// lose the prefix.
        /// </summary>
        public static readonly String ReviewAssistantPrefix = "//ReviewAssistant/";
        /// <summary>
        /// This entry holds a Color made by CreateColor, not a brush like every other string key,
        /// so XAML must consume it as a Color.
        /// </summary>
        public static readonly String EnabledButtonColorKey = ReviewAssistantPrefix + "EnabledButtonColor"; 
        public static readonly String DisabledButtonBackgroundKey = ReviewAssistantPrefix + "DisabledButtonBackground";
        public static readonly String EnabledButtonForegroundKey = ReviewAssistantPrefix + "EnabledButtonForeground";
        public static readonly String DisabledButtonForegroundKey = ReviewAssistantPrefix + "DisabledButtonForeground";
        public static readonly String EnabledEditorForegroundKey = ReviewAssistantPrefix + "EnabledEditorForeground";
        public static readonly String DisabledEditorForegroundKey = ReviewAssistantPrefix + "DisabledEditorForeground";
        public static readonly String NormalTextKey = ReviewAssistantPrefix + "NormalText";
        public static readonly String GrayTextKey = ReviewAssistantPrefix + "GrayText";
        public static readonly String PaleTextKey = ReviewAssistantPrefix + "PaleText";
        public static readonly String SelectionActiveTextKey = ReviewAssistantPrefix + "SelectionActiveText";
        public static readonly String SelectionInactiveTextKey = ReviewAssistantPrefix + "SelectionInactiveText";
        public static readonly String SelectionActiveBackgroundKey = ReviewAssistantPrefix + "SelectionActiveBackground";
        public static readonly String SelectionInactiveBackgroundKey = ReviewAssistantPrefix + "SelectionInactiveBackground";
        public static readonly String InfoLabelForegroundKey = ReviewAssistantPrefix + "InfoLabelForeground";
        public static readonly String AlternativeBackgroundKey = ReviewAssistantPrefix + "AlternativeBackground";
        /// <summary>
        /// These two key strings end in "Key", unlike the rest. Lookups should go through the
        /// fields rather than hand-typed names.
        /// </summary>
        public static readonly String OptionsListBoxItemSelectedForegroundKey = ReviewAssistantPrefix + "OptionsListBoxItemSelectedForegroundKey";
        public static readonly String FocusedBorderBrushKey = ReviewAssistantPrefix + "FocusedBorderBrushKey";

        /// <summary>
        /// Several of these properties return the same VS key, for example PanelGradientLightKey
        /// for both main and options panel backgrounds. Retargeting one shared key changes every
        /// element using it.
        /// </summary>
        public static object MainBackgroundKey { get { return VsBrushes.PanelGradientLightKey; } }
        public static object EditorBackgroundKey { get { return VsBrushes.ComboBoxBackgroundKey; } }
        public static object BoardBackgroundKey { get { return VsBrushes.StartPageTabBackgroundKey; } }
        public static object OptionsPanelBackgroundKey { get { return VsBrushes.PanelGradientLightKey; } }
        public static object OptionsBackgroundKey { get { return VsBrushes.CommandBarGradientKey; } }
        public static object SubItemsBorderKey { get { return VsBrushes.CommandBarGradientKey; } }
        public static object OptionsTabItemBackgroundKey { get { return VsBrushes.NewProjectProviderInactiveGradientKey; } }
        public static object OptionsTabItemForegroundKey { get { return VsBrushes.NewProjectProviderInactiveForegroundKey; } }
        public static object OptionsTabItemMouseOverBackgroundKey { get { return VsBrushes.NewProjectProviderHoverGradientKey; } }
        public static object OptionsTabItemMouseOverForegroundKey { get { return VsBrushes.NewProjectProviderHoverForegroundKey; } }
        public static object OptionsTabItemSelectedBackgroundKey { get { return VsBrushes.FileTabSelectedGradientKey; } }
        public static object OptionsTabItemSelectedForegroundKey { get { return VsBrushes.FileTabSelectedTextKey; } }
        public static object OptionsListBoxItemMouseOverBackgroundKey { get { return VsBrushes.NewProjectProviderHoverGradientKey; } }
        public static object OptionsListBoxItemMouseOverBorderKey { get { return VsBrushes.NewProjectItemSelectedBorderKey; } }
        public static object OptionsListBoxItemSelectedBackgroundKey { get { return VsBrushes.NewProjectItemSelectedKey; } }
        public static object ToolbarBackgroundKey { get { return VsBrushes.CommandBarGradientKey; } }
        public static object OptionsListBoxItemSelectedBorderKey { get { return VsBrushes.NewProjectItemSelectedBorderKey; } }
        public static object ToolWindowTextKey { get { return VsBrushes.StartPageTextHeadingSelectedKey; } }
        public static object BarTextKey { get { return VsBrushes.CommandBarTextActiveKey; } }
        public static object SelectedListItemTextKey { get { return VsBrushes.StartPageTextHeadingSelectedKey; } }
        /// <summary>
        /// Unlike its neighbours, this returns a string key of this class, so list item text
        /// follows whichever Set main colors method ran last.
        /// </summary>
        public static object ListItemTextKey { get { return NormalTextKey; } }
        public static object HighlightBackgroundKey { get { return VsBrushes.ControlLinkTextKey; } }

        /// <summary>
        /// Each call returns a new brush instance, unlike the shared Brushes.Gray used alongside.
        /// </summary>
        private static SolidColorBrush CreateBlackBrushLegacy()
        {
            return CreateBrush("#000000");
        }

        private static SolidColorBrush CreateWhiteBrushLegacy()
        {
            return CreateBrush("#FFFFFF");
        }

        public static void SetLightMainColors(ResourceDictionary resourceDictionary)
        {
            // The enabled button color depends on the suffix reported by the registered
            // IResourceManager. A value above 10 selects "#57a9d8", and 10 or below selects
            // "#3399FF".
            if (GlobalServiceProvider.GetService<IResourceManager>().GetResourcesSuffix() > 10)
            {
                resourceDictionary[EnabledButtonColorKey] = CreateColor("#57a9d8");
            }
            else
            {
                resourceDictionary[EnabledButtonColorKey] = CreateColor("#3399FF");
            }
            resourceDictionary[DisabledButtonBackgroundKey] = CreateBrush("#55C6D8");

            resourceDictionary[EnabledButtonForegroundKey] = CreateWhiteBrushLegacy();
            // Brushes.Gray is a shared frozen WPF brush, so it must not be modified through the
            // dictionary.
            resourceDictionary[DisabledButtonForegroundKey] = Brushes.Gray;
            
            resourceDictionary[InfoLabelForegroundKey] = CreateBrush("#3399FF");

            resourceDictionary[AlternativeBackgroundKey] = CreateBrush("#fcfcfc");

            resourceDictionary[NormalTextKey] = CreateBlackBrushLegacy();
            resourceDictionary[GrayTextKey] = CreateBrush(Color.FromRgb(113, 113, 113));
            resourceDictionary[PaleTextKey] = CreateBrush(Color.FromRgb(164, 164, 164));
            resourceDictionary[FocusedBorderBrushKey] = CreateBrush("#307DB2");

            resourceDictionary[SelectionActiveTextKey] = CreateWhiteBrushLegacy();
            resourceDictionary[SelectionInactiveTextKey] = CreateBlackBrushLegacy();
            resourceDictionary[SelectionActiveBackgroundKey] = CreateBrush(Color.FromRgb(51, 153, 255));
            resourceDictionary[SelectionInactiveBackgroundKey] = CreateBrush(Color.FromRgb(204, 206, 219));
        }

        /// <summary>
        /// Editor foregrounds are set apart from the main colors, so the editor can be themed
        /// independently of the rest of the view.
        /// </summary>
        public static void SetLightEditorColors(ResourceDictionary resourceDictionary)
        {
            resourceDictionary[EnabledEditorForegroundKey] = CreateBlackBrushLegacy();
            resourceDictionary[DisabledEditorForegroundKey] = Brushes.Gray;
        }

        /// <summary>
        /// The dark scheme writes the same keys as the light one, without any suffix check, so
        /// switching themes replaces every entry the light setter wrote.
        /// </summary>
        public static void SetDarkMainColors(ResourceDictionary resourceDictionary)
        {
            resourceDictionary[EnabledButtonColorKey] = CreateColor("#3B3B3B");
            resourceDictionary[DisabledButtonBackgroundKey] = CreateBrush("#070707");
            
            resourceDictionary[EnabledButtonForegroundKey] = CreateWhiteBrushLegacy();
            resourceDictionary[DisabledButtonForegroundKey] = CreateBrush("#595959");
            
            resourceDictionary[InfoLabelForegroundKey] = CreateBrush("#1a91df");

            resourceDictionary[AlternativeBackgroundKey] = CreateBrush("#2b2b2b");

            resourceDictionary[NormalTextKey] = CreateWhiteBrushLegacy();
            resourceDictionary[GrayTextKey] = CreateBrush(Color.FromRgb(153, 153, 153));
            resourceDictionary[PaleTextKey] = CreateBrush(Color.FromRgb(91, 91, 91));
            resourceDictionary[FocusedBorderBrushKey] = CreateBrush("#BFBFBF");

            resourceDictionary[SelectionActiveTextKey] = CreateWhiteBrushLegacy();
            // In dark mode, inactive selection text stays white, while the light scheme uses black
            // for it.
            resourceDictionary[SelectionInactiveTextKey] = CreateWhiteBrushLegacy();
            resourceDictionary[SelectionActiveBackgroundKey] = CreateBrush(Color.FromRgb(51, 153, 255));
            resourceDictionary[SelectionInactiveBackgroundKey] = CreateBrush(Color.FromRgb(63, 63, 70));
        }

        public static void SetDarkEditorColors(ResourceDictionary resourceDictionary)
        {
            resourceDictionary[EnabledEditorForegroundKey] = CreateWhiteBrushLegacy();
            resourceDictionary[DisabledEditorForegroundKey] = Brushes.Gray;
        }

        /// <summary>
        /// This uses the shared WPF brushes rather than the helpers, picking white for dark and
        /// black for light.
        /// </summary>
        public static void SetOptionsListBoxItemSelectedForeground(ResourceDictionary resourceDictionary, bool isDark)
        {
            resourceDictionary[OptionsListBoxItemSelectedForegroundKey] = isDark ? Brushes.White : Brushes.Black;
        }

        private static SolidColorBrush CreateBrush(String color)
        {
            return CreateBrush(CreateColor(color));
        }
        private static SolidColorBrush CreateBrush(Color color)
        {
            return new SolidColorBrush(color);
        }
        /// <summary>
        /// Accepts strings such as "#3399FF"; a six-digit form yields a fully opaque color. The
        /// converter returns object, hence the unboxing cast, and a malformed string raises an
        /// exception.
        /// </summary>
        private static Color CreateColor(String color)
        {
            return (Color)System.Windows.Media.ColorConverter.ConvertFromString(color);
        }
    }
}
