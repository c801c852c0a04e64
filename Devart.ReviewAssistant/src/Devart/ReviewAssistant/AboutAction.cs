/*
 * Action that is always enabled; it runs an update check and then shows the About dialog.
 */
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
  public class AboutAction : ActionBase
  {
    protected override bool GetEnabledInternal()
    {
      return true;
    }

    protected override bool PerformActionInternal(params object[] args)
    {
      Updater.CheckUpdate();
      DialogHelper.ShowDialog(new AboutDialog(), false);
      return true;
    }
  }
}
