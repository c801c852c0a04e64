using DevExpress.Data;
using DevExpress.Xpf.Grid;

namespace Devart.ReviewAssistant.Reports
{
  /// <summary>
  /// Custom grid table view.
  /// </summary>
  public class CustomTableView : TableView
  {
    #region // Constructors

    // Initializes a new instance of the CustomTableView class.
    public CustomTableView()
    {

    }

    #endregion
  }
}
