using System.Reflection;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// A data grid whose cell selection can be made as a click makes it (ChooseRevisionsDialog
    /// calls OnSelectingCell by reflection).
    /// </summary>
    public class CustomDataGrid : DataGrid
    {
        private static readonly MethodInfo HandleSelectionForCellInput = typeof(DataGrid).GetMethod(
            "HandleSelectionForCellInput", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Defers the selection changed notification until EndSelectionUpdate.
        /// </summary>
        public void BeginSelectionUpdate()
        {
            BeginUpdateSelectedItems();
        }

        public void EndSelectionUpdate()
        {
            EndUpdateSelectedItems();
        }

        /// <summary>
        /// Selects the cell as a click would, which makes its row the anchor of later shift and
        /// ctrl clicks.
        /// </summary>
        private void OnSelectingCell(DataGridCell cell, bool startDragging, bool allowsExtendSelect, bool allowsMinimalSelect)
        {
            HandleSelectionForCellInput.Invoke(this, new object[] { cell, startDragging, allowsExtendSelect, allowsMinimalSelect });
        }
    }
}
