/*
 * Opens review links that use the custom scheme. NavigateToUri raises UriNavigating, accepts only
 * comment commands, checks that a project and at least one id are present, and starts one
 * UriNavigation. UriNavigation first waits out any storage update in progress. It then makes sure
 * the connection points at the link's server, logging in again if needed, and fetches the review
 * status. Next it adjusts the filter options so that a storage reload includes the target. After
 * the next Updated event it shows the board and moves to the review or comment. The static
 * _updateHelper marks that a navigation is running, and ClearStateAndExit resets it. GetReviewUri
 * builds such a link from the configured server URL.
 */
using System;

using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
    public static class ReviewUriHandler
    {
        /// <summary>
        /// Non-null while a navigation runs, so further NavigateToUri calls return false until
        /// ClearStateAndExit resets it.
        /// </summary>
        private static UriNavigation _updateHelper;

        /// <summary>
        /// Raised for every URI passed in, before any check, so subscribers also see links that are
        /// later rejected.
        /// </summary>
        public static event ParamEventHandler<Uri> UriNavigating;

        public static bool NavigateToUri(Uri reviewUri)
        {
            var uriNavigating = UriNavigating;
            if (uriNavigating != null)
                uriNavigating(null, ParamEventArgs.From(reviewUri));

            // The command name is upper-cased first, so the match ignores case.
            if (reviewUri.CommandName().ToUpperInvariant() != CommandNames.Comment)
                return false;

            if (_updateHelper != null) // we already navigate
                return false;

            if (string.IsNullOrEmpty(reviewUri.Project()))
            {
                MessageWindow.Show(Resources.Strings.ReviewUriHandlerFailedOpenReview, MessageIconType.Error,
                    Resources.Strings.ReviewUriHandlerProjectNotSpecified);
                return false;
            }

            // An id of 0 counts as absent, so at least one of review and comment must be nonzero.
            if (reviewUri.ReviewId() == 0 && reviewUri.CommentId() == 0)
            {
                MessageWindow.Show(Resources.Strings.ReviewUriHandlerFailedOpenReview, MessageIconType.Error,
                    Resources.Strings.ReviewUriHandlerResourceNotFound);
                return false;
            }

            // Assigned before Start because Start may run the whole navigation at once and reset
            // the field. Returning true only means navigation began, since it can still fail
            // later.
            _updateHelper = new UriNavigation(reviewUri);
            _updateHelper.Start();
            return true;
        }

        public static string GetReviewUri(int reviewNumericId, string project, int commentNumericId = 0)
        {
            var serverUrl = ReviewAssistantOptions.Instance.ConnectionOptions.ServerUrl;
            var slashpos = serverUrl.IndexOf("//");
            return ReviewUriParser.UriScheme + "://" +
                   serverUrl.Substring(slashpos + 2).TrimEnd('/') +
                   "/comment?project=" + Uri.EscapeDataString(project) + "&review=" + reviewNumericId +
                   (commentNumericId != 0 ? "&comment=" + commentNumericId : string.Empty);
        }

        /// <summary>
        /// Navigate to resource.
        /// </summary>
        /// <param name="reviewUri">Uri to navigate.</param>
        /// <returns>True if login is successfull or already logged in, otherwise false.</returns>
        private static bool NavigateToReview(Uri reviewUri)
        {
            Uri currentUri = null;
            // Port 80 is read as "no explicit port", so LoginToServer resets it to match the
            // scheme being tried (80 for http, 443 for https).
            bool isDefaultPort = reviewUri.Port == SchemePort(Uri.UriSchemeHttp);
            // The scheme comes from the saved server URL, with http as the fallback. If that URL
            // fails to parse, currentUri stays null and a login is forced.
            var newScheme = Uri.UriSchemeHttp;
            try
            {
                currentUri = new Uri(ReviewAssistantOptions.Instance.ConnectionOptions.ServerUrl);
                newScheme = currentUri.Scheme;
            }
            catch (UriFormatException)
            { 
            }

            var uri = new UriBuilder(newScheme, reviewUri.Host, reviewUri.Port, reviewUri.ServiceName());
            // A login is needed when storage is empty, the saved URL is unusable, or the built URL
            // differs from it. Storage is cleared after a successful login so that data from the
            // previous server is not kept.
            if (Storage.Instance.IsEmpty || currentUri == null || !uri.Uri.Equals(currentUri))
            {
                bool loggedIn = LoginToServer(uri, isDefaultPort);
                if (loggedIn)
                    Storage.Instance.ClearData();
                else
                    return false;
            }

            return true;
        }

        private static int SchemePort(string scheme)
        {
            return scheme == Uri.UriSchemeHttps ? 443 : 80;
        }

        private static bool LoginToServer(UriBuilder uriBuilder, bool isDefaultPort)
        {
            bool result = false;
            var connectionOptions = ReviewAssistantOptions.Instance.ConnectionOptions;
            var savedServerUrl = connectionOptions.ServerUrl;
            bool urlRecognized = false;
            // Tries at most two schemes. urlRecognized becomes true after the first failure, which
            // repeats the loop, and false after the second, which ends it. For example, http
            // fails, switch to https and retry; https fails, switch back to http and exit.
            do
            {
                if (isDefaultPort)
                    uriBuilder.Port = SchemePort(uriBuilder.Scheme);

                connectionOptions.ServerUrl = uriBuilder.Uri.AbsoluteUri;
                
                if (Storage.Instance.CheckServerConnection())
                {
                    // Once the server answers, the new URL is kept even if CheckLogin then fails.
                    // Otherwise the original ServerUrl is restored after the loop.
                    savedServerUrl = null;
                    result = Storage.Instance.CheckLogin();
                    break;
                }

                if (uriBuilder.Scheme == Uri.UriSchemeHttp)
                    uriBuilder.Scheme = Uri.UriSchemeHttps;
                else
                    uriBuilder.Scheme = Uri.UriSchemeHttp;

                urlRecognized = !urlRecognized;
            }
            while (urlRecognized);

            if (savedServerUrl != null)
                connectionOptions.ServerUrl = savedServerUrl;
            connectionOptions.Update();

            if (!result)
            {
                // After two failures the scheme has toggled back to the starting one, and the port
                // is matched to it so the message shows the first URL tried.
                if (isDefaultPort)
                    uriBuilder.Port = SchemePort(uriBuilder.Scheme);

                MessageWindow.Show(Resources.Strings.ReviewUriHandlerFailedOpenReview, MessageIconType.Error,
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.Strings.ReviewUriHandlerConnectionFailed, uriBuilder.Uri.AbsoluteUri));
            }

            return result;
        }

        private sealed class UriNavigation
        {
            private readonly Uri _uri;
            private ReviewStatusData _statusData;

            public UriNavigation(Uri uri)
            {
                _uri = uri;
            }

            internal void Start()
            {
                // While storage is updating, navigation waits for its Updated event so it does not
                // overlap the running load.
                if (Storage.Instance.IsInUpdate)
                    Storage.Instance.Updated.AddHandler(this, StorageUpdated);
                else
                    Navigate();
            }

            private void ClearStateAndExit()
            {
                _updateHelper = null;
            }

            private void Navigate()
            {
                // if does not login
                if (!NavigateToReview(_uri))
                {
                    ClearStateAndExit();
                    return;
                }

                var statusData = Storage.Instance.GetReviewStatus(_uri.Project(), _uri.ReviewId(), _uri.CommentId());
                if (statusData == null)
                {
                    MessageWindow.Show(Resources.Strings.ReviewUriHandlerFailedOpenReview,
                        MessageIconType.Error, Resources.Strings.ReviewUriHandlerResourceNotFound);
                    ClearStateAndExit();
                    return;
                }

                _statusData = statusData;
                var currentFilter = ReviewAssistantOptions.Instance.FilterOptions;
                // When the status carries a row version, it becomes the filter's VersionSince
                // before data is requested.
                if (statusData.ReviewRowVersion.HasValue)
                {
                    currentFilter.VersionSince = statusData.ReviewRowVersion;
                }
                var projectMatches = currentFilter.ProjectFilter.FilterType == ProjectFilterType.All ||
                                     currentFilter.ProjectFilter.ProjectId == statusData.ProjectId;

                // Registered before either branch so that the next storage Updated event runs
                // StorageCompleted, which shows the target and ends the navigation.
                Storage.Instance.Updated.AddHandler(this, StorageCompleted);

                // When project and filter type already match, the filter is left unchanged, so
                // GetData(true) is called directly to load the review.
                if (projectMatches && currentFilter.FilterType == statusData.FilterType)
                {
                    // if projects match we should load review, even if filter does not change
                    Storage.Instance.GetData(true);
                    return;
                }

                // BeginUpdate and EndUpdate group the project and filter-type changes. The finally
                // block calls EndUpdate even if an assignment throws.
                currentFilter.BeginUpdate();
                try
                {
                    if (!projectMatches)
                        currentFilter.ProjectFilter = new ProjectFilter(statusData.ProjectId);
                    currentFilter.FilterType = statusData.FilterType;
                }
                finally
                {
                    currentFilter.EndUpdate();
                }
            }

            private void StorageUpdated(object sender, StorageChangeEventArgs e)
            {
                // Each handler removes itself first, so it runs once per navigation.
                Storage.Instance.Updated.RemoveHandler(this, StorageUpdated);
                Navigate();
            }

            private void StorageCompleted(object sender, StorageChangeEventArgs eventArgs)
            {
                Storage.Instance.Updated.RemoveHandler(this, StorageCompleted);
                ReturnDataView(_statusData);
                ClearStateAndExit();
            }

            private void ReturnDataView(ReviewStatusData statusData)
            {
                var toolWindowManager = GlobalServiceProvider.GetService<IToolWindowManager>();
                toolWindowManager.ActivateToolWindow(ToolWindowType.Board, null);

                // reseting search/status filters, not to show incorrect filtered data
                ViewOptions.Instance.FilterOptions.Reset();

                // Guid.Empty means the status names no review or comment. Items not found in
                // storage are skipped without a message.
                if (statusData.ReviewId != Guid.Empty)
                {
                    var review = Storage.Instance.Reviews.GetItemById(statusData.ReviewId);
                    if (review != null)
                        EventAggregator.Instance.ToReview(review);
                }
            
                if (statusData.CommentId != Guid.Empty)
                {
                    var comment = Storage.Instance.Comments.GetItemById(statusData.CommentId);
                    if (comment != null)
                        EventAggregator.Instance.ToComment(comment);
                }
            }
        }
    }
}
