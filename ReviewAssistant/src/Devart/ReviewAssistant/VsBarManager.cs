/*
 * A single lazily created instance, reachable only through Instance; UpdateView asks
 * VsDocumentUtils to refresh the command UI.
 */
namespace Devart.ReviewAssistant {
  public class VsBarManager: IBarManager {
    private static VsBarManager instance;

    private VsBarManager() {
    }

    public static VsBarManager Instance {
      get {
        if (instance == null) {
          instance = new VsBarManager();
        }

        return instance;
      }
    }

    public void UpdateView() {
      VsDocumentUtils.UpdateCommandsUI();
    }
  }
}
