/*
 * Holds one constant, the version number of this contract set.
 */
namespace Devart.ReviewAssistant.Contracts
{
  public static class ContractInfo
  {
    #region Fields
    public const int ContractVersion = 48;
    #endregion
  }
}
