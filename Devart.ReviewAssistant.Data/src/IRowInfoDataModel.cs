/*
 * Base contract for models that carry a RowInfo, whose Created, Modified and Version columns are
 * mapped into the model's own table.
 */
namespace Devart.ReviewAssistant.Data
{
    public interface IRowInfoDataModel
    {
        #region Properties

        RowInfo RowInfo { get; set; }

        #endregion
    }
}
