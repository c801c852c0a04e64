/*
 * Keeps this scroll bar and a separate ScrollViewer in step in both directions. Assigning
 * BoundScrollViewer wires two handlers: user scrolling on the bar moves the viewer, and the
 * viewer's ScrollChanged writes its vertical offset back into Value. For a vertical bar, the range
 * and thumb size are bound one-way to the viewer's scrollable height and viewport height. A shared
 * flag stops each handler from acting while the other is running.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Devart.ReviewAssistant.View
{
    public class BindableScrollBar : ScrollBar
    {
        private ScrollViewer _boundScrollViewer;
        private bool _boundMode;

        public BindableScrollBar()
        {
        }

        public ScrollViewer BoundScrollViewer
        {
            get { return _boundScrollViewer; }
            set
            {
                _boundScrollViewer = value;
                // Handlers and bindings are attached as soon as the property is set, so the
                // assigned viewer must be non-null.
                OnLoadContentFinished();
            }
        }

        public void OnScroll(object sender, ScrollEventArgs e)
        {
            if (_boundMode)
                return;
            _boundMode = true;
            // Page clicks use the viewer's own PageDown/PageUp, and NewValue is ignored for them.
            // Every other scroll type jumps the viewer to NewValue.
            if (e.ScrollEventType == ScrollEventType.LargeIncrement)
                BoundScrollViewer.PageDown();
            else if (e.ScrollEventType == ScrollEventType.LargeDecrement)
                BoundScrollViewer.PageUp();
            else
                BoundScrollViewer.ScrollToVerticalOffset(e.NewValue);
            _boundMode = false;
        }

        public void BoundScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (_boundMode)
                return;
            _boundMode = true;
            Value = e.VerticalOffset;
            _boundMode = false;
        }

        private void OnLoadContentFinished()
        {
            AddHandler(ScrollEvent, new ScrollEventHandler(OnScroll));
            BoundScrollViewer.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(BoundScrollChanged));
            Minimum = 0;
            if (Orientation == System.Windows.Controls.Orientation.Vertical)
            {
                Binding maximumBinding = new Binding("ScrollableHeight") { Source = this.BoundScrollViewer, Mode = BindingMode.OneWay };
                Binding viewportSizeBinding = new Binding("ViewportHeight") { Source = this.BoundScrollViewer, Mode = BindingMode.OneWay };

                SetBinding(MaximumProperty, maximumBinding);
                SetBinding(ViewportSizeProperty, viewportSizeBinding);
            }
        }
    }
}
