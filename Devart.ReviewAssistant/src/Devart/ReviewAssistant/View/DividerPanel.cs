/*
 * Lays children out in a horizontal row and draws a vertical divider line in the gap between each
 * pair of visible children. When UseOnlyLeftAlign is true, measuring is the stock StackPanel's.
 * When it is false, children are measured from last to first so the first child gets whatever
 * width the others leave. Every arrange pass invalidates the visual, so OnRender places the
 * dividers from the children's current actual widths and margins, centred vertically.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Devart.ReviewAssistant.View
{
	public class DividerPanel : StackPanel
	{
		public DividerPanel()
		{
			Orientation = Orientation.Horizontal;
		}

		#region DependencyProperties
		public static readonly DependencyProperty DividerHeightProperty = DependencyProperty.Register(ResourceStrings.ie(22565502), typeof(double), typeof(DividerPanel),
			new PropertyMetadata(16.0));

		public static readonly DependencyProperty DividerForegroundProperty = DependencyProperty.Register(ResourceStrings.ie(22565386), typeof(Brush), typeof(DividerPanel),
			   new PropertyMetadata(Brushes.Gray));

		public static readonly DependencyProperty DividerWidthProperty = DependencyProperty.Register(ResourceStrings.ie(22565410), typeof(double), typeof(DividerPanel),
			new PropertyMetadata(1.0));

		public static readonly DependencyProperty UseOnlyLeftAlignProperty = DependencyProperty.Register(ResourceStrings.ie(22565437), typeof(bool), typeof(DividerPanel),
			new PropertyMetadata(true));
		#endregion

		#region Properties
		public double DividerHeight
		{
			get { return (double)GetValue(DividerHeightProperty); }
			set { SetValue(DividerHeightProperty, value); }
		}

		public double DividerWidth
		{
			get { return (double)GetValue(DividerWidthProperty); }
			set { SetValue(DividerWidthProperty, value); }
		}

		public Brush DividerForeground
		{
			get { return (Brush)GetValue(DividerForegroundProperty); }
			set { SetValue(DividerForegroundProperty, value); }
		}

		public bool UseOnlyLeftAlign
		{
			get { return (bool)GetValue(UseOnlyLeftAlignProperty); }
			set { SetValue(UseOnlyLeftAlignProperty, value); }
		}
		#endregion

		protected override Size MeasureOverride(Size availableSize)
		{
			if (UseOnlyLeftAlign)
			{
				return base.MeasureOverride(availableSize);
			}

			double desiredHeight = 0;
			double totalWidth = 0;

			// Walks backwards so that totalWidth already holds every later child's width when the
			// first child is reached. Example: with 300 available and later children measuring 80
			// and 60, the first child is offered 160, or its MinWidth plus horizontal margins if
			// that is larger.
			for (int i = Children.Count - 1; i >= 0; i--)
			{
				var element = Children[i] as FrameworkElement;
				if (i == 0)
				{
					var minWidth = element.MinWidth + element.Margin.Right + element.Margin.Left;
					var width = availableSize.Width - totalWidth;
					element.Measure(new Size(Math.Max(width, minWidth), availableSize.Height));
				}
				else
				{
					element.Measure(availableSize);
				}

				// подсчитаем высоту и ширину
				if (element.DesiredSize.Height > desiredHeight)
				{
					desiredHeight = element.DesiredSize.Height;
				}
				totalWidth += element.DesiredSize.Width;
			}
			return new Size(Math.Min(totalWidth, availableSize.Width), Math.Min(desiredHeight, availableSize.Height));
		}

		protected override Size ArrangeOverride(Size arrangeSize)
		{
			// OnRender reads each child's ActualWidth, which changes on arrange, so the dividers
			// are redrawn after every layout pass.
			this.InvalidateVisual();
			return base.ArrangeOverride(arrangeSize);
		}

		protected override void OnRender(DrawingContext dc)
		{
			base.OnRender(dc);
			VisualEdgeMode = EdgeMode.Aliased;

			Pen pen = new Pen(DividerForeground, DividerWidth);

			double left = 0;
			double rightMargin = 0;
			// Centres the divider vertically: with ActualHeight 24 and DividerHeight 16 the line
			// runs from y 4 to y 20.
			double high = (ActualHeight - DividerHeight) / 2;
			double low = high + DividerHeight;
			bool afterVisibleChild = false;
			FrameworkElement child;
			foreach (object o in Children)
			{
				child = o as FrameworkElement;
				// Collapsed children take no space and are skipped. Hidden children still advance
				// the x position, but they get no divider before them and do not count as a
				// previous visible child.
				if (child != null && child.Visibility != Visibility.Collapsed)
				{
					double newLeftMargin = child.Margin.Left;
					double newRightMargin = child.Margin.Right;
					double childWidth = child.ActualWidth;
					if (child.Visibility == Visibility.Visible)
					{
						if (afterVisibleChild)
						{
							// Puts the line in the middle of the gap between the previous child's
							// right margin and this child's left margin. Example: a first child
							// with no left margin, width 50 and right margin 4, followed by a
							// child with left margin 6, leaves left at 50, so the divider is drawn
							// at 50 + (4 + 6) / 2 = 55.
							double dividerX = left + (rightMargin + newLeftMargin) / 2;
							dc.DrawLine(pen, new Point(dividerX, high), new Point(dividerX, low));
						}
						afterVisibleChild = true;
					}
					left = left + rightMargin + newLeftMargin + childWidth;
					rightMargin = newRightMargin;
				}
			}
		}
	}
}
