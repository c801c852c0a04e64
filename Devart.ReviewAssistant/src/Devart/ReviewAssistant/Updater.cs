/*
 * Checks for a newer product version on a background thread and reports the outcome through
 * UpdaterWindow or the failure handler. CheckUpdate decides whether a check runs. Automatic calls
 * run at most once per process, only when the AutoUpdateCheck option is on and more than a day has
 * passed since the stored last check; manual calls skip those gates. The worker thread queries the
 * update service, retries once ignoring minor versions if the first query finds nothing newer, and
 * passes the outcome to NotifyUser. NotifyUser records the check time, shows dialogs as the case
 * requires and clears the IsChecking flag that CheckUpdate set.
 */
namespace Devart.ReviewAssistant
{
    using Devart.Common;
    using Devart.ReviewAssistant;
    using Devart.ReviewAssistant.Common;
    using Devart.ReviewAssistant.Store;
    using Devart.ReviewAssistant.View;
    using System;
    using System.Net;
    using System.Threading;
    using System.Windows;

    public static class Updater
    {
        /// <summary>
        /// Set by the first CheckUpdate call of either kind; once set, every later automatic call
        /// returns at once.
        /// </summary>
        private static bool _isResolved;
        /// <summary>
        /// True from the moment a worker thread is started until NotifyUser's delegate finishes;
        /// while true, CheckUpdate starts no second thread.
        /// </summary>
        private static bool _isChecking;

        static Updater()
        {
        }

        public static bool IsChecking
        {
            get
            {
                return _isChecking;
            }
        }

        private static void SetIsChecking(bool value)
        {
            _isChecking = value;
        }

        /// <summary>
        /// Read from the general options rather than kept in a field; NotifyUser writes it back
        /// after a reported check.
        /// </summary>
        private static DateTime GetLastUpdateCheck()
        {
            return ReviewAssistantOptions.Instance.GeneralOptions.LastUpdateCheck;
        }

        private static void SetLastUpdateCheck(DateTime value)
        {
            ReviewAssistantOptions.Instance.GeneralOptions.LastUpdateCheck = value;
        }

        public static void CheckUpdate()
        {
            CheckUpdate(false);
        }

        /// <summary>
        /// A manual call bypasses the once-per-process, option and one-day gates, and its outcomes,
        /// including "no update", are shown in a dialog. Exceptions while starting the thread go to
        /// IOperationFailedProvider rather than to the caller.
        /// </summary>
        public static void CheckUpdate(bool manual)
        {
            try
            {
                if (!manual)
                {
                    if (_isResolved)
                    {
                        return;
                    }
                    // Marked before the option and date checks, so an automatic call turned away
                    // by them still blocks every later automatic call.
                    _isResolved = true;

                    if (!ReviewAssistantOptions.Instance.GeneralOptions.AutoUpdateCheck)
                    {
                        return;
                    }

                    // Example: a last check 20 hours ago gives 0.83 days and the check is skipped;
                    // 30 hours ago gives 1.25 and it proceeds. A stored time in the future gives a
                    // negative span and also skips.
                    if ((DateTime.Now - GetLastUpdateCheck()).TotalDays <= 1)
                    {
                        return;
                    }
                }
                else
                {
                    _isResolved = true;
                }

                // Applies to both kinds of call, so a manual request made while a check is running
                // returns without starting anything.
                if (IsChecking)
                {
                    return;
                }

                Thread updateThread = new Thread(CheckProductNewVersion);
                updateThread.Name = @"DCodeReviewAssistantUpdateChecker";
                // Background, so a pending network request does not keep the process alive at
                // exit.
                updateThread.IsBackground = true;

                UpdateRequest arg = new UpdateRequest();
                arg.SetProduct(ProductInfo.Instance);
                arg.SetManual(manual);
                updateThread.Start(arg);
                // CheckProductNewVersion calls NotifyUser on each outcome, including exceptions,
                // and NotifyUser's delegate clears this flag in a finally block.
                SetIsChecking(true);
            }
            catch (Exception ex)
            {
                GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
            }
        }

