/*
 * Always enabled. Performing it opens the product info's help page in the default browser and
 * reports success.
 */
namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Opens the product's help.
    /// </summary>
    public class HelpAction : ActionBase
    {
        protected override bool GetEnabledInternal()
        {
            return true;
        }

        protected override bool PerformActionInternal(params object[] args)
        {
            MiscUtils.OpenLink(ProductInfo.Instance.HelpPage);
            return true;
        }
    }
}
