/*
 * Enabled action that runs the update check and then opens the product's feedback link, reporting
 * success.
 */
namespace Devart.ReviewAssistant
{
    public class FeedbackAction : ActionBase
    {
        public FeedbackAction()
        {
        }

        protected override bool GetEnabledInternal()
        {
            return true;
        }

        protected override bool PerformActionInternal(params object[] args)
        {
            Updater.CheckUpdate();

            MiscUtils.OpenLink(ProductInfo.Instance.FeedbackLink);
            return true;
        }
    }
}