        /// <summary>
        /// Tries the normal query first and repeats it with ignoreMinorVersion set only when no
        /// newer version was found; isFallback records that the version came from the second query.
        /// An automatic check with no update passes showDialog false, so nothing is shown.
        /// </summary>
        private static void CheckProductNewVersion(object arg)
        {
            UpdateRequest request = arg as UpdateRequest;
            try
            {
                if (request == null || request.GetProduct() == null)
                {
                    // Thrown into the catch below, which reports it through NotifyUser like any
                    // other failure.
                    throw new ArgumentException("Arg not valid");
                }

                bool isFallback = false;
                Version newVersion = GetNewVersion(request, false, request.GetProduct().ProductVersion);

                if (newVersion == null)
                {
                    isFallback = true;
                    newVersion = GetNewVersion(request, true, request.GetProduct().ProductVersion);
                }

                if (newVersion != null)
                {
                    NotifyUser(newVersion, isFallback, true, null);
                }
                else if (request.IsManual())
                {
                    NotifyUser(null, false, true, null);
                }
                else
                {
                    NotifyUser(null, false, false, null);
                }
            }
            catch (Exception ex)
            {
                // request may be null here, so the manual flag then counts as false.
                NotifyUser(null, false, request != null && request.IsManual(), ex);
            }
        }

        /// <summary>
        /// Builds the query URL from the product, license and environment, downloads the reply
        /// synchronously and returns the parsed version only when it is strictly greater than
        /// currentVersion, else null. Failures from DownloadString propagate to the caller's catch.
        /// </summary>
        private static Version GetNewVersion(UpdateRequest arg, bool ignoreMinorVersion, Version currentVersion)
        {
            LicenseType licenseType = LicenseType.Trial;
            // A missing or non-integer registry value leaves the license type as Trial.
            object registryValue = RegistryHelper.LoadUserValue(ProductPaths.RegistryKey, @"TypeLicense");

            if (registryValue is int)
            {
                licenseType = (LicenseType)(int)registryValue;
            }

            // Only a Trial license starts with an edition value; other license types start with
            // none.
            string edition = (licenseType == LicenseType.Trial)
                                 ? @"?type=evl"
                                 : string.Empty;

            IResourceManager resourceManager = GlobalServiceProvider.GetService<IResourceManager>();
            string installation = resourceManager != null ? resourceManager.GetEnvironmentEdition() : null;

            // Example: a Trial license in a trial environment gives "?type=evl&isTrial=1"; a
            // non-trial license in a trial environment gives "isTrial=1" alone, with no separator.
            if (string.Equals(installation, @"trial", StringComparison.InvariantCultureIgnoreCase))
            {
                if (!string.IsNullOrEmpty(edition))
                {
                    edition += @"&";
                }

                edition += "isTrial=1";
            }

            string template = @"http://updates.example/plugins/update_check.{0}?product_code={1}&minor_version={2}"
                            + @"&lang={3}&length_license={4}&current_version={5}&product_id={6}{7}";

            // Placeholder {0} is always 0, {2} is 1 only for the fallback query, {4} is 1 only for
            // a Paid license, and {7} is the edition as a product_edition parameter or nothing.
            string linkUpdate = string.Format(
                template,
                0,
                arg.GetProduct().SiteCode,
                ignoreMinorVersion ? 1 : 0,
                @"0000",
                (licenseType == LicenseType.Paid) ? 1 : 0,
                arg.GetProduct().ProductVersion.ToString(),
                arg.GetProduct().ProductID,
                !string.IsNullOrEmpty(edition) ? @"&product_edition=" + edition : string.Empty);

            string recvString = string.Empty;

            using (WebClient wc = new WebClient()) {
                recvString = wc.DownloadString(linkUpdate);
            }
            Version newVersion = null;
            if (!string.IsNullOrEmpty(recvString))
            {
                newVersion = GetVersionFromReply(recvString);
            }

            // Equal or older versions count as no update, so a reply matching the installed
            // version returns null.
            if (newVersion != null && newVersion <= currentVersion)
            {
                newVersion = null;
            }

            return newVersion;
        }

