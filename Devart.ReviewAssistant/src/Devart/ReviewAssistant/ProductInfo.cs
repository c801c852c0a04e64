/*
 * Answers fixed product facts through one shared instance. The private constructor means callers
 * can only reach it through Instance. The version comes from assembly metadata, and every other
 * value is a constant string or number.
 */
using System;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The product's name, version and the addresses of its pages.
    /// </summary>
    public class ProductInfo
    {
        /// <summary>
        /// Built once by the static initializer, so every caller of Instance gets this same object.
        /// </summary>
        private static readonly ProductInfo instance = new ProductInfo();

        private ProductInfo()
        {
        }

        public static ProductInfo Instance
        {
            get { return instance; }
        }

        public string ProductName
        {
            get { return "Review Assistant"; }
        }

        public string CompanyName
        {
            get { return "Devart"; }
        }

        /// <summary>
        /// The version of this assembly.
        /// </summary>
        public Version ProductVersion
        {
            // Read from the assembly metadata on each call rather than cached, so it always
            // matches the version stamped into the running build.
            get { return typeof(ProductInfo).Assembly.GetName().Version; }
        }

        /// <summary>
        /// The product's number and code at the update service.
        /// </summary>
        public int ProductID
        {
            // A constant, like the other values here; nothing is read from configuration.
            get { return 1; }
        }

        public string SiteCode
        {
            get { return "reviewassistant"; }
        }

        public string Email
        {
            get { return "support@example.com"; }
        }

        public string DownloadPage
        {
            get { return "https://www.example.com/review-assistant/download.html"; }
        }

        public string FeedbackLink
        {
            get { return "https://www.example.com/review-assistant/feedback.html"; }
        }

        public string HelpPage
        {
            get { return "https://www.example.com/review-assistant/help.html"; }
        }

        public string DevartContactPage
        {
            get { return "https://www.example.com/company/contact.html"; }
        }
    }
}
