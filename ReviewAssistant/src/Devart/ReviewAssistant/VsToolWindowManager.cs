/*
 * Opens the extension's tool windows, picked either by a fixed ToolWindowType or by a control type
 * registered earlier with RegisterToolWindow. Both routes end in ActivateToolWindowFrame. It
 * checks for updates, gets or creates the frame from the window type's GUID, shows it and, for tab
 * parameters, switches the hosted tabbed control to the requested page. When Show fails, the
 * failure becomes a detailed error report and the frame is then shown without activation.
 */
namespace Devart.ReviewAssistant
{
	using System;
	using System.Collections.Generic;
	using System.Security.Permissions;
	using System.Reflection;

	using Microsoft.VisualStudio.Shell.Interop;

	using Devart.ReviewAssistant.Utils;
	using Devart.ReviewAssistant.View;

	public class VsToolWindowManager: IToolWindowManager
	{
		private static VsToolWindowManager instance;

		/// <summary>
		/// Maps control types to the tool window types that host them; registering a control again
		/// replaces its window.
		/// </summary>
		private Dictionary<Type, Type> windowMap = new Dictionary<Type, Type>();

		private VsToolWindowManager()
		{
		}

		public static VsToolWindowManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new VsToolWindowManager();
				}
				
				return instance;
			}
		}

		#region IToolWindowManager Members

		public void ActivateToolWindow(ToolWindowType toolWindowType, WindowActivationParams activationParams)
		{
			ActivateToolWindowFrame(ConvertToType(toolWindowType), activationParams);
		}

		public void ActivateToolWindow(Type toolControlType, WindowActivationParams activationParams)
		{
			// The indexer throws KeyNotFoundException for a control type that was never
			// registered.
			ActivateToolWindowFrame(windowMap[toolControlType], activationParams);
		}

		public void RegisterToolWindow(Type toolControlType, Type toolWindowType)
		{
			windowMap[toolControlType] = toolWindowType;
		}

		#endregion

		#region Private methods

		private void ActivateToolWindowFrame(Type toolWindowType, WindowActivationParams activationParams)
		{
			Updater.CheckUpdate();

			// true asks for the frame to be created if it doesn't exist yet, so null here means it
			// couldn't be created.
			IVsWindowFrame frame = VsDocumentUtils.GetToolWindowFrame(toolWindowType.GUID, true);
			if (frame == null)
			{
				throw new NotSupportedException(Strings.CanNotCreateWindow);
			}

			try
			{
				frame.Show();
			}
			catch (Exception ex)
			{
				try
				{
					object activeDoc;
					frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out activeDoc);
					VSSETFRAMEPOS[] frameInfo = new VSSETFRAMEPOS[1];
					Guid unknown;
					int x, y, width, height;
					frame.GetFramePos(frameInfo, out unknown, out x, out y, out width, out height);

					object element = frame;
					// Follows Machine, Hive, then VSLocalRegistryRoot by reflection starting from
					// the frame, stopping at the first missing property or null value; the last
					// value reached becomes the message only if it is a string.
					string[] properties = new string[] { "Machine", "Hive", "VSLocalRegistryRoot" };
					foreach (string propertyName in properties)
					{
						PropertyInfo pi = element.GetType().GetProperty(propertyName);
						if (pi == null)
						{
							break;
						}

						element = pi.GetValue(element, null);
						if (element == null)
						{
							break;
						}
					}

					string errorMessage = element as string ?? "Unexpected Value";
					// The caller text names the window and the message carries the frame position,
					// so the same window failing at the same position is reported once per
					// session.
					VsOperationFailedProvider.HandleException(
						new InvalidOperationException(
							string.Format(
"Message={0}, VSSETFRAMEPOS={1}, GUID={2}, X={3}, Y={4}, CX={5}, CY={6}",
errorMessage, frameInfo[0], unknown, x, y, width, height), 
							ex
							),
						"ActivateToolWindow() " + toolWindowType.Name
					);
				}
				finally
				{
					// Runs whether or not the diagnostics succeed, so the frame still appears,
					// only without taking focus.
					frame.ShowNoActivate();
				}
			}

			// activation in tab
			TabWindowActivationParams tabActivationParams = activationParams as TabWindowActivationParams;
			// Only tab parameters that name a page type switch tabs; a pane whose content isn't a
			// TabbedToolWindowControl is left as it is.
			if (tabActivationParams != null && tabActivationParams.TabPageControlType != null)
			{
				Microsoft.VisualStudio.Shell.ToolWindowPane toolWindowPane = VsDocumentUtils.GetDocumentView<Microsoft.VisualStudio.Shell.ToolWindowPane>(frame);
				if (toolWindowPane != null)
				{
					TabbedToolWindowControl control = toolWindowPane.Content as TabbedToolWindowControl;
					if (control != null)
					{
						control.ActivateTab(tabActivationParams.TabPageControlType);
					}
				}
			}
		}

		private Type ConvertToType(ToolWindowType toolWindowType)
		{
			switch(toolWindowType)
			{
				case ToolWindowType.Board:
					return typeof(BoardToolWindow);
				case ToolWindowType.Options:
					return typeof(OptionsToolWindow);
				case ToolWindowType.Reports:
					return typeof(ReportsToolWindow);
			}

			// Any other value yields null.
			return null;
		}

		#endregion
	}
}