        /// <summary>
        /// Needs at least two semicolon-separated fields and drops the first two characters of
        /// each. Example: "xx0;xx2.1.5" gives code 0 and version 2.1.5; any other code, too few
        /// fields or an unparsable version gives null. A first field shorter than two characters or
        /// a number out of Int32 range throws past the FormatException handler, to the caller's
        /// catch.
        /// </summary>
        private static Version GetVersionFromReply(string reply)
        {
            string[] parameters = reply.Split(';');
            if (parameters.Length >= 2)
            {
                int code = -1;
                try
                {
                    code = Convert.ToInt32(parameters[0].Substring(2));
                }
                catch (FormatException)
                {
                }

                if (code == 0)
                {
                    string version = parameters[1];
                    try
                    {
                        return Version.Parse(version.Substring(2));
                    }
                    catch
                    {
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps the outcome in an UpdateResult and runs the reporting delegate through
        /// SafeInvoker; showDialog lands in UpdateResult's manual slot, while the delegate reads
        /// the captured parameters directly. Without a main window nothing is shown and the
        /// last-check time is not updated, yet the finally block still clears IsChecking so later
        /// checks can start.
        /// </summary>
        private static void NotifyUser(Version newVersion, bool isFallback, bool showDialog, Exception exception)
        {
            UpdateResult arg = new UpdateResult(newVersion, isFallback, showDialog, exception);
            SafeInvoker.Invoke((Action<UpdateResult>)delegate(UpdateResult data)
                    {
                        try
                        {
                            if (Application.Current.MainWindow == null)
                            {
                                return;
                            }

                            // Recorded for failures as well as successes, so a failed automatic
                            // check also waits a day before the next one.
                            SetLastUpdateCheck(DateTime.Now);

                            if (exception != null)
                            {
                                // Network errors are shown only when showDialog is set; any other
                                // exception always goes to the failure handler, even for automatic
                                // checks.
                                if (exception is WebException)
                                {
                                    if (showDialog)
                                    {
                                        UpdaterWindow updaterWindow = new UpdaterWindow(exception.Message);
                                        DialogHelper.ShowDialog(updaterWindow, false);
                                    }
                                }
                                else
                                {
                                    GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(exception);
                                }
                            }
                            else if (showDialog)
                            {
                                if (data.GetVersion() == null)
                                {
                                    UpdaterWindow updaterWindow = new UpdaterWindow();
                                    DialogHelper.ShowDialog(updaterWindow, false);
                                }
                                else
                                {
                                    UpdaterWindow updaterWindow = new UpdaterWindow(data.GetVersion(), data.IsFallback());
                                    bool? result = DialogHelper.ShowDialog(updaterWindow, false);

                                    // Only an affirmative dialog result opens the download page; a
                                    // false or null result does nothing.
                                    if (result.HasValue && result.Value)
                                    {
                                        MiscUtils.OpenLink(ProductInfo.Instance.DownloadPage);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            SetIsChecking(false);
                        }
                    }, new object[] { arg });
        }

        /// <summary>
        /// Carries the product and manual flag from CheckUpdate to the worker thread as the
        /// thread's start argument.
        /// </summary>
        private sealed class UpdateRequest
        {
            private ProductInfo _product;
            private bool _isManual;

            public UpdateRequest()
            {
            }

            public ProductInfo GetProduct()
            {
                return _product;
            }

            public void SetProduct(ProductInfo product)
            {
                _product = product;
            }

            public bool IsManual()
            {
                return _isManual;
            }

            public void SetManual(bool manual)
            {
                _isManual = manual;
            }
        }

        /// <summary>
        /// Its setters are private, so the values are fixed at construction; NotifyUser passes its
        /// showDialog value as isManual.
        /// </summary>
        private sealed class UpdateResult
        {
            private Version _version;
            private bool _isFallback;
            private bool _isManual;
            private Exception _exception;

            public UpdateResult(Version version, bool isFallback, bool isManual, Exception exception)
            {
                SetVersion(version);
                SetFallback(isFallback);
                SetManual(isManual);
                SetException(exception);
            }

            public Version GetVersion()
            {
                return _version;
            }

            private void SetVersion(Version version)
            {
                _version = version;
            }

            public bool IsFallback()
            {
                return _isFallback;
            }

            private void SetFallback(bool isFallback)
            {
                _isFallback = isFallback;
            }

            public bool IsManual()
            {
                return _isManual;
            }

            private void SetManual(bool isManual)
            {
                _isManual = isManual;
            }

            public Exception GetException()
            {
                return _exception;
            }

            private void SetException(Exception exception)
            {
                _exception = exception;
            }
        }
    }
}
