/*
 * Extends the Id contract with an IsDeleted flag, completing the chain IRowInfoDataModel,
 * IIdDataModel, IDeletableDataModel.
 */
namespace Devart.ReviewAssistant.Data
{
    public interface IDeletableDataModel : IIdDataModel
    {
        #region Properties

        bool IsDeleted { get; set; }

        #endregion
    }
}
