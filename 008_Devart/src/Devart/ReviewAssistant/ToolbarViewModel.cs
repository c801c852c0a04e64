using System;
using System.Windows.Input;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The board's toolbar. It offers the review link the user has copied to the clipboard.
    /// </summary>
    public class ToolbarViewModel : ViewModelBase
    {
        private string clipboardUrl;
        private ICommand navigateToClipboardUrlCommand;

        public ToolbarViewModel()
        {
            ClipboardWatcher.AddChangedHandler(OnClipboardChanged);
        }

        public event EventHandler ClipboardUrlChanged;

        /// <summary>
        /// The review link in the clipboard; empty when there is none or it was used.
        /// </summary>
        public string ClipboardUrl
        {
            get { return clipboardUrl; }
            set
            {
                if (clipboardUrl != value)
                {
                    clipboardUrl = value;
                    OnPropertyChanged("ClipboardUrl");
                    if (ClipboardUrlChanged != null)
                        ClipboardUrlChanged(this, EventArgs.Empty);
                }
            }
        }

        public ICommand NavigateToClipboardUrlCommand
        {
            get
            {
                return navigateToClipboardUrlCommand ?? (navigateToClipboardUrlCommand = new DelegateCommand(
                    () => !string.IsNullOrEmpty(ClipboardUrl),
                    () =>
                    {
                        var uri = new Uri(ClipboardUrl);
                        ClipboardUrl = string.Empty;
                        ReviewUriHandler.NavigateToUri(uri);
                    }));
            }
        }

        protected override void Dispose(bool disposing)
        {
            ClipboardWatcher.RemoveChangedHandler(OnClipboardChanged);
            base.Dispose(disposing);
        }

        private void OnClipboardChanged(object sender, EventArgs e)
        {
            string text = ClipboardWatcher.GetText().Trim();
            ReviewUriParser.Register();
            Uri uri;
            ClipboardUrl = Uri.TryCreate(text, UriKind.Absolute, out uri) && uri.Scheme == ReviewUriParser.UriScheme ? text : string.Empty;
        }
    }
}
