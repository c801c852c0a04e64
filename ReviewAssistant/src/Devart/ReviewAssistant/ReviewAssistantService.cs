/*
 * Wires the review add-in into the Visual Studio shell: the constructor applies the current theme
 * to reports and then runs Initialize, which registers shared services, subscribes to shell,
 * storage, option, version-control, command and IPC events, loads saved options and registers menu
 * commands. Storage errors become status-bar text, a password prompt or a connection error dialog.
 * IPC batches from other processes are parsed immediately, but their actions run only once the
 * shell reports it has left its zombie state, through the pendingActions queue shared by
 * NotifyReady and OnShellPropertyChange. Dispose detaches the shell advisories, and the static
 * Uninitialize tears down the download service and the observed-documents scope.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.DirectoryServices.Protocols;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Windows;
using Devart.Common;
using Devart.Common.Ipc;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Reports;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using Devart.ReviewAssistant.View;
using Devart.ReviewAssistant.WorkItems;
using Environment = System.Environment;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.ReviewAssistant
{
  public sealed class ReviewAssistantService : IVsBroadcastMessageEvents, IVsShellPropertyEvents, IDisposable
  {
    private const uint WM_SYSCOLORCHANGE = 0x0015;
    private const uint WM_THEMECHANGED = 0x031A;
    /// <summary>
    /// Passed as-is to GetVSSysColorEx in OnTheme; the colour it returns is tested with
    /// IsBlueColor.
    /// </summary>
    private const int ProgressBarColorIndex = -312;
    /// <summary>
    /// Also read in OnTheme; the colour it returns decides whether the dark theme is chosen.
    /// </summary>
    private const int ButtonTextColorIndex = -98;

    private readonly ReviewAssistantPackage packageValue;
    private CommandHandler commandHandler;
    /// <summary>
    /// Actions queued by NotifyReady while the UI is not ready; OnShellPropertyChange runs them in
    /// insertion order and then empties the list.
    /// </summary>
    private readonly List<Action> pendingActions = new List<Action>();
    /// <summary>
    /// Set after the user enters a new password for an empty-password error; ProcessStorageUpdated
    /// consumes it exactly once to refetch data if the storage is still empty.
    /// </summary>
    private bool setIsolatedPasswordFlag;
    /// <summary>
    /// Cookies returned by the shell advisories; zero means not advised, which is how Dispose
    /// decides whether to unadvise.
    /// </summary>
    private uint broadcastCookie;
    private uint shellPropertyCookie;
    /// <summary>
    /// Starts false, so every IPC action is queued until the shell's zombie property first turns
    /// false.
    /// </summary>
    private bool isUIReady;

    public ReviewAssistantService(ReviewAssistantPackage package)
    {
      packageValue = package;
      // OnTheme needs only packageValue, so report colours are set before any service or event is
      // wired up.
      OnTheme();
      Initialize();
    }

    /// <summary>
    /// Path.Combine with a single argument only returns it, so this is the assembly's directory
    /// with "\external" appended.
    /// </summary>
    private static readonly string searchFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\external");

    public static void Uninitialize()
    {
      VCDownloadService.Deinitialize();
      ObservedDocumentsScope.Destroy();
    }

    /// <summary>
    /// Two independent try blocks: a failure in the first skips the rest of the service and event
    /// wiring but still lets options load and commands register in the second, and each failure
    /// goes to VsOperationFailedProvider.
    /// </summary>
    public void Initialize()
    {
      try
      {
        GlobalServiceProvider.AddService<Package>(packageValue);
        GlobalServiceProvider.AddService<ReviewAssistantPackage>(packageValue);
        GlobalServiceProvider.AddService<IServiceProvider>(packageValue);
        GlobalServiceProvider.AddService<IOperationFailedProvider>(new VsOperationFailedProvider());

        GlobalServiceProvider.AddService<IToolWindowManager>(VsToolWindowManager.Instance);
        // The options tab the code opens by its control type (AddMembersDialog) lives in the options window.
        VsToolWindowManager.Instance.RegisterToolWindow(typeof(UsersControl), typeof(OptionsToolWindow));
        GlobalServiceProvider.AddService<IDocumentObserver>(EditorServices.GetInstance());
        GlobalServiceProvider.AddService<IDiffExecutor>(VsDiffExecutor.Instance);
        GlobalServiceProvider.AddService<IBarManager>(VsBarManager.Instance);
        GlobalServiceProvider.AddService<IResourceManager>(VsResourceManager.Instance);
        GlobalServiceProvider.AddService<ICommentHighlighter>(new VsCommentHighlighter());
        GlobalServiceProvider.AddService<ReviewStateService>(new ReviewStateService());
        // The service is registered first and then fetched back from the provider, so Start runs
        // on the registered instance.
        GlobalServiceProvider.GetService<ReviewStateService>().Start();
        GlobalServiceProvider.AddService<IReportManager>(new VsReportManager());

        AppCloseListener.InitializeListener();
        VsLanguageServiceUtils.Initialize(packageValue);
        VsDocumentUtils.Initialize(packageValue);
        ChangeResolver.Initialize();
        VCDownloadService.Initialize();
        ObservedDocumentsScope.Create();

        var shell = packageValue.GetService<SVsShell, IVsShell>();
        if (shell != null)
        {
          // The cookies are stored so Dispose can unadvise; if the shell service is missing they
          // stay zero and no theme or zombie notifications arrive.
          shell.AdviseBroadcastMessages(this, out broadcastCookie);
          shell.AdviseShellPropertyChanges(this, out shellPropertyCookie);
        }

        AppCloseListener.MainWindowClose += AppCloseListenerOnMainWindowClose;

        ReviewAssistantOptions.Instance.Changed.AddHandler<ReviewAssistantService>(
            this, (o, e) =>
              {
                var options = ReviewAssistantOptions.Instance;
                // Skips saving while Load is filling the options and while an IPC batch
                // synchronizes unread state, since OnIpcCommandsState brackets those changes with
                // BeginSynchronization and EndSynchronization. Any save failure, including a
                // failure to create the folder, is swallowed.
                if (!options.IsLoading && !options.UnreadOptions.IsSynchronizing)
                {
                  try
                  {
                    string fileName = GetOptionsFileName();
                    string folder = Path.GetDirectoryName(fileName);

                    Directory.CreateDirectory(folder);
                    ReviewAssistantOptions.Instance.Save(fileName);
                  }
                  catch
                  {
                  }
                }
              });

        SafeInvoker.Failed += ProcessSafeInvokerFailed;
        UnreadTracker.Instance.ChangesReceived += OnUnreadTrackerChangesReceived;
        WorkItemService.ServiceProvider = packageValue;
        VCConnectionFactory.VCConnectionCreated += OnVCConnectionCreated;
        DelegateCommand.CommandExecuting += DelegateCommandExecuting;
        DelegateCommand.CommandFailed += DelegateCommandCommandFailed;

        IpcService.Instance.InitializeListener(ListenerType.VisualStudio);
        IpcService.Instance.IpcCommandReceived += OnIpcCommandsState;

        AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainAssemblyResolve;
      }
      catch (Exception e)
      {
        VsOperationFailedProvider.HandleException(e);
      }

      try
      {
        // Marks the thread running Initialize, the one that constructed the service, as the main
        // thread for SafeInvoker.
        SafeInvoker.SetCurrentThreadAsMain();

        // Registered before options load and before the first GetData, so errors from the initial
        // fetch already reach this handler.
        Storage.Instance.Error += (_, e) =>
          {
            Exception exception = e.Param.Exception;

            // Checked in order: socket and web exceptions anywhere in the inner-exception chain,
            // with a traceback header; directory exceptions, without it; then the direct mapping
            // of the exception itself; and finally one level of inner exception. For example, a
            // WebException wrapped in another exception matches on the second check as a
            // CommunicationError.
            OperationResult operationResult = GetOperationResult<SocketException>(exception, true) ??
                                              GetOperationResult<WebException>(exception, true) ??
                                              GetOperationResult<DirectoryException>(exception, false) ??
                                              GetOperationResult(exception) ??
                                              ((exception.InnerException != null) ? GetOperationResult(exception.InnerException) : null);

            // Errors that map to no operation result go to the generic exception handler with no
            // connection UI.
            if (operationResult == null)
            {
              VsOperationFailedProvider.HandleException(exception);
              return;
            }

            // An unset URL or a silent-mode request produces no status text or dialog at all.
            if (operationResult.Status == OperationResultStatus.UrlIsNotSet || e.Param.IsSilentMode)
              return;

            if (operationResult.Status != OperationResultStatus.EmptyUserPassword)
            {
              ProcessSuccessResponse(string.Format(
                CultureInfo.InvariantCulture, @"{0}: {1}", Strings.Panel_LastOperationError, EnumDescription.GetText(operationResult.Status)));
            }

            // An empty password asks for a new one instead of showing an error; options are
            // updated only if the dialog returns true and the storage accepts the password.
            if (operationResult.Status == OperationResultStatus.EmptyUserPassword)
            {
              var view = new SetPasswordDialog();
              bool? result = DialogHelper.ShowDialog(view, false);

              var connectionOptions = ReviewAssistantOptions.Instance.ConnectionOptions;

              if (result.HasValue
                  && result.Value
                  && Storage.Instance.SetNewPassword(connectionOptions.UserName, view.Password))
              {
                // Password and Update run inside BeginUpdate/EndUpdate, and EndUpdate runs even if
                // they throw.
                connectionOptions.BeginUpdate();
                try
                {
                  connectionOptions.Password = view.Password;
                  connectionOptions.Update();
                }
                finally
                {
                  connectionOptions.EndUpdate();
                }

                // Tells the next ProcessStorageUpdated to retry fetching with the new password.
                setIsolatedPasswordFlag = true;
              }
            }
            else
            {
              ErrorHelper.ShowConnectionError(operationResult);
            }
          };

        Storage.Instance.Updated.AddHandler<ReviewAssistantService>(this, ProcessStorageUpdated);

        try
        {
          // A missing or unreadable options file is ignored and the current option values are
          // kept.
          ReviewAssistantOptions.Instance.Load(GetOptionsFileName());
        }
        catch
        {
        }

        // The initial fetch runs only when auto-update is on; GetData(false) differs from the
        // retry in ProcessStorageUpdated, which passes true.
        if (ReviewAssistantOptions.Instance.ConnectionOptions.IsAutoUpdate)
        {
          Storage.Instance.GetData(false);
        }

        InitializeCommands();
        ToolWindowLoader.SetPackage(packageValue);
      }
      catch (Exception e)
      {
        VsOperationFailedProvider.HandleException(e);
      }
    }

    public int OnBroadcastMessage(uint msg, IntPtr wParam, IntPtr lParam)
    {
      // Both the theme-changed and system-colour-changed Windows messages recompute the report
      // theme; every message returns 0.
      if (msg == WM_THEMECHANGED || msg == WM_SYSCOLORCHANGE)
      {
        OnTheme();
      }

      return 0;
    }

    public int OnShellPropertyChange(int propid, object var)
    {
      // When the zombie property turns false the shell is ready: isUIReady is set before the queue
      // runs, so an action that calls NotifyReady runs directly instead of adding to the list
      // being enumerated. A return to zombie state starts queueing again.
      if ((int)__VSSPROPID.VSSPROPID_Zombie == propid)
      {
        if (!(bool)var)
        {
          isUIReady = true;
          foreach (Action action in pendingActions)
          {
            action();
          }

          pendingActions.Clear();
        }
        else
        {
          isUIReady = false;
        }
      }

      return 0;
    }

    /// <summary>
    /// Unadvises only cookies that were set and then zeroes them, so a second Dispose skips both
    /// unadvise calls.
    /// </summary>
    public void Dispose()
    {
      var shell = packageValue.GetService<SVsShell, IVsShell>();
      if (shell != null)
      {
        if (broadcastCookie != 0)
        {
          shell.UnadviseBroadcastMessages(broadcastCookie);
        }

        if (shellPropertyCookie != 0)
        {
          shell.UnadviseShellPropertyChanges(shellPropertyCookie);
        }
      }

      broadcastCookie = 0;
      shellPropertyCookie = 0;
      pendingActions.Clear();
    }

    private static void AppCloseListenerOnMainWindowClose(object sender, CancelEventArgs e)
    {
      // Closing is cancelled when the storage does not confirm its pending changes are resolved.
      e.Cancel = !Storage.Instance.CheckAndResolveChanges(false);

      if (!e.Cancel)
      {
        // Once closing is allowed the handler detaches itself, so later close events do not ask
        // again.
        AppCloseListener.MainWindowClose -= AppCloseListenerOnMainWindowClose;
      }
    }

    /// <summary>
    /// Assembly resolve callback for locating assemblies in the external folder.
    /// </summary>
    private static Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
    {
      // Only names containing "ReviewAssistant.Framework" are resolved; every other request
      // returns null and falls through to normal probing.
      if (args.Name.IndexOf("ReviewAssistant.Framework", StringComparison.InvariantCultureIgnoreCase) >= 0)
      {
        // ReviewAssistant.Framework assembly loading by dll file name and version.
        string[] parts = args.Name.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        string frameworkFileName = Path.Combine(searchFolder, parts[0] + ".dll");
        bool versionChecking = parts.Length > 1;

        if (File.Exists(frameworkFileName))
        {
          FileVersionInfo info = FileVersionInfo.GetVersionInfo(frameworkFileName);
          if (!versionChecking || info.FileVersion == parts[1].Trim().Replace("Version=", string.Empty))
          {
            Assembly result = Assembly.LoadFrom(frameworkFileName);
            if (result != null)
            {
              if (!versionChecking || result.FullName == args.Name)
                return result;
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Looks only at the given exception, not its chain: communication, timeout and URI-format
    /// errors, and an ArgumentException whose parameter is "address", become CommunicationError
    /// with the exception message. An OperationResultException returns its own result, and anything
    /// else returns null.
    /// </summary>
    private static OperationResult GetOperationResult(Exception e)
    {
      OperationResult result = null;
      if (e is CommunicationException || e is TimeoutException || e is UriFormatException ||
          (e is ArgumentException && ((ArgumentException)e).ParamName == "address"))
      {
        result = new OperationResult(OperationResultStatus.CommunicationError, e.Message);
      }
      else if (e is OperationResultException)
      {
        result = ((OperationResultException)e).OperationResult;
      }

      return result;
    }

    /// <summary>
    /// Searches the exception chain for an exception of the given type and returns it as an operation result.
    /// </summary>
    /// <param name="ex">Source exception</param>
    /// <param name="needTraceback">Whether a traceback text is appended to the message</param>
    /// <returns>The operation result or null</returns>
    private static OperationResult GetOperationResult<TException>(Exception ex, bool needTraceback)
    {
      // Walks from the outer exception through InnerException and returns the first match, so the
      // outermost exception of the type supplies the message.
      while (ex != null)
      {
        if (ex is TException)
        {
          string message = ex.Message;
          if (needTraceback)
          {
            message += Environment.NewLine + Environment.NewLine
                       + "Traceback:" + Environment.NewLine;
          }

          return new OperationResult(OperationResultStatus.CommunicationError, message);
        }

        ex = ex.InnerException;
      }

      return null;
    }

    /// <summary>
    /// Calculates file name of a .xml file with current options.
    /// </summary>
    private static string GetOptionsFileName()
    {
      // The file sits in the user app-data folder and is named after the workspace object name
      // plus ".xml"; the options-changed handler creates that folder before saving.
      return Path.Combine(ProductPaths.UserAppDataFolder, Strings.VsWorkspaceObjectName + @".xml");
    }

    /// <summary>
    /// OnLogOnInfoCreated event handler.
    /// </summary>
    private static void OnLogOnInfoCreated(object sender, VCConnectionEventArgs e)
    {
      // Attached to the connection's Connected event, so login details that succeed are cached per
      // repository for OnLogOnInfoRequired to reuse.
      ReviewAssistantOptions.Instance.VersionControlOptions.PutLoginInfoToCache(e.Connection.RepositoryInfo, e.LogOnInfo);
    }

    /// <summary>
    /// OnCredentialsRequired event handler.
    /// </summary>
    private static void OnCredentialsRequired(object sender, VCConnectionEventArgs e)
    {
      // When no prompt is requested the event is left untouched; a dialog result of false cancels
      // the connection attempt.
      if (e.LogOnInfo.PromptUserForCredentials)
      {
        e.Cancel = !VCLoginDialog.ShowDialog(e.Connection.RepositoryInfo, e.LogOnInfo, e.PreviousLogOnError);
      }
    }

    /// <summary>
    /// OnError event handler.
    /// </summary>
    private static void OnError(object sender, VCExceptionEventArgs e)
    {
      MessageWindow.Show(
          Strings.Common_MessageBoxText, MessageIconType.Error, e.Exception.Message, MessageBoxButton.OK);
    }

    /// <summary>
    /// OnLogOnInfoRequired event handler.
    /// </summary>
    private static void OnLogOnInfoRequired(object sender, VCConnectionEventArgs e)
    {
      // If cached login is not found, then user will be prompted
      VCLogOnInfo cachedLogOnInfo = ReviewAssistantOptions.Instance.VersionControlOptions.GetLoginInfoFromCache(e.Connection.RepositoryInfo);
      // A cache miss leaves e.LogOnInfo as it is.
      if (cachedLogOnInfo != null)
      {
        e.LogOnInfo = cachedLogOnInfo;
      }
    }

    /// <summary>
    /// OnVCConnectionCreated event handler.
    /// </summary>
    private static void OnVCConnectionCreated(object sender, VCConnectionEventArgs e)
    {
      VCConnection connection = e.Connection;
      // The client path is set only for these four repository types; any other type keeps its
      // existing path.
      switch (connection.RepositoryInfo.Type)
      {
        case RepositoryType.SVN:
          connection.CommandLineClientFullPath = ReviewAssistantOptions.Instance.VersionControlOptions.SubversionPath;
          break;
        case RepositoryType.Git:
          connection.CommandLineClientFullPath = ReviewAssistantOptions.Instance.VersionControlOptions.GitPath;
          break;
        case RepositoryType.Mercurial:
          connection.CommandLineClientFullPath = ReviewAssistantOptions.Instance.VersionControlOptions.MercurialPath;
          break;
        case RepositoryType.Perforce:
          connection.CommandLineClientFullPath = ReviewAssistantOptions.Instance.VersionControlOptions.PerforcePath;
          break;
      }

      connection.Connected += OnLogOnInfoCreated;
      connection.Error += OnError;
      // The LogOnInfoCreated event gets the cache lookup, and Connected gets the cache store.
      connection.LogOnInfoCreated += OnLogOnInfoRequired;
      connection.CredentialsRequired += OnCredentialsRequired;
    }

    private void OnTheme()
    {
      var service = packageValue.GetService<SVsUIShell, IVsUIShell2>();
      if (service != null)
      {
        uint color;
        service.GetVSSysColorEx(ProgressBarColorIndex, out color);
        Color progressBarColor = ColorTranslator.FromWin32((int)color);

        service.GetVSSysColorEx(ButtonTextColorIndex, out color);
        Color AmbientButtonTextColor = ColorTranslator.FromWin32((int)color);

        VisualStudioTheme theme;
        // The dark test on the button-text colour wins over the blue test on the progress-bar
        // colour; if neither matches, the light theme is used. Nothing changes when the UI shell
        // service is unavailable.
        if (ColorHelper.IsDarkColor(AmbientButtonTextColor))
        {
          theme = VisualStudioTheme.Dark;
        }
        else if (ColorHelper.IsBlueColor(progressBarColor))
        {
          theme = VisualStudioTheme.Blue;
        }
        else
        {
          theme = VisualStudioTheme.Light;
        }

        ReportsCore.SetReportsTheme(theme);
      }
    }
    
    private void NotifyReady(Action action)
    {
      if (isUIReady)
      {
        action();
        return;
      }

      pendingActions.Add(action);
    }

    private void DelegateCommandExecuting(object sender, ParamEventArgs<DelegateCommand, object> e)
    {
      // The handler detaches itself before the check, so the update check runs only for the first
      // command executed after start-up.
      DelegateCommand.CommandExecuting -= DelegateCommandExecuting;
      Updater.CheckUpdate();
    }

    private void DelegateCommandCommandFailed(object sender, ParamEventArgs<DelegateCommand, Exception> e)
    {
      // Reports the failure with the command's caller from GetCaller.
      VsOperationFailedProvider.HandleException(e.Param2, e.Param1.GetCaller());
    }

    /// <summary>
    /// Handles read-state sync commands only. Each value is copied into the closure now, and the
    /// tracker calls run later in OnIpcCommandsState's batch. When IsSet is false, null is passed
    /// as the new state. It returns null for any other command type, so ProcessIpcAppCommand is
    /// tried next.
    /// </summary>
    private Action ProcessIpcCommand(IpcCommand command)
    {
      var synchronizeCommand = command as IpcReviewReadStateCommand;
      if (synchronizeCommand != null)
      {
        UnreadTracker tracker = UnreadTracker.Instance;
        ItemReadState<DateTime> reviewReadState = synchronizeCommand.IsSet
            ? new ItemReadState<DateTime> { Stamp = synchronizeCommand.Stamp, ReadState = synchronizeCommand.ReadState }
            : null;
        return () => tracker.Reviews.SynchronizeReadState(synchronizeCommand.ReviewId, reviewReadState);
      }

      var commentCommand = command as IpcCommentReadStateCommand;
      if (commentCommand != null)
      {
        UnreadTracker tracker = UnreadTracker.Instance;
        ItemReadState<DatePair> commentReadState = commentCommand.IsSet
            ? new ItemReadState<DatePair>
              {
                Stamp = new DatePair { Date1 = commentCommand.Date1, Date2 = commentCommand.Date2 },
                ReadState = commentCommand.ReadState
              }
            : null;
        return () => tracker.Comments.SynchronizeReadState(commentCommand.CommentId, commentReadState);
      }

      var fileItemCommand = command as IpcFileItemReadStateCommand;
      if (fileItemCommand != null)
      {
        UnreadTracker tracker = UnreadTracker.Instance;
        // File items are keyed by the relative-path hash together with the review repository id.
        FileItemKey imKey = new FileItemKey(fileItemCommand.RelativePathHash, fileItemCommand.ReviewRepositoryId);
        FileItemStamp stamp = fileItemCommand.IsSet
                                  ? new FileItemStamp
                                    {
                                      EditionNo = fileItemCommand.EditionNo,
                                      RevisionHash = fileItemCommand.RevisionHash
                                    }
                                  : null;
        return () => tracker.FileItems.SynchronizeReadState(imKey, stamp);
      }

      return null;
    }

    private Action ProcessIpcAppCommand(IpcCommand command)
    {
      IpcActivateCommand activateApp;
      IpcHideClipboardLinkCommand hideClipboardLink;

      activateApp = command as IpcActivateCommand;
      if (activateApp != null)
      {
        // Activation shows the board first and then the options window.
        return () =>
        {
          ActionsManager.Get<ShowBoardAction>().Execute();
          ActionsManager.Get<ShowOptionsAction>().Execute();
        };
      }

      var navigateUri = command as IpcOpenUriCommand;
      if (navigateUri != null)
      {
        return () =>
        {
          // The main window is brought forward before navigating to the URI.
          AppCloseListener.ActivateMainWindow();
          ReviewUriHandler.NavigateToUri(navigateUri.Uri);
        };
      }

      hideClipboardLink = command as IpcHideClipboardLinkCommand;
      if (hideClipboardLink != null)
      {
        return () =>
        {
          BoardViewModel viewModel = GlobalServiceProvider.GetService<BoardViewModel>();

          // Does nothing when no board view model is registered.
          if (viewModel != null)
          {
            viewModel.ToolbarViewModel.ClipboardUrl = string.Empty;
          }
        };
      }

      return null;
    }

    private void OnIpcCommandsState(object sender, IpcCommandEventArgs<IpcCommandContainer, IpcResult> e)
    {
      // After the main window is destroyed the batch is dropped and e.Result is left unset.
      if (AppCloseListener.IsMainWindowDestroyed)
      {
        return;
      }

      // The batch reports Success unless some command matches neither handler. For [Ping,
      // ReviewReadState, Activate, unknown], Ping is skipped, one read-state action and one app
      // action are queued, and the result is Error, but both recognized actions still run.
      e.Result = IpcResult.Success;

      List<Action> commandsList = new List<Action>();
      List<Action> commandsApplicationList = new List<Action>();

      foreach (IpcCommand command in e.Command.Commands)
      {
        if (command is IpcPingCommand)
        {
          continue;
        }

        Action commandAction = ProcessIpcCommand(command);
        if (commandAction != null)
        {
          commandsList.Add(commandAction);
        }
        else
        {
          commandAction = ProcessIpcAppCommand(command);
          if (commandAction != null)
          {
            commandsApplicationList.Add(commandAction);
          }
          else
          {
            e.Result = IpcResult.Error;
          }
        }
      }

      // Runs now if the UI is ready, or otherwise after the shell leaves its zombie state; all
      // read-state actions run before any app action.
      NotifyReady(
          () =>
          {
            if (commandsList.Count > 0)
            {
              // Synchronization mode stops the options-changed handler from saving for every
              // read-state change, and the tracker update is nested inside it. Both are closed in
              // finally blocks even if an action throws.
              ReviewAssistantOptions.Instance.UnreadOptions.BeginSynchronization();
              try
              {
                UnreadTracker.Instance.BeginUpdate();
                try
                {
                  foreach (Action action in commandsList)
                  {
                    action();
                  }
                }
                finally
                {
                  UnreadTracker.Instance.EndUpdate();
                }
              }
              finally
              {
                ReviewAssistantOptions.Instance.UnreadOptions.EndSynchronization();
              }
            }

            foreach (Action item in commandsApplicationList)
            {
              item();
            }
          });
    }

    /// <summary>
    /// Registers the menu commands.
    /// </summary>
    private void InitializeCommands()
    {
      var commandService = packageValue.GetService<IMenuCommandService, OleMenuCommandService>();

      // Without a menu command service no commands are bound and commandHandler stays null.
      if (commandService != null)
      {
        commandHandler = new CommandHandler(commandService);
        commandHandler.AssignCommand(256u, ActionsManager.Get<ShowOptionsAction>());
        commandHandler.AssignCommand(257u, ActionsManager.Get<ShowBoardAction>());
        commandHandler.AssignCommand(258u, ActionsManager.Get<SynchronizationAction>());
        // This action is given a factory that builds an AddCommentFromSelectionAction for this
        // package.
        commandHandler.AssignCommand(259u, ActionsManager.Get<AddCommentToCodeLineAction>(() => new AddCommentFromSelectionAction(packageValue)));
        commandHandler.AssignCommand(260u, ActionsManager.Get<HelpAction>());
        commandHandler.AssignCommand(261u, ActionsManager.Get<FeedbackAction>());
        commandHandler.AssignCommand(263u, ActionsManager.Get<CheckForUpdatesAction>());
        commandHandler.AssignCommand(262u, ActionsManager.Get<AboutAction>());
        commandHandler.AssignCommand(272u, ActionsManager.Get<ExportReportAction>());
        commandHandler.AssignCommand(273u, ActionsManager.Get<ShowReviewAction>());
        commandHandler.AssignCommand(274u, ActionsManager.Get<TfsWorkItemAction>());
        commandHandler.AssignCommand(275u, ActionsManager.Get<ShowReportsAction>());
      }
    }

    /// <summary>
    /// Handles storage updates.
    /// </summary>
    private void ProcessStorageUpdated(object sender, StorageChangeEventArgs e)
    {
      // The flag is cleared before the refetch, so at most one GetData(true) follows each password
      // change.
      if (setIsolatedPasswordFlag)
      {
        setIsolatedPasswordFlag = false;
        if (Storage.Instance.IsEmpty)
        {
          Storage.Instance.GetData(true);
        }
      }

      if (!Storage.Instance.IsEmpty)
      {
        // Passing null replaces any earlier error text in the status bar once the storage holds
        // data.
        ProcessSuccessResponse(null);
        ReviewRepositoryViewModel.UpdateHiddenFiles();
      }
    }

    /// <summary>
    /// Handles global process exceptions.
    /// </summary>
    private void ProcessSafeInvokerFailed(object sender, ParamEventArgs<Exception> e)
    {
      VsOperationFailedProvider.HandleException(e.Param);
    }

    /// <summary>
    /// Shows the given text in the status bar.
    /// </summary>
    private void ProcessSuccessResponse(string response)
    {
      // Status-bar failures are swallowed so that reporting a message never raises a second error.
      try
      {
        var statusbar = packageValue.GetService<SVsStatusbar, IVsStatusbar>();
        if (statusbar != null) statusbar.SetText(response);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Handles local changes.
    /// </summary>
    private void OnUnreadTrackerChangesReceived(object sender, ParamEventArgs<bool> e)
    {
      // The conflict notification is shown only when the event parameter is false; true does
      // nothing here.
      if (!e.Param)
      {
        NotifyMessageService.Instance.ShowNotification(string.Format(
          Strings.Panel_ConflictWithRemote, Strings.VsWorkspaceObjectName), false);
      }
    }
  }
}
