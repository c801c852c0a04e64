/*
 * Draws a horizontal track with one evenly spaced tick per entry in Ticks and lets the user pick a
 * range of tick indices with two draggable thumbs. Each end's tick label is shown in a read-only
 * text box below it. LeftPosition and RightPosition hold the selected indices; changing either
 * refreshes the labels and redraws the highlighted segment between them. The constructor builds
 * four children: two thumb hit areas, each holding a smaller coloured marker, and two label boxes.
 * ArrangeOverride places them from the current indices and the spacing given by CalculateOffset,
 * while OnRender draws the track, ticks and selection. Dragging captures the mouse on the pressed
 * thumb and turns each pointer move into the nearest tick index.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	///  элемент управления для выбора в пределах Ticks
	/// </summary>
	public class DoubleSlider : Panel
	{
		#region DependencyProperties
		/// <summary>
		/// Index of the range's start in Ticks, default 0; when it is set by dragging, MoveBounds
		/// keeps it strictly below RightPosition.
		/// </summary>
		public static readonly DependencyProperty LeftPositionProperty = DependencyProperty.Register(ResourceStrings.ie(22559648), typeof(int), typeof(DoubleSlider),
			   new FrameworkPropertyMetadata(0, PositionChanged));

		/// <summary>
		/// Index of the range's end, default 1; assigning new Ticks with at least two entries
		/// resets it to the last index.
		/// </summary>
		public static readonly DependencyProperty RightPositionProperty = DependencyProperty.Register(ResourceStrings.ie(22559667), typeof(int), typeof(DoubleSlider),
					   new FrameworkPropertyMetadata(1, PositionChanged));

		public static readonly DependencyProperty SelectionLineColorProperty = DependencyProperty.Register(ResourceStrings.ie(22565588), typeof(Brush), typeof(DoubleSlider),
					   new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(0x00, 0x7a, 0xcc)),
					   Color_PropertyChanged));

		public static readonly DependencyProperty TextColorProperty = DependencyProperty.Register(ResourceStrings.ie(22565613), typeof(Brush), typeof(DoubleSlider),
			   new FrameworkPropertyMetadata(Brushes.Black, TextColor_PropertyChanged));

		public static readonly DependencyProperty ThumbNormalColorProperty = DependencyProperty.Register(ResourceStrings.ie(22565629), typeof(Brush), typeof(DoubleSlider),
			   new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(0x00, 0x7a, 0xcc)), ColorThumbNormalColorPropertyChanged));

		/// <summary>
		/// Marker colour while the pointer is over a thumb. It has no change callback and is read
		/// only by the MouseEnter handlers.
		/// </summary>
		public static readonly DependencyProperty ThumbSelectedColorProperty = DependencyProperty.Register(ResourceStrings.ie(22565524), typeof(Brush), typeof(DoubleSlider),
			   new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(0x55, 0xaa, 0xff))));

		public static readonly DependencyProperty TicksColorProperty = DependencyProperty.Register(ResourceStrings.ie(22565549), typeof(Brush), typeof(DoubleSlider),
			new FrameworkPropertyMetadata(Brushes.LightGray, OnTicksColorPropertyChanged));

		/// <summary>
		/// Tick labels, whose count sets the number of ticks. When this is null or has fewer than
		/// two entries, the thumbs and labels are collapsed and layout and rendering skip the
		/// ticks.
		/// </summary>
		public static readonly DependencyProperty TicksProperty = DependencyProperty.Register(ResourceStrings.ie(22565566), typeof(IList<string>), typeof(DoubleSlider),
			   new FrameworkPropertyMetadata(null, OnTicksPropertyChanged));
		#endregion

		/// <summary>
		/// Created once in InitializeUIComponents and repositioned on every arrange. The Control
		/// panels are the larger transparent hit areas; the other two panels are the coloured
		/// markers inside them.
		/// </summary>
		private TextBox pointLeftTextBox;
		private DockPanel thumbPanelLeft;
		private DockPanel thumbPanelLeftControl;
		private TextBox pointRightTextBox;
		private DockPanel thumbPanelRight;
		private DockPanel thumbPanelRightControl;

		#region Properties
		public int LeftPosition
		{
			get { return (int)GetValue(LeftPositionProperty); }
			set { SetValue(LeftPositionProperty, value); }
		}

		public int RightPosition
		{
			get { return (int)GetValue(RightPositionProperty); }
			set { SetValue(RightPositionProperty, value); }
		}

		public Brush SelectionLineColor
		{
			get { return (Brush)GetValue(SelectionLineColorProperty); }
			set { SetValue(SelectionLineColorProperty, value); }
		}

		public Brush TextColor
		{
			get { return (Brush)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		public Brush ThumbNormalColor
		{
			get { return (Brush)GetValue(ThumbNormalColorProperty); }
			set { SetValue(ThumbNormalColorProperty, value); }
		}

		public Brush ThumbSelectedColor
		{
			get { return (Brush)GetValue(ThumbSelectedColorProperty); }
			set { SetValue(ThumbSelectedColorProperty, value); }
		}

		public IList<string> Ticks
		{
			get { return (IList<string>)GetValue(TicksProperty); }
			set { SetValue(TicksProperty, value); }
		}

		public Brush TicksColor
		{
			get { return (Brush)GetValue(TicksColorProperty); }
			set { SetValue(TicksColorProperty, value); }
		}
		#endregion

		public DoubleSlider()
		{
			// Округление границ
			SnapsToDevicePixels = true;
			Loaded += Slider_Loaded;
			// The fixed height leaves room for thumbs from y 1, the track at y 12 and labels from
			// y 20, since MeasureOverride reports no size of its own.
			Height = 35;

			InitializeUIComponents();
		}

		#region Overrides
		protected override Size ArrangeOverride(Size finalSize)
		{
			ArrangeThumbsAndPoints(finalSize.Width);
			return finalSize;
		}

		protected override Geometry GetLayoutClip(Size layoutSlotSize)
		{
			if (ClipToBounds)
			{
				// When ClipToBounds is off, no clip is returned, so thumbs and labels may draw
				// past the panel's edges.
				return new RectangleGeometry(new Rect(RenderSize));
			}
			return null;
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			Size infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
			foreach (UIElement child in InternalChildren)
			{
				if (child != null)
				{
					// An unbounded measure gives each child its natural size, which
					// ArrangeThumbsAndPoints and ArrangePoints then read through DesiredSize.
					child.Measure(infiniteSize);
				}
			}

			// Reports a zero desired size; the panel's extent comes from its explicit Height and
			// from the width its parent gives it.
			return new Size();
		}

		protected override void OnRender(DrawingContext dc)
		{
			if (dc == null)
			{
				return;
			}

			double leftOffset = 10;

			// Линия слайдера
			Pen ticksPen = new Pen(TicksColor, 2);
			// The track runs at y 12 with a 10-unit inset on each side.
			dc.DrawLine(ticksPen, new Point(leftOffset, 12), new Point(ActualWidth - leftOffset, 12));

			if (Ticks != null && Ticks.Count >= 2)
			{
				double betweenTicksDistance = CalculateOffset(ActualWidth);
				// The first tick sits half a pen width right of the inset, at x 11; with a spacing
				// of 50 the next ones fall at 61, 111 and so on.
				double cursor = leftOffset + ticksPen.Thickness / 2;
				int index;
				for (index = 0; index < Ticks.Count; index++)
				{
					// Рисование засечек
					dc.DrawLine(ticksPen, new Point(cursor, 8), new Point(cursor, 16));
					cursor += betweenTicksDistance;
				}
				Pen boundPen = new Pen(SelectionLineColor, 3);
				// The selection segment runs from index LeftPosition to RightPosition, using the
				// same spacing and inset as the thumbs.
				dc.DrawLine(boundPen, new Point(LeftPosition * betweenTicksDistance + leftOffset, 12), new Point(RightPosition * betweenTicksDistance + leftOffset, 12));
			}

			base.OnRender(dc);
		}
		#endregion

		private static void PositionChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			try
			{
				DoubleSlider slider = o as DoubleSlider;
				if (slider != null && slider.Ticks != null)
				{
					slider.SetPointValues();
					slider.InvalidateVisual();
				}
			}
			catch (Exception e)
			{
				// Exceptions raised in property callbacks go to the registered failure handler
				// instead of propagating into the property system.
				GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(e, ResourceStrings.ie(22565186));
			}
		}

		private static void Color_PropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			try
			{
				DoubleSlider slider = o as DoubleSlider;
				if (slider != null)
				{
					slider.InvalidateVisual();
				}
			}
			catch (Exception e)
			{
				GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(e, ResourceStrings.ie(22565224));
			}
		}

		private static void TextColor_PropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			try
			{
				DoubleSlider slider = o as DoubleSlider;
				if (slider != null)
				{
					// Label boxes take the initial TextColor when they are created; later changes
					// are pushed to them here.
					Brush textColor = (Brush)args.NewValue;
					slider.pointLeftTextBox.Foreground = textColor;
					slider.pointRightTextBox.Foreground = textColor;
				}
			}
			catch (Exception e)
			{
				GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(e, ResourceStrings.ie(22565144));
			}
		}

		private static void ColorThumbNormalColorPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			try
			{
				DoubleSlider slider = o as DoubleSlider;
				if (slider != null)
				{
					// Only the inner markers are recoloured; the outer hit areas stay transparent.
					Brush color = (Brush)args.NewValue;
					slider.thumbPanelLeft.Background = color;
					slider.thumbPanelRight.Background = color;
				}
			}
			catch (Exception e)
			{
				GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(e, ResourceStrings.ie(22565319));
			}
		}

		private static void OnTicksColorPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			try
			{
				DoubleSlider slider = o as DoubleSlider;
				if (slider != null)
				{
					slider.InvalidateVisual();
				}
			}
			catch (Exception e)
			{
				GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(e, ResourceStrings.ie(22565365));
			}
		}

		private static void OnTicksPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			DoubleSlider slider = o as DoubleSlider;
			if (slider == null)
			{
				return;
			}

			try
			{
				IList<string> ticks = (IList<string>)args.NewValue;
				Visibility visibility;
				// Two ticks is the minimum because CalculateOffset divides by Ticks.Count - 1.
				if (ticks != null && ticks.Count >= 2)
				{
					var ticksList = new List<string>(ticks);
					visibility = Visibility.Visible;
					slider.thumbPanelLeftControl.Visibility = visibility;
					slider.thumbPanelRightControl.Visibility = visibility;
					slider.pointLeftTextBox.Visibility = visibility;
					slider.pointRightTextBox.Visibility = visibility;
					// Labels are filled before RightPosition changes; if it does change,
					// PositionChanged fills them again.
					slider.SetPointValues();

					int lastTickIndex = ticksList.Count - 1;
					// Setting RightPosition to the last index runs PositionChanged, which relabels
					// and redraws. If it already equals that index, no change event fires, so the
					// redraw is requested directly. LeftPosition is kept as it is.
					if (slider.RightPosition != lastTickIndex)
					{
						slider.RightPosition = lastTickIndex;
					}
					else
					{
						slider.InvalidateVisual();
					}
				}
				else
				{
					// With null or fewer than two ticks, the thumbs and labels collapse while the
					// bare track is still drawn.
					visibility = Visibility.Collapsed;
					slider.thumbPanelLeftControl.Visibility = visibility;
					slider.thumbPanelRightControl.Visibility = visibility;
					slider.pointLeftTextBox.Visibility = visibility;
					slider.pointRightTextBox.Visibility = visibility;
				}
			}
			catch (Exception e)
			{
				GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(e, ResourceStrings.ie(22565277));
			}
		}

		private static DockPanel GetNewThumbPanel()
		{
			// A transparent 18x22 hit area that receives the mouse events; its ZIndex of 1 keeps
			// it above the label boxes, which use 0.
			DockPanel thumb = new DockPanel();
			thumb.Width = 18;
			thumb.Height = 22;
			thumb.Background = Brushes.Transparent;
			Panel.SetZIndex(thumb, 1);
			return thumb;
		}

		private void InitializeUIComponents()
		{
			thumbPanelLeftControl = GetNewThumbPanel();
			Children.Add(thumbPanelLeftControl);
			thumbPanelLeftControl.MouseDown += thumbLeft_MouseDown;
			// Releasing the button ends the drag: capture is released, the move handler is
			// detached so later moves are ignored, and the marker returns to its normal colour.
			thumbPanelLeftControl.MouseUp += delegate
			{
				thumbPanelLeftControl.ReleaseMouseCapture();
				thumbPanelLeftControl.MouseMove -= thumbLeft_MouseMove;
				thumbPanelLeft.Background = ThumbNormalColor;
			};
			thumbPanelLeftControl.MouseEnter += delegate
			{
				thumbPanelLeft.Background = ThumbSelectedColor;
			};
			thumbPanelLeftControl.MouseLeave += delegate
			{
				thumbPanelLeft.Background = ThumbNormalColor;
			};
			thumbPanelRightControl = GetNewThumbPanel();
			Children.Add(thumbPanelRightControl);
			thumbPanelRightControl.MouseDown += thumbRight_MouseDown;
			thumbPanelRightControl.MouseUp += delegate
			{
				thumbPanelRightControl.ReleaseMouseCapture();
				thumbPanelRightControl.MouseMove -= thumbRight_MouseMove;
				thumbPanelRight.Background = ThumbNormalColor;
			};
			thumbPanelRightControl.MouseEnter += delegate
			{
				thumbPanelRight.Background = ThumbSelectedColor;
			};
			thumbPanelRightControl.MouseLeave += delegate
			{
				thumbPanelRight.Background = ThumbNormalColor;
			};

			thumbPanelLeft = GetThumbPanel();
			thumbPanelLeftControl.Children.Add(thumbPanelLeft);
			thumbPanelRight = GetThumbPanel();
			thumbPanelRightControl.Children.Add(thumbPanelRight);

			pointLeftTextBox = GetNewTextBox();
			Children.Add(pointLeftTextBox);
			pointRightTextBox = GetNewTextBox();
			Children.Add(pointRightTextBox);
		}

		private TextBox GetNewTextBox()
		{
			TextBox tx = new TextBox();
			tx.Foreground = TextColor;
			tx.Background = Brushes.Transparent;
			tx.BorderThickness = new Thickness(0);
			tx.Padding = new Thickness(0);
			tx.IsReadOnly = true;
			tx.FontSize = 12;
			tx.Height = 21;
			tx.VerticalContentAlignment = VerticalAlignment.Stretch;
			Panel.SetZIndex(tx, 0);
			FocusHelper.SetSelectOnMouseFocus(tx, true);
			FocusHelper.SetSelectOnKeyboardFocus(tx, true);
			return tx;
		}

		private DockPanel GetThumbPanel()
		{
			// A coloured 6x14 marker drawn inside a thumb's hit area; ArrangePoints uses its width
			// to line the labels up with the thumbs.
			DockPanel l = new DockPanel();
			l.Background = ThumbNormalColor;
			l.Width = 6;
			l.Height = 14;
			return l;
		}

		// заполняем полю значений
		private void SetPointValues()
		{
			// An index at or beyond Ticks.Count produces an empty label.
			IList<string> ticks = Ticks;
			if (ticks != null)
			{
				pointLeftTextBox.Text = LeftPosition < ticks.Count ? ticks[LeftPosition] : string.Empty;
				pointRightTextBox.Text = RightPosition < ticks.Count ? ticks[RightPosition] : string.Empty;
			}
		}

		/// <summary>
		/// Переинициализация координат границ подбора
		/// </summary>
		private void MoveBounds(bool left)
		{
			// Runs on each mouse move while a thumb is dragged; the left argument chooses which
			// end moves.
			if (Ticks == null)
			{
				return;
			}

			Point point = Mouse.GetPosition(this);
			double edgeMargin = 11;
			// The pointer must lie between 11 and ActualWidth - 11; outside that band the thumb
			// does not move.
			if (point.X >= edgeMargin && point.X <= ActualWidth - edgeMargin)
			{
				// Rounds to the nearest tick; e.g. width 222 with 5 ticks gives spacing 50, so x
				// 130 maps to 2.
				int position = Math.Min(Ticks.Count - 1, (int)Math.Round((point.X - 10) / CalculateOffset(ActualWidth)));
				if (left)
				{
					// The left end moves only to a tick strictly before the right end, and the
					// right end only to one strictly after the left, so the two indices never
					// meet. An unchanged index is not reassigned.
					if (position < RightPosition && position != LeftPosition)
					{
						LeftPosition = position;
					}
				}
				else
				{
					if (position > LeftPosition && position != RightPosition)
					{
						RightPosition = position;
					}
				}
			}
		}

		private void Slider_Loaded(object sender, RoutedEventArgs e)
		{
			VisualEdgeMode = EdgeMode.Aliased;
		}

		/// <summary>
		/// Смещение по оси Х
		/// </summary>
		/// <param name="actualWidth">Ширина контрола</param>
		private double CalculateOffset(double actualWidth)
		{
			// The spacing between adjacent ticks is the width minus the 10-unit inset on each side
			// and the 2-unit pen, split into Count - 1 gaps; width 222 with 5 ticks gives 50.
			// Callers need Ticks with at least two entries.
			return (actualWidth - 2 * 10 - 2) / (Ticks.Count - 1);
		}

		/// <summary>
		/// Расстановка ползунков и полей значений
		/// </summary>
		/// <param name="controlWidth">Ширина контрола</param>
		private void ArrangeThumbsAndPoints(double controlWidth)
		{
			// Without at least two ticks there is nothing to place; OnTicksPropertyChanged has
			// already collapsed the children in that case.
			if (Ticks == null || Ticks.Count < 2)
			{
				return;
			}

			double betweenTicksDistance = CalculateOffset(controlWidth);

			// Точки для ползунков
			double oldLeftOffset = LeftPosition * betweenTicksDistance + 10;
			double oldRightOffset = RightPosition * betweenTicksDistance + 10;

			// Размещаем на новые места
			double leftOffset = oldLeftOffset - thumbPanelLeftControl.Width / 2 + 1;
			// Centres each 18-wide hit area on its tick, shifted one unit right: index 2 with
			// spacing 50 puts the tick at x 110 and the hit area's left edge at 102.
			double rightOffset = oldRightOffset - thumbPanelRightControl.Width / 2 + 1;
			thumbPanelLeftControl.Arrange(new Rect(new Point(leftOffset, 1), thumbPanelLeftControl.DesiredSize));
			thumbPanelRightControl.Arrange(new Rect(new Point(rightOffset, 1), thumbPanelRightControl.DesiredSize));

			// Размещаем поля значений
			ArrangePoints(controlWidth, oldLeftOffset, oldRightOffset);
		}

		/// <summary>
		/// Размещение поля значений
		/// </summary>
		/// <param name="controlWidth">Ширина контрола</param>
		/// <param name="oldLeftOffset">Старое положение левой границы</param>
		/// <param name="oldRightOffset">Старое положение правой границы</param>
		private void ArrangePoints(double controlWidth, double oldLeftOffset, double oldRightOffset)
		{
			var leftLabelWidth = pointLeftTextBox.DesiredSize.Width;
			var rightLabelWidth = pointRightTextBox.DesiredSize.Width;

			// This is where the left label would end if it started at the left tick.
			double leftLabelRightEdge = oldLeftOffset + leftLabelWidth;
			// The left label starts 5 units left of the left tick, the marker width 6 minus 1.
			oldLeftOffset -= thumbPanelLeft.Width - 1;

			// The right label is placed so that it ends 6 units, one marker width, to the right of
			// the right tick.
			oldRightOffset -= rightLabelWidth - thumbPanelRight.Width;
			double rightLabelEdge = controlWidth - 10;

			if (leftLabelRightEdge >= oldRightOffset)
			{
				// смещение левой
				double delta = leftLabelWidth + rightLabelWidth;
				// The labels touch or overlap, so the left label moves left by half of the
				// shortfall between their combined width and the span they cover. Example: ticks
				// at 110 and 160 with both labels 40 wide give a left start of 105, a right start
				// of 126, a span of 61 and a shortfall of 19. The left label then starts at 95.5
				// and the right one at 140.5.
				oldLeftOffset -= (delta - (oldRightOffset + rightLabelWidth - oldLeftOffset)) / 2;
				// The right label follows the left one with a 5-unit gap.
				oldRightOffset = oldLeftOffset + leftLabelWidth + 5;

				// если правая граница еще не жмется плотно - смещаем ее
				if ((oldRightOffset + pointRightTextBox.DesiredSize.Width) > rightLabelEdge)
				{
					// If the right label now runs past the right inset at controlWidth - 10, both
					// labels shift left by the excess plus one.
					double overflow = oldLeftOffset + pointLeftTextBox.DesiredSize.Width + pointRightTextBox.DesiredSize.Width - rightLabelEdge + 1;
					oldLeftOffset -= overflow;
					oldRightOffset -= overflow;
				}
				// если левая граница еще не жмется плотно - смещаем ее
				else if (oldLeftOffset < 10)
				{
					// If the left label starts before the 10-unit inset, both labels move by the
					// same amount so that the left label starts at x 5.
					double shift = oldLeftOffset - 10 + (thumbPanelLeft.Width - 1);
					oldLeftOffset -= shift;
					oldRightOffset -= shift;
				}
			}

			// Labels sit in the row starting at y 20, below the thumbs.
			pointLeftTextBox.Arrange(new Rect(new Point(oldLeftOffset, 20), pointLeftTextBox.DesiredSize));
			pointRightTextBox.Arrange(new Rect(new Point(oldRightOffset, 20), pointRightTextBox.DesiredSize));
		}

		#region Mouse events
		private void thumbLeft_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Capturing the mouse keeps move events coming to this thumb even when the pointer
			// leaves it during the drag. The move handler is attached only for the drag's
			// duration.
			thumbPanelLeftControl.CaptureMouse();
			thumbPanelLeftControl.MouseMove += thumbLeft_MouseMove;
		}

		private void thumbLeft_MouseMove(object sender, MouseEventArgs e)
		{
			MoveBounds(true);
		}

		private void thumbRight_MouseDown(object sender, MouseButtonEventArgs e)
		{
			thumbPanelRightControl.CaptureMouse();
			thumbPanelRightControl.MouseMove += thumbRight_MouseMove;
		}

		private void thumbRight_MouseMove(object sender, MouseEventArgs e)
		{
			MoveBounds(false);
		}

		#endregion
	}
}
