/*
 * Base for tool window controls that switch a shared resource dictionary between dark and light
 * color sets according to whether the current theme brushes are dark. Initialize stores the
 * dictionary before calling the base. The main, editor and list item overrides do nothing until it
 * is set, while the toolbar override refreshes images from the toolbar background.
 */
namespace Devart.ReviewAssistant.View
{
	using System.Windows;

	public abstract class ToolWindowControl : ThemedControl
	{
		/// <summary>
		/// Static, so every tool window instance writes colors into one shared dictionary.
		/// </summary>
		private static ResourceDictionary resource;

		protected ToolWindowControl()
		{
		}

		protected override void Initialize()
		{
			SetResource();

			base.Initialize();
		}

		protected override void ValidateMainColors()
		{
			if (resource != null)
			{
				bool isDark = ColorHelper.IsDarkColor(MainBackgroundBrush);

				if (isDark)
				{
					ColorScheme.SetDarkMainColors(resource);
				}
				else
				{
					ColorScheme.SetLightMainColors(resource);
				}
			}
		}

		protected override void ValidateEditorColors()
		{
			if (resource != null)
			{
				bool isDark = ColorHelper.IsDarkColor(EditorBackgroundBrush);

				if (isDark)
				{
					ColorScheme.SetDarkEditorColors(resource);
				}
				else
				{
					ColorScheme.SetLightEditorColors(resource);
				}
			}
		}

		protected override void ValidateListBoxItemColors()
		{
			if (resource != null)
			{
				bool isDark = ColorHelper.IsDarkColor(OptionsListBoxItemSelectedBackgroundBrush);
				ColorScheme.SetOptionsListBoxItemSelectedForeground(resource, isDark);
			}
		}

		protected override void ValidateToolbarColors()
		{
			Images.UpdateDynamicImages(ColorHelper.GetColor(ToolbarBackgroundBrush));
		}

		private static void SetResource()
		{
			resource = ResourceManager.ResourceDictionary;
		}
	}
}
