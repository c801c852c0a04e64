/*
 * A WPF button that, on click, opens or closes an attached context menu below itself. When the
 * menu is assigned or the button loads, handlers are hooked to the menu's mouse-move and key
 * events, and one checkable item is looked up by its Tag. Each of those events repaints every menu
 * item: the focused item's icon area gets Visual Studio command-bar hover brushes, while the rest
 * revert to transparent or menu-text brushes. Elements inside item templates are located through
 * PanelLocator.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.VisualStudio.Shell;
using Devart.ReviewAssistant.Interfaces;

namespace Devart.ReviewAssistant.View
{
  public class DropDownSplitButton : Button
  {
    /// <summary>
    /// Holds the first checkable item whose Tag equals the sort-by-user-name settings key. It is
    /// set in AddContextMenuProperties and cleared whenever handlers are detached.
    /// </summary>
    private MenuItem sortByNameCheckBox;

    /// <summary>
    /// One transparent brush shared by all instances. It blanks the fill and stroke of highlight
    /// shapes on unfocused items and the background of access borders.
    /// </summary>
    private static SolidColorBrush m_DefaultPartMenuBrush = new SolidColorBrush(Colors.Transparent);

    public static readonly DependencyProperty ButtonContentProperty = DependencyProperty.Register("ButtonContent", typeof(object), typeof(DropDownSplitButton), new FrameworkPropertyMetadata(null));
    public object ButtonContent
    {
      set
      {
        SetValue(ButtonContentProperty, value);
      }
      get
      {
        return GetValue(ButtonContentProperty);
      }
    }
    /// <summary>
    /// Assigning a menu runs ContextMenuChanged_Callback, which re-runs the handler setup against
    /// the newly assigned value.
    /// </summary>
    public static readonly DependencyProperty DDTBContextMenuProperty = DependencyProperty.Register("DDTBContextMenu", typeof(ContextMenu), typeof(DropDownSplitButton), new UIPropertyMetadata(null, ContextMenuChanged_Callback));

    public ContextMenu DDTBContextMenu
    {
      set
      {
        SetValue(DDTBContextMenuProperty, value);
      }
      get
      {
        return (ContextMenu)GetValue(DDTBContextMenuProperty);
      }
    }

    private static void ContextMenuChanged_Callback(DependencyObject property, DependencyPropertyChangedEventArgs args)
    {
      if (property is DropDownSplitButton)
      {
        (property as DropDownSplitButton).AddContextMenuProperties();
      }
    }

    public static readonly DependencyProperty DefaultCommandProperty = DependencyProperty.Register("DefaultCommand", typeof(ICommand), typeof(DropDownSplitButton));

    public ICommand DefaultCommand
    {
      set
      {
        SetValue(DefaultCommandProperty, value);
      }
      get
      {
        return (ICommand)GetValue(DefaultCommandProperty);
      }
    }

    public static readonly DependencyProperty ButtonTooltipProperty = DependencyProperty.Register("ButtonTooltip", typeof(string), typeof(DropDownSplitButton), new FrameworkPropertyMetadata(null));

    public string ButtonTooltip
    {
      set
      {
        SetValue(ButtonTooltipProperty, value);
      }
      get
      {
        return (string)GetValue(ButtonTooltipProperty);
      }
    }

    public DropDownSplitButton ()
    {
      // Setup runs again on every Loaded. Repeated calls for the same menu do not stack handlers,
      // because AddContextMenuProperties detaches them first.
      this.Loaded += new RoutedEventHandler( ( sender, args ) =>
        {
          AddContextMenuProperties();
        } );
    }

    private void AddContextMenuProperties ()
    {
      // Removing equal delegates before adding them keeps one subscription per handler, even when
      // both the property callback and Loaded run this method.
      RemoveContextMenuProperties();

      if (this.DDTBContextMenu != null)
      {
        this.DDTBContextMenu.MouseMove += new MouseEventHandler(DDTBContextMenuItems_MouseMove);
        this.DDTBContextMenu.PreviewKeyUp += new KeyEventHandler(DDTBContextMenuItems_PreviewKeyEvent);
        this.DDTBContextMenu.PreviewKeyDown += new KeyEventHandler(DDTBContextMenuItems_PreviewKeyEvent);

        // The search stops at the first match. If nothing matches, the field stays null, as
        // RemoveContextMenuProperties left it.
        foreach (object contextMenuItem in this.DDTBContextMenu.Items)
        {
          MenuItem menuItem = contextMenuItem as MenuItem;

          if (menuItem != null && menuItem.IsCheckable && menuItem.Tag is string && (menuItem.Tag as string) == CQADConstants.SETTINGS_KEY_SortByUserNameGrid)
          {
            sortByNameCheckBox = menuItem;

            break;
          }
        }
      }
    }

    private void RemoveContextMenuProperties ()
    {
      if (this.DDTBContextMenu != null)
      {
        this.DDTBContextMenu.MouseMove -= new MouseEventHandler(DDTBContextMenuItems_MouseMove);
        this.DDTBContextMenu.PreviewKeyUp -= new KeyEventHandler(DDTBContextMenuItems_PreviewKeyEvent);
        this.DDTBContextMenu.PreviewKeyDown -= new KeyEventHandler(DDTBContextMenuItems_PreviewKeyEvent);

        if (sortByNameCheckBox != null)
        {
          sortByNameCheckBox = null;
        }
      }
    }

    /// <summary>
    /// base.OnClick is not called, so each click only toggles IsOpen. With no menu assigned, the
    /// click does nothing.
    /// </summary>
    protected override void OnClick()
    {
      if (this.DDTBContextMenu == null)
      {
        return;
      }

      // Placement is reapplied on every open so that the menu anchors under this button.
      this.DDTBContextMenu.PlacementTarget = this;
      this.DDTBContextMenu.Placement = PlacementMode.Bottom;
      this.DDTBContextMenu.IsOpen = !this.DDTBContextMenu.IsOpen;
    }

    private void UpdateContextMenu ()
    {
      if (this.DDTBContextMenu == null)
      {
        return;
      }

      foreach (object contextMenuItem in this.DDTBContextMenu.Items)
      {
        MenuItem menuItem = contextMenuItem as MenuItem;

        if (menuItem != null)
        {
          // Keyboard focus stands in for hover, which is why key events trigger this repaint as
          // well as mouse moves.
          bool bIsMouseOverItem = menuItem.IsFocused;

          // Two template shapes are handled. If a Rectangle exists, it is the highlight and gets
          // fill and stroke. Otherwise the first Panel gets the background, and its Path and
          // TextBlock take the menu text brush.
          Rectangle iconHighlightPath = PanelLocator.FindChildFrameworkElement<Rectangle>(menuItem);
          if (iconHighlightPath == null)
          {
            Panel iconPanel = PanelLocator.FindChildFrameworkElement<Panel>(menuItem);
            if (iconPanel != null)
            {
              // FindResource throws if the key cannot be resolved. The "as Brush" cast yields
              // null, which clears the background, when the resource is not a Brush.
              iconPanel.Background = bIsMouseOverItem ? base.FindResource(VsBrushes.CommandBarMouseOverBackgroundGradientKey) as Brush : Brushes.Transparent;

              System.Windows.Shapes.Path path = PanelLocator.FindChildFrameworkElement<System.Windows.Shapes.Path>(iconPanel);
              if (path != null)
              {
                path.Fill = base.FindResource(VsBrushes.MenuTextKey) as Brush;
              }

              TextBlock textBlock = PanelLocator.FindChildFrameworkElement<TextBlock>(iconPanel);
              if (textBlock != null)
              {
                textBlock.Foreground = base.FindResource(VsBrushes.MenuTextKey) as Brush;
              }
            }
          }
          else
          {
            Brush MouseOverMenuItemBackgroundBrush = base.FindResource(VsBrushes.CommandBarMouseOverBackgroundGradientKey) as Brush;
            Brush MouseOverMenuItemBorderBrush = base.FindResource(VsBrushes.CommandBarMouseDownBorderKey) as Brush;

            // Each brush is applied only when its resource resolved to a Brush. Otherwise the
            // shape keeps its previous fill or stroke.
            if (MouseOverMenuItemBackgroundBrush != null)
            {
              iconHighlightPath.Fill = bIsMouseOverItem ? MouseOverMenuItemBackgroundBrush : m_DefaultPartMenuBrush;
            }

            if (MouseOverMenuItemBorderBrush != null)
            {
              iconHighlightPath.Stroke = bIsMouseOverItem ? MouseOverMenuItemBorderBrush : m_DefaultPartMenuBrush;
            }
          }

          // Regardless of focus, the Border enclosing the item's first Path is reset to a
          // transparent background with no border brush.
          Path accessPath = PanelLocator.FindChildFrameworkElement<Path>(menuItem);
          if (accessPath != null)
          {
            Border accessBorder = PanelLocator.FindParentFrameworkElement<Border>(accessPath);
            if (accessBorder != null)
            {
              accessBorder.Background = m_DefaultPartMenuBrush;
              accessBorder.BorderBrush = null;
            }
          }
        }
      }
    }

    /// <summary>
    /// Each mouse move over the menu walks and repaints every item, not just the one under the
    /// pointer.
    /// </summary>
    private void DDTBContextMenuItems_MouseMove(object sender, MouseEventArgs e)
    {
      UpdateContextMenu();
    }

    /// <summary>
    /// Shared by PreviewKeyUp and PreviewKeyDown, so each key press repaints twice. The event is
    /// not marked handled, so navigation proceeds normally.
    /// </summary>
    private void DDTBContextMenuItems_PreviewKeyEvent(object sender, KeyEventArgs e)
    {
      UpdateContextMenu();
    }
  }
}
