/*
 * Renders the marker shown beside commented code: a 16-pixel image button whose icon reflects its
 * comments' status, and a popup listing one MarkerUIItem per comment. The popup rows are built on
 * the first click, and PopupPlacer keeps the popup below the marker and within the screen's
 * working area. While the popup is open, storage auto-updates are cancelled. Once a storage update
 * starts, the whole control is disabled.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Store;
using Devart.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.View {
  /// <summary>
  /// Interaction logic for MarkerUiCompound.xaml
  /// </summary>
  public partial class MarkerUICompound: DisposableControl {
    private readonly CommentsMarker marker;
    private readonly CommentViewModel[] comments;
    private ImageButton markerButton;
    private PopupPlacer popupPlacer;

    public MarkerUICompound(CommentsMarker marker, CommentViewModel[] comments) {
      this.marker = marker;
      this.comments = comments;

      InitializeComponent();

      //Set fixed size.
      Width = 230;

      this.markerButton = new ImageButton {
        Width = 16,
        Height = 16,
        Style = ResourceHelper.CommonStyles["BaseImageButtonStyle"] as System.Windows.Style,
        Focusable = false
      };

      markerButton.SetResourceReference(ImageButton.NormalImageProperty, GetImageKey());
      rootGrid.Children.Add(markerButton);

      markerButton.Click += OnMarkerClick;

      detailsPopup.Opened += OnPopupOpened;
      detailsPopup.Closed += OnPopupClosed;

      popupPlacer = new PopupPlacer(detailsPopup, this);

      markerButton.MouseEnter += delegate {
        if (comments.Length == 1) {
          marker.EditorTextView.AdornmentLayer.HighlightCommentItem(comments[0].Editable.Id, false);
        }
      };

      markerButton.MouseLeave += delegate {
        marker.EditorTextView.AdornmentLayer.StopCommentItemHighlighting();
      };

      // If storage is already updating, the marker starts disabled; otherwise it disables itself
      // when the next update begins.
      if (Storage.Instance.IsInUpdate) {
        this.IsEnabled = false;
      }
      else {
        Storage.Instance.Updating.AddHandler(this, Updating);
      }
    }

    public object GetImageKey() {
      // Any status other than Open counts as fixed, and defects are counted only among open
      // comments. For example, three closed comments give MarkerMultiFixedKey, and three with one
      // open defect give MarkerMultiDefectKey. A single closed comment shows as fixed even with a
      // defect, and an empty array falls through to MarkerNormalKey.
      int fixedCount = this.comments.Count(i => i.StatusValue != CommentStatus.Open);
      int defectCount = this.comments.Count(i => i.HasDefect && i.StatusValue == CommentStatus.Open);

      if (this.comments.Length > 1) {
        if (this.comments.Length == fixedCount) {
          return Images.MarkerMultiFixedKey;
        }
        else if (defectCount >= 1) {
          return Images.MarkerMultiDefectKey;
        }
        else {
          return Images.MarkerMultiKey;
        }
      }
      else if (this.comments.Length == 1 && fixedCount == 1) {
        return Images.MarkerFixedKey;
      }
      else if (this.comments.Length == 1 && defectCount == 1) {
        return Images.MarkerDefectKey;
      }
      else {
        return Images.MarkerNormalKey;
      }
    }

    private void Updating(object sender, EventArgs e) {
      Storage.Instance.Updating.RemoveHandler(this, Updating);
      this.IsEnabled = false;
    }

    private void InitializePopupContent() {
      // Rows are created only once and reused on later clicks; an empty comment array leaves the
      // panel empty, so this check repeats on every click.
      if (itemsPanel.Children.Count != 0) {
        return;
      }

      if (comments == null || comments.Length == 0) {
        return;
      }

      foreach (var item in comments) {
        var ui = default(MarkerUIItem);
        DataBindHelper.PerformWithInstantBinding(() => {
          ui = new MarkerUIItem(item, this.marker);

          ui.Width = 230;
        });

        ui.DetailsButton.Click += OnCommentClick;
        itemsPanel.Children.Add(ui);
      }
    }

    private void OnPopupOpened(object sender, EventArgs e) {
      //Avoid overwriting content while the popup is open.
      Storage.Instance.AutoUpdating += OnAutoUpdating;
    }

    private void OnAutoUpdating(object sender, CancelEventArgs e) {
      e.Cancel = true;
    }

    private void OnPopupClosed(object sender, EventArgs e) {
      Storage.Instance.AutoUpdating -= OnAutoUpdating;
    }

    private void OnCommentClick(object sender, RoutedEventArgs e) {
      detailsPopup.IsOpen = false;
    }

    private void OnMarkerClick(object sender, RoutedEventArgs e) {
      InitializePopupContent(); //First init popup content.
      detailsPopup.IsOpen = !detailsPopup.IsOpen;
    }

    /// <summary>
    /// Positions the popup through a custom placement callback that returns the point last computed
    /// by Update, which also sizes the popup to fit the screen.
    /// </summary>
    private class PopupPlacer {
      private const double MIN_POPUP_HEIGHT = 50d;
      private const string METHOD_UPDATE_POSITION = "UpdatePosition";

      private readonly Popup popup;
      private Rect popupRange;

      public PopupPlacer(Popup popup, FrameworkElement placementTarget) {
        this.popup = popup;
        this.popup.Placement = PlacementMode.Custom;
        this.popup.PlacementTarget = placementTarget;
        this.popup.CustomPopupPlacementCallback = OnCalcPopupPlacement; //Custom method called while popup opening.

        //Update popup placement when placement target is changed.
        placementTarget.LayoutUpdated += delegate {
          // Re-running Update whenever the marker's layout changes keeps the popup with it;
          // nothing happens while the popup is closed.
          if (this.popup.IsOpen) {
            Update();
          }
        };
      }

      public bool IsPopupOpen() {
        return popup.IsOpen;
      }

      public void SetPopupOpen(bool isOpen) {
        if (popup.IsOpen != isOpen) {
          if (isOpen) {
            Update();
          }
          else {
            popup.IsOpen = false;
          }
        }
      }

      /// <summary>
      /// Scales the point by the device transform's horizontal and vertical factors and rounds it
      /// to whole pixels, so with a factor of 1.5, (100, 200) becomes (150, 300). It then returns
      /// the working area of the screen containing that pixel.
      /// </summary>
      private Rect GetCurrentWorkingArea(PresentationSource source, Point point) {
        if (source == null) {
          throw new ArgumentNullException("source");
        }

        double dpiX;
        double dpiY;
        double dx;
        double dy;
        Matrix m = source.CompositionTarget.TransformToDevice;
        dpiX = m.M11;
        dpiY = m.M22;
        dx = point.X;
        dx = Math.Round(dx * dpiX);
        dy = point.Y;
        dy = Math.Round(dy * dpiY);
        var pt = new System.Drawing.Point((int)dx, (int)dy);
        System.Drawing.Rectangle r = System.Windows.Forms.Screen.FromPoint(pt).WorkingArea;
        return new Rect(r.X, r.Y, r.Width, r.Height);
      }

      private void Update() {
        PresentationSource source = PresentationSource.FromVisual(popup);
        if (source != null) {
          double height = 0d;
          Point point = popup.PlacementTarget.PointToScreen(new Point(0, 0) + new Vector(0, 16)); //Clear space for marker item by vertical.
          Rect workingArea = GetCurrentWorkingArea(source, point);

          //Calculate needed height.
          var child = popup.Child as Border;
          if (child != null) {
            // The needed height is the border's top and bottom thickness plus the laid-out height
            // of the inner stack panel; without those children it stays 0 and the minimum applies.
            height += child.BorderThickness.Top + child.BorderThickness.Bottom;
            var childInternal = child.Child as StackPanel;
            if (childInternal != null) {
              height += childInternal.ActualHeight;
            }
          }

          height = Math.Max(MIN_POPUP_HEIGHT, height);

          //Calculate visible height and adjust top if needed.
          double top = point.Y;
          // The space below the marker caps the height, and if that leaves less than the minimum,
          // the popup moves up instead. With a working area ending at 1000, the marker at 970 and
          // a needed height of 200, the visible height is 30, so it becomes 50 with top at 950.
          double calculatedHeight = Math.Min(workingArea.Bottom - point.Y, height);
          if (calculatedHeight < MIN_POPUP_HEIGHT) {
            calculatedHeight = MIN_POPUP_HEIGHT;
            top = workingArea.Bottom - calculatedHeight;
          }

          Rect oldPopupRange = popupRange;
          popupRange = new Rect(popup.PlacementTarget.PointFromScreen(new Point(point.X, top)), new Size(0, calculatedHeight));

          if (popup.IsOpen) {
            if (oldPopupRange != popupRange) {
              popup.Height = popupRange.Height;
            }
          }
          else {
            popup.Height = popupRange.Height;
            popup.IsOpen = true;
            // A second pass is queued at Loaded priority so the height is recomputed after the
            // newly opened content is laid out and its ActualHeight is known.
            popup.Dispatcher.BeginInvoke((Action)Update, System.Windows.Threading.DispatcherPriority.Loaded);
          }
        }
        else {
          popup.IsOpen = false;
        }

        //Refresh placement.
        var mi = popup.GetType().GetMethod(METHOD_UPDATE_POSITION, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        if (mi != null) {
          mi.Invoke(popup, null);
        }
        else {
          popup.Placement = PlacementMode.Absolute;
          popup.Placement = PlacementMode.Custom;
        }
      }

      /// <summary>
      /// The sizes and offset are ignored; the single placement is always the point stored in
      /// popupRange by the last Update.
      /// </summary>
      private CustomPopupPlacement[] OnCalcPopupPlacement(Size popupSize, Size targetSize, Point offset) {
        var targetedPopupPlacement = new CustomPopupPlacement(popupRange.Location, PopupPrimaryAxis.None);

        return new[] { targetedPopupPlacement };
      }
    }
  }
}
