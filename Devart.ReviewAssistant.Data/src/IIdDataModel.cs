/*
 * Adds a Guid Id to the RowInfo contract and is in turn extended by IDeletableDataModel.
 */
using System;

namespace Devart.ReviewAssistant.Data
{
    public interface IIdDataModel : IRowInfoDataModel
    {
        #region Properties

        Guid Id { get; set; }

        #endregion
    }
}
