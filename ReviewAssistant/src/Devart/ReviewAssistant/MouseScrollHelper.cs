/*
 * Sends mouse-wheel messages for a WPF element back into its HwndSource's private hook while the
 * element's tool window is the active window. The static Track either re-hooks an existing helper
 * for the same element or creates one, and keeps it in a static list only if the hook attaches.
 * The helper holds the element and the source through weak references, so it does not keep them
 * alive. Helpers whose element or source has been collected leave the list when a wheel message
 * arrives or when re-tracking fails. If reflection cannot find the private hook method, tracking
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Devart.ReviewAssistant
{
    public class MouseScrollHelper
    {
        private readonly WeakReference uiElement;
        private readonly string toolWindowGuid;

        // target HWND message loop
        private WeakReference hwndSource;

        /// <summary>
        /// Holds one helper per element; Track matches an element by reference against the live
        /// targets.
        /// </summary>
        private static List<MouseScrollHelper> instances
            = new List<MouseScrollHelper>();

        /// <summary>
        /// Null when the non-public instance method is absent, which turns Track into a no-op.
        /// </summary>
        private static MethodInfo hwndSourceHook
            = typeof(HwndSource).GetMethod("HwndSourceHook", BindingFlags.NonPublic | BindingFlags.Instance);

        private MouseScrollHelper(UIElement uiElement, string toolWindowGuid)
        {
            this.uiElement = new WeakReference(uiElement);
            // Adds braces, so "abc" becomes "{abc}", for the case-insensitive comparison with the
            // active window's ObjectKind.
            this.toolWindowGuid = string.Format("{{{0}}}", toolWindowGuid);
        }

        public static void Track(UIElement uiElement, string toolWindowGuid)
        {
            if (hwndSourceHook == null)
                return;

            try
            {
                for (var i = 0; i < instances.Count; ++i)
                {
                    var instance = instances[i];

                    if (instance.uiElement.IsAlive && instance.uiElement.Target == uiElement)
                    {
                        // Re-tracking an element rebinds the hook to the element's current source;
                        // if the element is gone or has no source, the helper is dropped.
                        if (!instance.Track())
                        {
                            Remove(instance);
                        }

                        return;
                    }
                }

                var helper = new MouseScrollHelper(uiElement, toolWindowGuid);
                // The helper is only listed once its hook is attached.
                if (helper.Track())
                {
                    instances.Add(helper);
                }
            }
            catch
            {
                // do nothing
            }
        }

        private static void Remove(MouseScrollHelper instance)
        {
            instances.Remove(instance);
        }

        private bool Track()
        {
            if (!uiElement.IsAlive)
                return false;

            // Detaches from the previous source first, so repeated Track calls never leave a stale
            // or duplicate hook.
            if (hwndSource != null && hwndSource.IsAlive)
            {
                ((HwndSource)hwndSource.Target).RemoveHook(HwndSourceHook);
            }

            // The source is null while the element is not shown in an HWND-based presentation
            // source.
            HwndSource source = PresentationSource.FromVisual((Visual)uiElement.Target) as HwndSource;

            if (source == null)
                return false;

            source.AddHook(HwndSourceHook);
            hwndSource = new WeakReference(source);

            return true;
        }

        private IntPtr HwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // Other messages fall through to a zero return without setting handled.
                if (msg == 0x20A) // WM_MOUSEWHEEL
                {
                    if (hwndSource.IsAlive)
                    {
                        if (uiElement.IsAlive)
                        {
                            var window = VsDocumentUtils.ActiveWindow;

                            string windowGuid = null;
                            if (window != null)
                            {
                                try
                                {
                                    windowGuid = window.ObjectKind;
                                }
                                catch (InvalidCastException)
                                {
                                }
                            }

                            // With no active window, or when ObjectKind throws
                            // InvalidCastException, windowGuid stays null, the comparison fails
                            // and the message passes on.
                            if (string.Equals(toolWindowGuid, windowGuid, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // handled goes in by value inside the array, so the invoked hook's
                                // change to it is not read back.
                                object result = hwndSourceHook.Invoke(
                                    hwndSource.Target,
                                    new object[] { hwnd, msg, wParam, lParam, handled });

                                // this value is used ONLY if message was handled! the actual return value for hwndSource.MessageLoop() is ignored.
                                handled = true;
                                return (IntPtr)result;
                            }
                        }
                        else
                        {
                            ((HwndSource)hwndSource.Target).RemoveHook(HwndSourceHook);
                            // The element was collected, so the hook is detached and the helper
                            // leaves the list.
                            Remove(this);
                        }
                    }
                    else
                    {
                        Remove(this);
                    }
                }
            }
            catch
            {
                // do nothing
            }

            // The zero is used only when handled was set, which this path does not do.
            return IntPtr.Zero;
        }
    }
}
