using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Properties;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
  public class ReviewRepositoryViewModel : ReviewSectionViewModel
  {
    /// <summary>
    /// Shared by every instance. Keys are review id, repository id and the upper-cased path, so
    /// hiding ignores path case and is kept per review.
    /// </summary>
    private static HashSet<string> _hiddenFiles = new HashSet<string>();

    private static readonly ReviewViewEntityType _type = ReviewViewEntityType.Repository;

    private readonly bool _canModifyEntity;

    private readonly bool _isReviewer;

    private readonly ReviewRepository _reviewRepository;

    private ICommand _addRevisionsCommand;

    private ICommand _editFilesCommand;

    private ICommand _deleteFileCommand;

    private CollectionView _fileItems;

    private int _leftPosition;

    private ICommand _removeRepositoryCommand;

    private ICommand _editRevisionsRangeCommand;

    private int _rightPosition;

    private List<FileItemViewModelBase> _fileItemViewModels;

    private ICommand _hideOrShowReadFilesCommand;

    private ICommand _compareFilesCommand;

    private ICommand _openContainingFolderCommand;

    /// <summary>
    /// -1 means not yet computed; UnreadFileCount fills it on demand.
    /// </summary>
    private int _unreadFileCount = -1;

    /// <summary>
    /// -1 means not computed. After computing, it is an edition list index, or -1 when nothing is
    /// unread.
    /// </summary>
    private int _unreadEditionOfFilesIndex = -1;

    private ReadOnlyCollection<string> _revisionTicks;

    private List<FileItemViewModel> _selectedItems = new List<FileItemViewModel>();

    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="isReviewer">true- reviewer, false - author</param>
    public ReviewRepositoryViewModel(ReviewViewModel review, ReviewRepository reviewRepository, bool canModifyEntity, bool isReviewer)
      : base(review, reviewRepository.Id, _type)
    {
      if (reviewRepository == null)
      {
        throw new ArgumentNullException("reviewRepository");
      }

      _reviewRepository = reviewRepository;
      _canModifyEntity = canModifyEntity;
      _isReviewer = isReviewer;

      // A stored range with both ends at 0 or above is restored. Otherwise the range starts at the
      // first unread edition.
      var selectedRange = ExpandedStateStore.Instance.GetSelectedRange(this.Editable.Id);
      if (selectedRange.Item1 >= 0 && selectedRange.Item2 >= 0)
      {
        this.UpdateLeftRightPosition(selectedRange.Item1, selectedRange.Item2, false);
      }
      else
      {
        this.ResetEditionRange();
      }
    }

    public event ParamEventHandler<ReviewRepository> Removed;

    #region Commands
    public ICommand EditFilesCommand
    {
      get
      {
        return _editFilesCommand ?? (_editFilesCommand = new DelegateCommand(
                                                           () => this.CanEditFiles,
                                                           () => this.AddFiles(false)));
      }
    }

    public ICommand AddRevisionsCommand
    {
      get
      {
        return _addRevisionsCommand ?? (_addRevisionsCommand = new DelegateCommand(
                                                                () => this.CanAddRevisions,
                                                                () => this.ChooseRevisions(true)));
      }
    }

    public ICommand HideOrShowReadFilesCommand
    {
      get
      {
        return _hideOrShowReadFilesCommand ?? (_hideOrShowReadFilesCommand = new DelegateCommand(
                                                                          () => this.CanHideOrShowReadFiles,
                                                                          () => this.HideOrShowReadFiles(this.HideOrShowCommandTitle == AppResources.ReviewFilesShowReadFiles)));
      }
    }

    /// <summary>
    /// Opens the selected file, or the two files of a rename: a file added from the working folder
    /// against its working copy, an added file at the range's last revision, any other between its
    /// base revision and the range's last one.
    /// </summary>
    public ICommand CompareFilesCommand
    {
      get
      {
        return _compareFilesCommand ?? (_compareFilesCommand = new DelegateCommand(
                                                               () => this.IsOneOrRenamedFileSelected,
                                                               this.CompareFiles));
      }
    }

    public ICommand OpenContainingFolderCommand
    {
      get
      {
        return _openContainingFolderCommand ?? (_openContainingFolderCommand = new DelegateCommand(
                                                                               () => this.IsOneOrRenamedFileSelected,
                                                                               () => new FileItemOpenContainingFolderAction().Execute(this.SelectedItems)));
      }
    }

    #endregion Commands


    /// <summary>
    /// True when at least one file row is read, whether it is hidden or shown.
    /// </summary>
    public bool CanHideOrShowReadFiles
    {
      get
      {
        foreach (FileItemViewModelBase fileItemViewModelBase in this.FileItemViewModels)
        {
          var fileItemViewModel = fileItemViewModelBase as FileItemViewModel;
          if (fileItemViewModel != null && fileItemViewModel.IsRead)
          {
            return true;
          }
        }
        return false;
      }
    }

    public string HideOrShowCommandTitle
    {
      get
      {
        // The title offers "show" only when some read file exists and every read file is hidden.
        // Otherwise it offers "hide".
        bool showCommandTitle = false;
        bool hideCommandTitle = false;
        foreach (FileItemViewModelBase fileItemViewModelBase in this.FileItemViewModels)
        {
          var fileItemViewModel = fileItemViewModelBase as FileItemViewModel;
          if (fileItemViewModel != null && fileItemViewModel.IsRead)
          {
            if (fileItemViewModel.IsVisible)
            {
              showCommandTitle = true;
              break;
            }
            hideCommandTitle = true;
          }
        }
        return !showCommandTitle && hideCommandTitle ? AppResources.ReviewFilesShowReadFiles : AppResources.ReviewFilesHideReadFiles;
      }
    }

    public bool CanEditFiles
    {
      get
      {
        return this.Review.CanModifyFileItems && this.Editable.AllowFileAdd;
      }
    }

    public bool CanModifyFileItems
    {
      get
      {
        return this.Review.CanModifyFileItems;
      }
    }

    public bool CanAddRevisions
    {
      get
      {
        return this.Review.CanModifyFileItems && this.ShowAddRevisions && !(this.Review.Status == ReviewStatus.Closed);
      }
    }

    public bool CanEditRevisionsRange
    {
      get
      {
        return this.Review.CanModifyFileItems && this.ShowEditRevisionsRange && !(this.Review.Status == ReviewStatus.Closed);
      }
    }

    public bool CanDeleteFile
    {
      get
      {
        // Only files of the last edition can be deleted, so that edition must exist and hold
        // files.
        return (this.CanEditFiles && this.Editable.Editions.Count > 0 && this.EndEdition.FileItems.Count > 0);
      }
    }

    public bool CanModifyEntity
    {
      get
      {
        return _canModifyEntity;
      }
    }

    public ICommand DeleteFileCommand
    {
      get
      {
        return _deleteFileCommand ?? (_deleteFileCommand = new DelegateCommand(
                                                             () => this.CanDeleteFile,
                                                             this.DeleteFile));
      }
    }

    public ReviewRepository Editable
    {
      get
      {
        return _reviewRepository;
      }
    }

    public List<FileItemViewModelBase> FileItemViewModels
    {
      get
      {
        if (_fileItemViewModels == null)
        {
          // Keyed by path, ignoring case. Editions from LeftPosition up to, but not including,
          // RightPosition are merged. The file item from the later edition wins, and its operation
          // is folded into the earlier one with GetFileItemOperation.
          var fileItems = new Dictionary<string, Tuple<FileItem, FileItemOperation>>(StringComparer.InvariantCultureIgnoreCase);

          for (int i = this.LeftPosition; i < this.RightPosition; i++)
          {
            var edition = this.Editable.Editions[i];
            foreach (var fileItem in edition.FileItems)
            {
              Tuple<FileItem, FileItemOperation> item;
              if (fileItems.TryGetValue(fileItem.RelativePath, out item))
              {
                item = Tuple.Create(fileItem, item.Item2.GetFileItemOperation(fileItem.Operation));
              }
              else
              {
                item = Tuple.Create(fileItem, fileItem.Operation);
              }
              fileItems[fileItem.RelativePath] = item;
            }
          }

          var result = new List<FileItemViewModelBase>();
          var fileViewModels = new List<FileItemViewModel>();
          foreach (var fileItem in fileItems)
          {
            fileViewModels.Add(new FileItemViewModel(this, fileItem.Value.Item1) { ChangeType = fileItem.Value.Item2 });
          }
          // Files are grouped by directory. Groups are sorted by full directory, ignoring case.
          // Each folder row comes first, then its files sorted by name.
          var fileViewModelGroups = fileViewModels.GroupBy(fileItem => Tuple.Create(fileItem.FullDirectory, fileItem.RelativeDirectory)).ToList();
          fileViewModelGroups.Sort((a, b) => string.Compare(a.Key.Item1, b.Key.Item1, true));
          foreach (var fileGroup in fileViewModelGroups)
          {
            result.Add(new FolderItemViewModel(this, fileGroup.Key.Item1, fileGroup.Key.Item2));

            var fileViewModelList = fileGroup.ToList();
            fileViewModelList.Sort((a, b) => string.Compare(a.FileName, b.FileName, true));

            result.AddRange(fileViewModelList);
          }
          _fileItemViewModels = result;
        }
        return _fileItemViewModels;
      }
    }

    public CollectionView FileItems
    {
      get
      {
        // A new view is built on every read, holding the visible rows only. The old current
        // position is kept, clamped to the new size. For example, position 5 with 3 rows left
        // becomes 2.
        var collection = this.FileItemViewModels.Where(p => p.IsVisible).ToList();
        int currentPosition = _fileItems != null ? _fileItems.CurrentPosition : -1;
        _fileItems = new ListCollectionView(collection);
        if (currentPosition >= collection.Count)
        {
          currentPosition = collection.Count - 1;
        }
        if (currentPosition >= 0)
        {
          _fileItems.MoveCurrentToPosition(currentPosition);
        }
        return _fileItems;
      }
    }

    public int UnreadFileCount
    {
      get
      {
        if (_unreadFileCount < 0)
        {
          UpdateAllUnreadCountValues();
        }
        return _unreadFileCount;
      }
    }

    public string UnreadFileCountText
    {
      get
      {
        var unreadFileCount = this.UnreadFileCount;
        // 0 unread gives empty text, 1 gives the single-file text, and n fills the template with
        // n.
        return unreadFileCount < 1 ? string.Empty : unreadFileCount == 1 ? AppResources.ReviewListFile : string.Format(AppResources.ReviewListUnreadFilesTemplate, unreadFileCount);
      }
    }

    public ICommand RemoveRepositoryCommand
    {
      get
      {
        if (_removeRepositoryCommand == null)
        {
          _removeRepositoryCommand = new DelegateCommand(
                    () => true,
              () =>
              {
                if (this.Removed != null)
                {
                  this.Removed(this, ParamEventArgs.From(this.Editable));
                }
              });
        }
        return _removeRepositoryCommand;
      }
    }

    public ICommand EditRevisionsRangeCommand
    {
      get
      {
        return _editRevisionsRangeCommand ?? (_editRevisionsRangeCommand = new DelegateCommand(
                                                                                    () => this.CanEditRevisionsRange,
                                                                                    () => this.ChooseRevisions(false)));
      }
    }

    public string RepositoryName
    {
      get
      {
        if (this.Editable.Repository == null)
          return string.Empty;
        string result = AppResources.Repository;
        int repositoryCount = 0;
        foreach (Repository repository in this.Review.Editable.Project.Repositories)
        {
          if (repository.IsDeleted == false)
            repositoryCount++;
        }
        // The description is added only when the project has more than one live repository, or
        // when this repository is deleted.
        if (repositoryCount > 1 || this.Editable.Repository.IsDeleted)
        {
          result = result + UserInterface.Colon + new RepositoryPresentationViewModel(this.Editable.Repository, null, false).Description;
        }
        return result;
      }
    }

    public string RevisionsTypeTitle
    {
      get
      {
        return this.IsShelvesetRange() ? AppResources.ReviewshelvesetChangelist : AppResources.ReviewRepositoryChangeset;
      }
    }

    public int LeftPosition
    {
      get
      {
        return _leftPosition;
      }
      set
      {
        // The value stored may be clamped by UpdateLeftRightPosition.
        if (this.LeftPosition != value)
        {
          this.UpdateLeftRightPosition(value, null, true);
          this.OnPropertyChanged("LeftPosition");
        }
      }
    }

    public int RightPosition
    {
      get
      {
        return _rightPosition;
      }
      set
      {
        if (this.RightPosition != value)
        {
          this.UpdateLeftRightPosition(null, value, true);
          this.OnPropertyChanged("RightPosition");
        }
      }
    }

    public bool ShowAddRevisions
    {
      get
      {
        return this.Editable.Repository != null && this.Editable.Repository.Info.Type != RepositoryType.None && !this.Review.IsNew && !this.ShowShelveset;
      }
    }

    public bool ShowEditRevisionsRange
    {
      get
      {
        return this.Editable.Repository != null && this.Editable.Repository.Info.Type != RepositoryType.None && !this.Editable.AllowFileAdd;
      }
    }

    public bool ShowRevisions
    {
      get
      {
        return VCConnectionHelper.HasChangesets(this.Editable.Repository.Info.Type) && this.EndEdition != null && !this.EndEdition.Revisions.IsShelveset();
      }
    }

    public bool ShowShelveset
    {
      get
      {
        return VCConnectionHelper.HasShelvesets(this.Editable.Repository.Info.Type) && this.EndEdition != null && this.EndEdition.Revisions.IsShelveset();
      }
    }

    public ReadOnlyCollection<string> RevisionTicks
    {
      get
      {
        if (_revisionTicks == null)
        {
          var ticks = new List<string>();
          string firstRevision = null;
          if (this.FirstEdition != null)
          {
            firstRevision = this.FirstEdition.BaseRevision;
          }
          // One tick for the start of the range: the first edition's base revision, or "S" when it
          // is empty. Then one tick per edition, at its last revision. Cached until set back to
          // null.
          ticks.Add(string.IsNullOrEmpty(firstRevision) ? "S" : RevisionDisplayHelper.GetRevisionStr(firstRevision));

          foreach (var edition in this.Editable.Editions)
          {
            ticks.Add(RevisionDisplayHelper.GetRevisionStr(edition.Revisions.LastRevision));
          }
          _revisionTicks = new ReadOnlyCollection<string>(ticks);
        }
        return _revisionTicks;
      }
    }

    public string EndRevision
    {
      get
      {
        string endRevision = this.EndEdition != null ? this.EndEdition.Revisions.LastRevision : string.Empty;
        return RevisionDisplayHelper.GetRevisionStr(endRevision);
      }
    }

    public ReviewEdition FirstEdition
    {
      get
      {
        return this.Editable.FirstEdition;
      }
    }

    public ReviewEdition EndEdition
    {
      get
      {
        return this.Editable.EndEdition;
      }
    }

    public string EndEditionRevisions
    {
      get
      {
        if (this.Editable.Repository.Info.Type != RepositoryType.None)
        {
          string[] revisions = Array.ConvertAll<string, string>(this.EndEdition.Revisions.RevisionIds, p =>
            {
              return RevisionDisplayHelper.GetRevisionStr(p);
            });
          return string.Join(AppResources.DefaultListSeparator, revisions);
        }
        else
          return string.Empty;
      }
    }

    public bool IsReviewer
    {
      get
      {
        return _isReviewer;
      }
    }

    public List<FileItemViewModel> SelectedItems
    {
      get
      {
        return _selectedItems;
      }
      set
      {
        _selectedItems = value;
        OnPropertyChanged("SelectedItems");
      }
    }

    public bool IsOneOrRenamedFileSelected
    {
      get
      {
        // Two selected rows with different change types count as the two sides of a rename.
        if (this.SelectedItems == null || SelectedItems.Count == 0)
          return false;
        return this.SelectedItems.Count == 1 ||
               (this.SelectedItems.Count == 2 && this.SelectedItems[0].ChangeType != this.SelectedItems[1].ChangeType);
      }
    }

    public bool ShowRevisionSlider
    {
      get
      {
        // There is one more tick than there are editions, so the slider needs at least two
        // editions.
        return this.RevisionTicks.Count > 2;
      }
    }


    private int UnreadEditionOfFilesIndex
    {
      get
      {
        if (_unreadEditionOfFilesIndex < 0)
        {
          UpdateAllUnreadCountValues();
        }
        return _unreadEditionOfFilesIndex;
      }
    }

    private bool IsShelvesetRange()
    {
      return this.EndEdition.Revisions != null && this.EndEdition.Revisions.IsShelveset();
    }

    public static bool IsVisible(Guid reviewId, Guid repositoryId, string fileRelativePath)
    {
      // The path is upper-cased, so the same file in another case maps to the same key.
      string key = string.Join(FilterTreeViewModel.CombinedIdSeparator, reviewId, repositoryId, fileRelativePath.ToUpperInvariant());
      return _hiddenFiles.Contains(key) == false;
    }

    public static void SetVisibility(Guid reviewId, Guid repositoryId, string fileRelativePath, bool isVisible)
    {
      if (ReviewRepositoryViewModel.IsVisible(reviewId, repositoryId, fileRelativePath) != isVisible)
      {
        string key = string.Join(FilterTreeViewModel.CombinedIdSeparator, reviewId, repositoryId, fileRelativePath.ToUpperInvariant());
        if (isVisible)
        {
          _hiddenFiles.Remove(key);
        }
        else
        {
          _hiddenFiles.Add(key);
        }
      }
    }
    public static void UpdateHiddenFiles()
    {
      var existedFiles = new Dictionary<Guid, HashSet<string>>();

      // Drops hidden-file keys that no longer match a live file. The review id is not checked;
      // only the repository id and the path are.
      var reviewsItems = Storage.Instance.Reviews.Items;

      var repositories = reviewsItems.SelectMany(p => p.IsDeleted ? Enumerable.Empty<ReviewRepository>() : p.Repositories.Where(p2 => !p2.IsDeleted));

      foreach (ReviewRepository repository in repositories)
      {
        var repositoryFiles = new HashSet<string>();
        foreach (ReviewEdition edition in repository.Editions)
        {
          if (edition.IsDeleted) continue;
          foreach (FileItem file in edition.FileItems)
          {
            if (file.IsDeleted) continue;
            repositoryFiles.Add(file.RelativePath.ToUpperInvariant());
          }
        }
        existedFiles[repository.Id] = repositoryFiles;
      }

      _hiddenFiles.RemoveWhere(p =>
        {
          // A key that does not split into three parts is dropped.
          string[] idsAndFileName = p.Split(new char[] { '|' });
          if (idsAndFileName.Length != 3) return true;
          
          string filePath;
          HashSet<string> repositoryFiles = null;
          Guid repositoryId = new Guid(idsAndFileName[1]);
          filePath = idsAndFileName[2];

          if (!existedFiles.TryGetValue(repositoryId, out repositoryFiles))
            return true;

          // Paths were upper-cased on both sides, so this lookup ignores case.
          return !repositoryFiles.Contains(filePath);
        });

    }

    #region Methods
    public ReviewEdition GetEdition(int editionIndex)
    {
      return this.Editable.GetEdition(editionIndex);
    }

    #region UpdateAllUnreadCountValues
    private void UpdateAllUnreadCountValues()
    {
      // Non-reviewers get 0 unread files and index -1. While it runs, _unreadEditionOfFilesIndex
      // holds an edition number; at the end it holds a list index.
      _unreadFileCount = 0;
      _unreadEditionOfFilesIndex = int.MaxValue;
      int editionIndex;

      int unreadIndex = -1;

      if (this.IsReviewer)
      {
        var fileInfo = GetFileAndEditionNoInfo();
        foreach (var file in fileInfo)
        {
          if (!UnreadTracker.Instance.FileItems.IsRead(file.GetFileItem(), out editionIndex))
          {
            // Never read: the file counts as unread from its earliest edition (the last number in
            // the list).
            if (editionIndex < 0)
            {
              editionIndex = file.GetEditionNumbers()[file.GetEditionNumbers().Count - 1] - 1;
            }
            else if (editionIndex == file.GetFileItem().ReviewEdition.EditionNo)
            {
              // Not read at its latest edition number, so the latest edition counts as unread.
              editionIndex--;
            }
            else
            {
              // The list runs from the latest edition to the earliest, so scanning from the end
              // finds the earliest edition after the read one. For example, a file in editions
              // [4,3,1] read at 1 gives 3-1=2.
              for (int i = file.GetEditionNumbers().Count - 1; i >= 0; i--)
              {
                if (file.GetEditionNumbers()[i] > editionIndex)
                {
                  editionIndex = file.GetEditionNumbers()[i] - 1;
                  break;
                }
              }
            }

            if (editionIndex < _unreadEditionOfFilesIndex)
            {
              _unreadEditionOfFilesIndex = editionIndex;
            }

            _unreadFileCount++;
          }
        }

        // Maps the smallest edition number to the first edition whose EditionNo is greater. In the
        // example above, 2 maps to the index of edition 3.
        if (_unreadEditionOfFilesIndex >= 0 && _unreadEditionOfFilesIndex != int.MaxValue)
        {
          for (int i = 0; i < Editable.Editions.Count; i++)
          {
            if (Editable.Editions[i].EditionNo > _unreadEditionOfFilesIndex)
            {
              unreadIndex = i;
              break;
            }
          }
        }
      }

      _unreadEditionOfFilesIndex = unreadIndex;
    }

    /// <summary>
    /// Get a list of all files and a list of Edition No with this files.
    /// </summary>
    private IEnumerable<FileEditionTracker> GetFileAndEditionNoInfo()
    {
      // Keyed by upper-cased path. Editions are walked from the last, so each tracker keeps the
      // file item of the latest edition holding that file. Its edition numbers run from newest to
      // oldest.
      var fileEditionDictionary = new Dictionary<string, FileEditionTracker>();

      if (this.Editable.Editions != null)
      {
        for (var reviewEditionIndex = this.Editable.Editions.Count - 1; reviewEditionIndex >= 0; reviewEditionIndex--)
        {
          var reviewEdition = this.Editable.Editions[reviewEditionIndex];
          foreach (FileItem fileItem in reviewEdition.FileItems)
          {
            var path = fileItem.RelativePath.ToUpperInvariant();

            FileEditionTracker fileInfo;
            if (!fileEditionDictionary.TryGetValue(path, out fileInfo))
            {
              fileInfo = new FileEditionTracker(fileItem);
              fileEditionDictionary.Add(path, fileInfo);
            }
            fileInfo.GetEditionNumbers().Add(reviewEdition.EditionNo);
          }
        }
      }
      return fileEditionDictionary.Values;
    }

    /// <summary>
    /// This is a structure for updating unread file and edition count.
    /// </summary>
    private class FileEditionTracker
    {
      private FileItem _file;
      /// <summary>
      /// A list of Editions No with the specified file.
      /// </summary>
      private List<int> _editionNo;

      public FileEditionTracker(FileItem fileItem)
      {
        _file = fileItem;
        _editionNo = new List<int>();
      }

      public FileItem GetFileItem()
      {
        return _file;
      }

      public List<int> GetEditionNumbers()
      {
        return _editionNo;
      }
    }
    #endregion UpdateAllUnreadCountValues

    #region Editing commands actions

    #region AddFiles

    internal bool AddFiles(bool preselectCommittedFiles)
    {
      if (this.Editable.Editions.Count == 0)
      {
        // The range and the end edition both need at least one edition.
        throw new InvalidOperationException();
      }

      if (this.Editable.Repository == null)
      {
        return false;
      }

      // A local repository needs an existing working directory before the file dialog can list
      // anything.
      if (VCConnectionHelper.IsLocalRepository(this.Editable.Repository.Info.Type))
      {
        if (string.IsNullOrWhiteSpace(this.Editable.Repository.WorkingDirectory))
        {
          string message = string.Format(CultureInfo.InvariantCulture, Resources.Strings.WorkingDirectoryIsEmpty, this.Editable.Repository.Description);
          MessageWindow.Show(message, MessageIconType.Error);
          return false;
        }
        if (PathHelper.DirectoryExists(this.Editable.Repository.WorkingDirectory) == false)
        {
          string message = string.Format(CultureInfo.InvariantCulture, Resources.Strings.RepositoryCloningFailed + Environment.NewLine + "{0} '{1}'",
            Resources.Strings.FolderPathNotExist, this.Editable.Repository.WorkingDirectory);
          MessageWindow.Show(message, MessageIconType.Error);
          return false;
        }
      }

      List<string> reviewFilePaths = new List<string>();
      foreach (ReviewEdition edition in this.Editable.Editions)
      {
        // Paths already in any edition are passed on so the dialog can show them as chosen.
        reviewFilePaths.AddRange(Array.ConvertAll(edition.FileItems.ToArray(), p => p.RelativePath));
      }

      ChooseFilesDialog filesDialog = null;
      ChooseFilesDialog dialog = DialogHelper.PerformWithWaitCursor(() =>
          {
            IFileProvider provider = null;
            if (this.Editable.Repository.Info.Type == RepositoryType.None)
            {
              provider = new LocalFileProvider(this.Editable.Repository.WorkingDirectory);
            }
            else
            {
              provider = VCConnectionFactory.CreateConnection(this.Editable.Repository);
            }
            filesDialog = new ChooseFilesDialog();
            filesDialog.Title = Resources.Strings.ReviewAddFilesDialogTitle;
            var filesLoaded = filesDialog.LoadContentRecursively(provider, this.Editable.Repository.GetDisplayRootFolder(), reviewFilePaths);
            if (filesLoaded == false)
            {
              // A null dialog means loading failed; AddFiles then returns false.
              return null;
            }

            return filesDialog;
          });

      if (dialog == null)
        return false;

      if (DialogHelper.ShowDialog(dialog, true) == true)
      {
        var checkedFiles = filesDialog.GetCheckedFiles();
        if (checkedFiles == null || checkedFiles.Count == 0)
        {
          return false;
        }

        // The end edition is pointed at the newest revision (limit 1), and its base revision is
        // cleared.
        if (preselectCommittedFiles && this.Editable.Repository.Info.Type != RepositoryType.None)
        {
          using (var connection = VCConnectionFactory.CreateConnection(this.Editable.Repository))
          {
            if (connection == null)
              return false;

            VCRevisionsFilter filter = new VCRevisionsFilter(null, 1, null, null, null);
            var operationResult = connection.GetRevisions(filter);
            if (operationResult.ResultType == VCOperationResultType.Success && operationResult.Value.Length > 0)
            {
              this.EndEdition.Revisions = new RevisionSet(operationResult.Value[0].Id);
              this.EndEdition.BaseRevision = string.Empty;
            }
            else
              return false;
          }

          // Revisions changed, so the ticks are rebuilt on next read.
          _revisionTicks = null;
        }

        this.EndEdition.FileItems.BeginUpdate();
        // The checked files replace every file of the end edition, all marked as added.
        this.EndEdition.FileItems.Clear();
        foreach (string file in checkedFiles)
        {
          var fileItem = new FileItem
          {
            Id = GuidHelper.NewGuid(),
            ReviewEdition = this.EndEdition,
            Operation = FileItemOperation.Added,
            RelativePath = file,
            RowInfo = RowInfo.Now,
          };
          this.EndEdition.FileItems.Add(fileItem);
        }

        this.EndEdition.FileItems.EndUpdate();

        this.IsDirty = true;

        this.ExpandSection();

        this.UpdateDependentValues();

        return true;
      }

      return false;
    }

    #endregion AddFiles

    #region ChooseRevisions

    internal bool ChooseRevisions(bool addRevisions)
    {
      if (this.Editable.Editions.Count == 0)
      {
        throw new InvalidOperationException();
      }

      Repository repository = this.Editable.Repository;
      if (repository == null)
      {
        return false;
      }

      // The title follows the caller's choice, before a shelveset range forces replacing instead
      // of adding.
      string title = addRevisions ? AppResources.ReviewAddRevisionsDialogTitle : AppResources.ReviewChooseRevisionsDialogTitle;

      if (ShowShelveset)
        addRevisions = false;

      // An existing review that already has revisions may not switch shelveset mode in the dialog,
      // so the flag passed below is inverted.
      bool canChangeUseShelvesets = this.Review.IsNew == false && this.EndEdition.Revisions.IsSpecified;
      bool selectSelectedRevisions = addRevisions && canChangeUseShelvesets;

      using (var vcConnection = VCConnectionFactory.CreateConnection(repository))
      {
        if (vcConnection == null)
          return false;

        vcConnection.UseShelvesets = this.IsShelvesetRange();

        ChooseRevisionsDialog.Parameters parameters = new ChooseRevisionsDialog.Parameters();
        parameters.Repository = repository;
        parameters.VCConnection = vcConnection;
        parameters.Title = title;
        parameters.CanChangeUseShelvesets = canChangeUseShelvesets == false;

        var revisionFilter = new RevisionFilter();
        var dialogOptions = ReviewAssistantOptions.Instance.ChooseRevisionDialogOptions;
        var lastRevisionFilter = dialogOptions.GetRevisionFilter(this.Editable.Repository.Id);

        if (lastRevisionFilter != null)
        {
          // A new review, or one with no revisions yet, reuses the saved filter. A limit of 0 or
          // below becomes 1000.
          if (this.Review.IsNew || string.IsNullOrEmpty(this.EndEdition.Revisions.LastRevision))
          {
            revisionFilter.Assign(lastRevisionFilter);
            //override if wrong
            if (revisionFilter.RevisionLimit <= 0)
              revisionFilter.RevisionLimit = 1000;
          }
          else
          {
            // Otherwise the filter starts empty with a limit of 1000. Adding to chosen revisions
            // loads all (-1); else a positive saved limit is used.
            revisionFilter.Assign(RevisionFilter.EmptyFilter);
            revisionFilter.RevisionLimit = 1000;
            if (selectSelectedRevisions && this.Editable.Editions.Count > 0)
            {
              // force to load all revisions
              revisionFilter.RevisionLimit = -1;
            }
            else if (lastRevisionFilter.RevisionLimit > 0)
            {
              revisionFilter.RevisionLimit = lastRevisionFilter.RevisionLimit;
            }
          }
        }
        else
        {
          revisionFilter.Assign(RevisionFilter.EmptyFilter);
          // With no saved filter, the newest 100 revisions are shown.
          revisionFilter.RevisionLimit = 100;
        }

        if (selectSelectedRevisions)
        {
          // When adding, nothing is preselected and the dialog starts after the end edition's last
          // revision.
          parameters.SelectedRevisionIds = new string[0];
          parameters.AncestorRevisionId = this.EndEdition.Revisions.LastRevision;
        }
        else
        {
          // When replacing, every revision and file already in the review is preselected. Paths
          // are upper-cased.
          var selectedRevisions = new List<string>();
          var selectedAddedFiles = new HashSet<string>();

          foreach (var edition in this.Editable.Editions)
          {
            selectedRevisions.AddRange(edition.Revisions.RevisionIds);

            foreach (var file in edition.FileItems)
            {
              selectedAddedFiles.Add(file.RelativePath.ToUpperInvariant());
            }
          }

          parameters.SelectedRevisionIds = selectedRevisions.ToArray();
          parameters.AddedFilesPaths = selectedAddedFiles.ToList();
        }

        parameters.OnApply = changeSet =>
          {
            // A TFS change set may span several TFS repositories of this project on the same host
            // (host matched ignoring case). If it touches any repository other than this one, it
            // is applied across all of them.
            if (this.Editable.Repository.Info.Type == RepositoryType.TFS)
            {
              string canceledServer = this.Editable.Repository.Info.Host;
              List<Repository> tfsRepositories = this.Editable.Review.Project.Repositories.Where(p =>
                  {
                    return !p.IsDeleted && p.Info.Type == RepositoryType.TFS && p.Info.Host.Equals(canceledServer, StringComparison.InvariantCultureIgnoreCase);
                  }).ToList();
              var dictionary = changeSet.SplitByRepositories(this.Editable.RepositoryId, tfsRepositories);
              if (dictionary.Count > 1 || !dictionary.ContainsKey(this.Editable.RepositoryId))
              {
                return this.ApplyChangeSetToReviewEditions(addRevisions, this.Editable.RepositoryId, dictionary);
              }
            }

            return this.ApplyChangeSetToReviewEditions(addRevisions, vcConnection, changeSet);
          };

        ChooseRevisionsDialog dialog = new ChooseRevisionsDialog(parameters, revisionFilter);
        {
          bool? dialogResult = DialogHelper.ShowDialog(dialog, false);
          return dialogResult == true;
        }
      }
    }

    private bool ApplyChangeSetToReviewEditions(bool addRevisions, Guid currentRepositoryId, Dictionary<Guid, VCRevisionChangeSet> dictionary)
    {
      bool result = true;
      var addedRepositories = new List<ReviewRepository>();
      try
      {
        // View models are created first, so the loop below finds each one. If any step fails, the
        // finally block removes them again.
        foreach (var reviewRepositoryId in dictionary.Keys)
        {
          var reviewRepositoryViewModel = this.Review.FindRepositoryViewModel(reviewRepositoryId);
          if (reviewRepositoryViewModel == null)
          {
            var rrvm = this.Review.AddRepositoryViewModel(reviewRepositoryId, false);
            addedRepositories.Add(rrvm.Editable);
          }
        }
        foreach (var dictionaryItem in dictionary)
        {
          var repositoryId = dictionaryItem.Key;
          var changeSet = dictionaryItem.Value;
          var source = this.Review.FindRepositoryViewModel(repositoryId);
          var sourceRepository = source.Editable;
          string originalLastRevision = sourceRepository.EndEdition.Revisions.LastRevision;
          string firstRevisionIdOfSourceChangeSet = changeSet.Revisions[0].Id;
          int originalLastRevisionNumber;
          int firstRevisionNumberOfSourceChangeSet;
          // Only numeric ids are compared. If the new first revision comes after the current last
          // one, a new edition is appended; otherwise the editions are rebuilt.
          bool needLoadChangeSet = addRevisions && (int.TryParse(originalLastRevision, out originalLastRevisionNumber) &&
            int.TryParse(firstRevisionIdOfSourceChangeSet, out firstRevisionNumberOfSourceChangeSet) &&
            firstRevisionNumberOfSourceChangeSet > originalLastRevisionNumber);

          using (var connection = VCConnectionFactory.CreateConnection(sourceRepository.Repository))
          {
            if (!needLoadChangeSet && repositoryId != currentRepositoryId)
            {
              // For another repository, revisions already in its editions are merged into the
              // change set. A null result means a query failed.
              changeSet = this.LoadChangesForRepository(connection, changeSet, sourceRepository);
              result = changeSet != null;
            }
            if (result == true)
              result = source.ApplyChangeSetToReviewEditions(needLoadChangeSet, connection, changeSet);
            if (result == false)
              break;
          }
        }
      }
      finally
      {
        if (result == false)
          this.Review.RemoveRepositories(addedRepositories);
      }
      return result;
    }

    private string GetBaseRevision(ICollection<VCRevision> sortedRevisions, List<string> idList)
    {
      // Returns the newest revision, by date, that lies below every id in idList along parent
      // links, starting from the revision of the last id. Returns empty if there is none or if
      // that revision is not in sortedRevisions. For example, for ids [B,C] with C→B→A, the result
      // is A.
      string result = string.Empty;
      VCRevision base1 = null;
      foreach (var revision in sortedRevisions)
      {
        if (revision.Id == idList[idList.Count - 1])
        {
          base1 = revision;
          break;
        }
      }

      DateTime mostRecentTime = DateTime.MinValue;
      Dictionary<string, HashSet<string>> revisionDictionary = new Dictionary<string, HashSet<string>>();

      Action<VCRevision, HashSet<string>> scan = null;
      scan = (revision, alreadyInSet) =>
        {
          HashSet<string> foundSet;
          // A revision is walked again only when it is reached with ids it has not seen; otherwise
          // the branch stops.
          if (revisionDictionary.TryGetValue(revision.Id, out foundSet))
          {
            if (foundSet.IsSupersetOf(alreadyInSet))
            {
              return;
            }
            foundSet.UnionWith(alreadyInSet);
          }
          else
          {
            foundSet = new HashSet<string>(alreadyInSet);
            revisionDictionary[revision.Id] = foundSet;
          }

          // Every id lies above this revision, so it is a candidate base. Its parents are not
          // walked.
          if (foundSet.Count == idList.Count)
          {
            if (revision.DateTime > mostRecentTime)
            {
              result = revision.Id;
              mostRecentTime = revision.DateTime;
            }
            return;
          }

          if (idList.Contains(revision.Id))
          {
            alreadyInSet = new HashSet<string>(alreadyInSet);
            alreadyInSet.Add(revision.Id);
          }

          foreach (var parent in revision.Parents)
          {
            scan(parent, alreadyInSet);
          }
        };

      if (base1 != null)
      {
        scan(base1, new HashSet<string>());
      }

      return result;
    }

    /// <summary>
    /// Fails, with a warning naming them, when any id in idList cannot be reached by parent links
    /// from the last one. The last id must be present in revisions, or First throws.
    /// </summary>
    private bool GetMatchingChanges(VCRevision[] revisions, IList<VCRevision> idList)
    {
      VCRevision last = idList.Last();

      HashSet<string> alreadyScanned = new HashSet<string>();
      Action<VCRevision> scan = null;
      scan = r =>
        {
          if (alreadyScanned.Contains(r.Id))
            return;
          alreadyScanned.Add(r.Id);
          foreach (VCRevision p in r.Parents)
          {
            scan(p);
          }
        };

      scan(revisions.First(p => p.Id == last.Id));

      var revisionsList = idList.Where(p => !alreadyScanned.Contains(p.Id)).ToList();

      if (revisionsList.Count != 0)
      {
        string message = string.Format(CultureInfo.InvariantCulture, Resources.Strings.ReviewMatchingChangesFailed, last.DisplayId, string.Join(AppResources.DefaultListSeparator, revisionsList.ConvertAll(d => d.DisplayId)));
        MessageWindow.Show(Resources.Strings.MatchingChangesFailed, MessageIconType.Warning, message);
        return false;
      }

      return true;
    }

    private bool GetAncestorRevisionId(VCConnection connection, bool applyChangesetParent, IList<VCRevision> idList, out string ancestorRevision)
    {
      if (connection == null)
      {
        throw new ArgumentNullException("connection");
      }
      if (idList == null)
      {
        throw new ArgumentNullException("idList");
      }

      // An empty selection succeeds with no ancestor.
      if (idList.Count == 0)
      {
        ancestorRevision = null;
        return true;
      }

      var idNames = idList.Select(p => p.Id).ToList();

      // With a flat history, the base is simply the parent of the first selected revision.
      if (VCConnectionHelper.HasFlatRevisionList(connection.RepositoryInfo.Type))
      {
        var operationResult = connection.GetParentRevisionId(idList[0].Id);
        if (operationResult.ResultType == VCOperationResultType.Success)
        {
          ancestorRevision = operationResult.Value;
          return true;
        }
        else
        {
          ancestorRevision = string.Empty;
          return false;
        }
      }

      // Try the selected revisions alone first; no history query is needed if their own links
      // already give a base.
      ancestorRevision = GetBaseRevision(idList, idNames);

      if (string.IsNullOrEmpty(ancestorRevision) == false)
      {
        var revisions = idList.ToArray();
        return GetMatchingChanges(revisions, idList);
      }

      VCOperationResult<VCRevision[]> result;
      if (applyChangesetParent)
      {
        string lastRevision = this.EndEdition.Revisions.LastRevision;
        // When appending, history is read from the end edition's last revision. If no base is
        // found there, that revision becomes the base.
        result = connection.GetRevisions(new VCRevisionsFilter(lastRevision));
        if (result.ResultType != VCOperationResultType.Success)
        {
          return false;
        }

        VCRevision[] revisions = result.Value;

        ancestorRevision = GetBaseRevision(revisions, idNames);
        if (string.IsNullOrEmpty(ancestorRevision))
        {
          ancestorRevision = lastRevision;
        }
        return GetMatchingChanges(revisions, idList);
      }

      var idSet = new HashSet<string>(idNames);
      int recordLimit = idList.Count;
      bool retrieveAllResults = false;

      do
      {
        // The window grows tenfold each pass; for 3 ids it fetches 30, then 300, then 3000. It
        // stops when a base is found, or when fewer rows come back than asked, meaning history is
        // exhausted.
        recordLimit = recordLimit * 10;
        result = connection.GetRevisions(new VCRevisionsFilter(string.Empty, string.Empty, recordLimit));
        if (result.ResultType != VCOperationResultType.Success)
        {
          return false;
        }

        var revisions = result.Value;
        if (retrieveAllResults == false)
        {
          var allRevisions = revisions.Where(p => idSet.Contains(p.Id));
          // The link check runs once, on the first pass where every selected id has been fetched.
          if (allRevisions.Count() == idList.Count)
          {
            retrieveAllResults = true;
            if (GetMatchingChanges(revisions, idList) == false)
            {
              return false;
            }
          }
        }

        if (retrieveAllResults)
        {
          ancestorRevision = GetBaseRevision(revisions, idNames);
        }
      } while (string.IsNullOrEmpty(ancestorRevision) && result.Value.Length == recordLimit);

      if (retrieveAllResults)
      {
        return true;
      }

      // The selected ids never all turned up, so this check reports the missing ones.
      return GetMatchingChanges(result.Value, idList);
    }

    private bool ApplyChangeSetToReviewEditions(bool applyChangesetParent, VCConnection connection, VCRevisionChangeSet revisionChangeSet)
    {
      // Revisions that touch none of the change set's files are removed first, so they do not
      // affect the base or the authors.
      if (!FilterRevisionChangeSet(connection, revisionChangeSet))
        return false;

      // A new edition is appended only for a saved review that already has revisions. Otherwise
      // the editions are rebuilt.
      bool addRevisions = this.Review.IsNew == false && this.EndEdition.Revisions.IsSpecified;
      applyChangesetParent = (applyChangesetParent == true && addRevisions == true);

      var idList = revisionChangeSet.Revisions;
      var changes = revisionChangeSet.Changes;

      string ancestorRevision;
      if (!GetAncestorRevisionId(connection, applyChangesetParent, idList, out ancestorRevision))
      {
        return false;
      }

      var sortedRevisions = idList.ToList();

      var revisionAuthors = GetAuthors(idList);

      RevisionSet revisionSet = new RevisionSet(sortedRevisions.ConvertAll(p => p.Id).ToArray());

      if (applyChangesetParent)
      {
        this.AddRevisionSet(revisionSet, ancestorRevision, changes);
        SetGuessedAssignee(connection, this.EndEdition, revisionAuthors);
      }
      else
      {
        var changeIds = changes.ToList().ConvertAll(p => p.RelativeFilePath);

        var editionRevisionsAreCompatible = this.EditionRevisionsAreCompatible(revisionSet.RevisionIds.ToList(), changeIds, ancestorRevision);
        if (editionRevisionsAreCompatible == false)
        {
          return false;
        }

        foreach (var edition in this.Editable.Editions)
        {
          SetGuessedAssignee(connection, edition, revisionAuthors);
        }
      }

      this.Review.ImportRevisions(this.Editable.RepositoryId, idList);

      this._revisionTicks = null;

      this.ExpandSection();

      if (Editable.Repository.Info.Type == RepositoryType.TFS)
      {
        Review.WorkItems.RefreshWorkItems();
        Review.WorkItems.ShowRelatedWorkItems = true;
      }

      IsDirty = true;

      // Once revisions are chosen, files can no longer be added by hand, which also turns off
      // CanEditFiles.
      this.Editable.AllowFileAdd = false;
      this.ResetEditionRange();
      this.UpdateDependentValues();
      return true;
    }

    private void AddRevisionSet(RevisionSet revisionSet, string baseRevision, IList<VCRevisionChange> changes)
    {
      var reviewEditions = this.Editable.Editions;
      // The new edition takes the next number. It is added before the lines below set revisions
      // and files through EndEdition.
      var reviewEdition = new ReviewEdition()
      {
        EditionNo = this.EndEdition.EditionNo + 1,
        Id = GuidHelper.NewGuid(),
        ReviewRepository = this.Editable,
        RowInfo = RowInfo.Now
      };

      reviewEditions.Add(reviewEdition);

      this.EndEdition.Revisions = revisionSet;
      this.EndEdition.BaseRevision = baseRevision;

      this.EndEdition.FileItems.BeginUpdate();
      try
      {
        // FileItems is wrapped in BeginUpdate and EndUpdate, with EndUpdate in finally, so the
        // batch always closes.
        this.EndEdition.FileItems.Clear();
        foreach (VCRevisionChange change in changes)
        {
          var fileItem = new FileItem()
          {
            Id = GuidHelper.NewGuid(),
            RelativePath = change.RelativeFilePath,
            ReviewEdition = this.EndEdition,
            Operation = change.ChangeType,
            RowInfo = RowInfo.Now
          };

          this.EndEdition.FileItems.Add(fileItem);
        }
      }
      finally
      {
        this.EndEdition.FileItems.EndUpdate();
      }
    }

    private Dictionary<string, User> GetAuthors(IEnumerable<VCRevision> revisions)
    {
      var result = new Dictionary<string, User>();
      // Each author name is resolved once per call. Revisions with no author, or no matching user,
      // are left out of the result.
      var authorsCache = new Dictionary<string, User>();
      foreach (var revision in revisions)
      {
        if (string.IsNullOrEmpty(revision.Author) == false)
        {
          User user;
          if (!authorsCache.TryGetValue(revision.Author, out user))
          {
            user = UserHelper.GuessUser(this.Editable.Review.Project, revision.Author, true);
            authorsCache[revision.Author] = user;
          }
          if (user != null)
          {
            result[revision.Id] = user;
          }
        }
      }
      return result;
    }

    private bool SetGuessedAssignee(VCConnection connection, ReviewEdition edition, Dictionary<string, User> revisionAuthors)
    {
      Dictionary<string, List<string>> filesToIds = new Dictionary<string, List<string>>();
      foreach (string id in edition.Revisions.RevisionIds)
      {
        var result = connection.GetChanges(new[] { id });
        if (result.ResultType != VCOperationResultType.Success)
        {
          return false;
        }
        foreach (var change in result.Value)
        {
          var path = change.RelativeFilePath.ToUpperInvariant();
          List<string> files;
          if (!filesToIds.TryGetValue(path, out files))
          {
            files = new List<string>();
            filesToIds[path] = files;
          }
          files.Add(id);
        }
      }

      foreach (var fileItem in edition.FileItems)
      {
        List<string> ids;
        if (filesToIds.TryGetValue(fileItem.RelativePath.ToUpperInvariant(), out ids))
        {
          User guessedAuthor = null;
          foreach (var id in ids)
          {
            User author;
            revisionAuthors.TryGetValue(id, out author);
            if (author != null)
            {
              // A file gets an assignee only when every revision changing it has the same known
              // author. An unknown or different author gives null. Files no revision touches keep
              // their value.
              if (guessedAuthor == null || guessedAuthor == author)
              {
                guessedAuthor = author;
                continue;
              }
            }
            guessedAuthor = null;
            break;
          }
          fileItem.GuessedAssigneeId = guessedAuthor == null ? (Guid?)null : guessedAuthor.Id;
        }
      }
      return true;
    }

    private bool EditionRevisionsAreCompatible(List<string> revisions, List<string> changes, string base1)
    {
      List<List<string>> chunks;

      HashSet<string> revisionChanges = new HashSet<string>(changes.ConvertAll(d => d.ToUpperInvariant()));
      HashSet<string> revisionsAware = new HashSet<string>(revisions);
      HashSet<string> currentRevisions = new HashSet<string>();
      Dictionary<string, string> bases = new Dictionary<string, string>();

      VCConnection connection = VCConnectionFactory.CreateConnection(this.Editable.Repository);
      try
      {
        List<ReviewEdition> currentEditions = this.Editable.Editions.ToList();
        // Each existing edition becomes a chunk holding only its revisions that are still chosen.
        // The base is remembered under the edition's first revision.
        chunks = currentEditions.ConvertAll(edition =>
        {
          var editionRevisions = edition.Revisions.RevisionIds.ToList();
          editionRevisions.RemoveAll(rev => !revisionsAware.Contains(rev));
          editionRevisions.ForEach(rev => currentRevisions.Add(rev));
          bases[edition.Revisions.FirstRevision] = edition.BaseRevision;
          return editionRevisions;
        });
        // Chunks left empty are dropped, but at least one is kept to take new revisions.
        chunks.RemoveAll(p => p.Count == 0);
        if (chunks.Count == 0)
        {
          chunks.Add(new List<string>());
        }

        int editionNumber = 0;
        int revisionNumber = 0;
        List<string> unaffectedRevisions = new List<string>();

        // New revisions go into the chunk of the next kept revision that follows them. The rest go
        // to the last chunk. For example, chunks [[r2],[r4]] and choice r1..r5 give
        // [[r1,r2],[r3,r4,r5]].
        foreach (var revision in revisions)
        {
          if (editionNumber < chunks.Count && revisionNumber < chunks[editionNumber].Count && revision == chunks[editionNumber][revisionNumber])
          {
            chunks[editionNumber].InsertRange(revisionNumber, unaffectedRevisions);
            revisionNumber = revisionNumber + unaffectedRevisions.Count + 1;
            unaffectedRevisions.Clear();
            if (revisionNumber >= chunks[editionNumber].Count)
            {
              editionNumber++;
              revisionNumber = 0;
            }
            continue;
          }
          if (!currentRevisions.Contains(revision))
          {
            unaffectedRevisions.Add(revision);
          }
        }

        chunks[chunks.Count - 1].AddRange(unaffectedRevisions);

        this.Editable.Editions.BeginUpdate();
        try
        {
          this.Editable.Editions.Clear();
          int editionNo = 1;
          foreach (var revisionIds in chunks)
          {
            if (revisionIds.Count == 0)
            {
              continue;
            }

            var requested = connection.GetChanges(revisionIds.ToArray());
            if (requested.ResultType != VCOperationResultType.Success)
            {
              return false;
            }

            var changeset = requested.Value.ToList();
            // Only changes to the change set's files are kept (ignoring case). A chunk with none
            // makes no edition.
            changeset.RemoveAll(ch => !revisionChanges.Contains(ch.RelativeFilePath.ToUpperInvariant()));

            if (changeset.Count == 0)
            {
              continue;
            }

            string baseRevision;

            if (editionNo == 1)
            {
              // The first new edition gets the computed ancestor. Later ones reuse the stored base
              // of their first revision, or ask the repository for its parent.
              baseRevision = base1;
            }
            else
            {
              bases.TryGetValue(revisionIds[0], out baseRevision);
              if (string.IsNullOrEmpty(baseRevision))
              {
                var requestedBaseRevision = connection.GetParentRevisionId(revisionIds[0]);
                if (requestedBaseRevision.ResultType != VCOperationResultType.Success)
                {
                  return false;
                }
                baseRevision = requestedBaseRevision.Value;
              }
            }

            ReviewEdition reviewEdition = new ReviewEdition
            {
              Id = GuidHelper.NewGuid(),
              EditionNo = editionNo++,
              ReviewRepository = this._reviewRepository,
              BaseRevision = baseRevision,
              Revisions = new RevisionSet(revisionIds.ToArray()),
              RowInfo = RowInfo.Now
            };

            foreach (var change in changeset)
            {
              var fileItem = new FileItem
              {
                Id = GuidHelper.NewGuid(),
                ReviewEdition = reviewEdition,
                Operation = change.ChangeType,
                RelativePath = change.RelativeFilePath,
                RowInfo = RowInfo.Now
              };

              reviewEdition.FileItems.Add(fileItem);
            }

            this.Editable.Editions.Add(reviewEdition);
          }

          // At least one edition, with an empty revision set, is kept so EndEdition still exists.
          if (this.Editable.Editions.Count == 0)
          {
            var reviewEdition = new ReviewEdition
            {
              Id = GuidHelper.NewGuid(),
              EditionNo = editionNo++,
              ReviewRepository = this.Editable,
              Revisions = new RevisionSet(string.Empty),
              RowInfo = RowInfo.Now
            };
            this.Editable.Editions.Add(reviewEdition);
          }
        }
        finally
        {
          this.Editable.Editions.EndUpdate();
        }
      }
      finally
      {
        if (connection != null)
        {
          connection.Dispose();
        }
      }
      return true;
    }

    #endregion ChooseRevisions

    #region UpdateLeftRightPosition
    private void UpdateLeftRightPosition(int? newLeftPosition, int? newRightPosition, bool rememberPosition)
    {
      // Left is clamped to 0 or above and right to the edition count. Left is inclusive, right is
      // exclusive. If left is not below right, it becomes right-1, floored at 0. For example, with
      // 3 editions, left 3 becomes 2.
      if (newLeftPosition.HasValue)
        _leftPosition = Math.Max(newLeftPosition.Value, 0);

      if (newRightPosition.HasValue)
        _rightPosition = Math.Min(newRightPosition.Value, this.Editable.Editions.Count);

      if (_leftPosition >= _rightPosition)
        _leftPosition = Math.Max(_rightPosition - 1, 0);

      // Only user moves are stored; resets store -1,-1 instead.
      if (rememberPosition)
      {
        ExpandedStateStore.Instance.SetSelectedRange(this.Editable.Id, this.LeftPosition, this.RightPosition);
      }

      this.UpdateDependentValues();
      this.UpdateVisibleFilesAndHideCommand();
    }
    #endregion UpdateLeftRightPosition

    #region DeleteFile
    private void DeleteFile()
    {
      if (this.Editable.Editions.Count == 0)
      {
        throw new InvalidOperationException();
      }

      FileItemViewModel selectedFile = (this._fileItems != null && this._fileItems.CurrentItem != null) ?
          (FileItemViewModel)this._fileItems.CurrentItem : null;

      if (selectedFile != null)
      {
        FileItem fileToDelete = null;
        foreach (var fileItem in this.EndEdition.FileItems)
        {
          // Matched by Id among the end edition's files only.
          if (fileItem.Id == selectedFile.Id)
          {
            fileToDelete = fileItem;
            break;
          }
        }

        if (fileToDelete != null)
        {
          this.EndEdition.FileItems.Remove(fileToDelete);
          this.IsDirty = true;

          this.UpdateDependentValues();
        }
      }
    }
    #endregion DeleteFile

    private void CompareFiles()
    {
      RevisionActionBase action;
      if (this.Editable.AllowFileAdd)
        action = new CompareNewFileAction();
      else if (this.SelectedItems.Count == 1 && this.SelectedItems[0].ChangeType == FileItemOperation.Added)
        action = new EarlyRemovalFileKeyAction();
      else
        action = new OldAndNewFileKeyAction();
      action.Execute(this.SelectedItems);
    }

    private void UpdateDependentValues()
    {
      // Dropping the cache makes FileItemViewModels rebuild for the current range.
      this._fileItemViewModels = null;
      this.OnPropertyChanged(null,
        "CanDeleteFile",
        "FileItemViewModels",
        "FileItems",
        "UnreadFileCount",
        "UnreadFileCountText",
        "HideOrShowCommandTitle",
        "CanHideOrShowReadFiles",
        "EndRevision",
        "EndEditionRevisions",
        "LeftPosition",
        "RightPosition",
        "RevisionTicks",
        "ShowRevisions",
        "ShowShelveset"
        );
    }

    private ReviewRepositoryViewModel FindReviewRepositoryViewModel(string path, Dictionary<ReviewRepositoryViewModel, HashSet<string>> repositoryFiles, out string lastRelativePath)
    {
      lastRelativePath = null;
      foreach (var entry in repositoryFiles)
      {
        ReviewRepositoryViewModel repositoryViewModel = entry.Key;
        string relativePath = PathHelper.GetRelativePath(repositoryViewModel.Editable.Repository.Info.RemoteDirectory.Replace('/', Path.DirectorySeparatorChar), path);
        string relativePathLowerCase = relativePath.ToUpperInvariant();
        // Paths outside the repository's remote directory begin with "../" and are skipped.
        if (!relativePathLowerCase.StartsWith("../") && entry.Value.Contains(relativePathLowerCase))
        {
          lastRelativePath = relativePath;
          return repositoryViewModel;
        }
      }

      return null;
    }

    #endregion Editing commands actions

    internal void ResetEditionRange()
    {
      // Forces a recount, so the range starts at the first edition with unread files, or at 0.
      _unreadEditionOfFilesIndex = -1;
      var leftPosition = this.UnreadEditionOfFilesIndex >= 0 ? this.UnreadEditionOfFilesIndex : 0;
      var rightPosition = this.Editable.Editions.Count;
      this.UpdateLeftRightPosition(leftPosition, rightPosition, false);
      // Stores -1,-1 so the next view starts at the first unread edition again, not at a saved
      // range.
      ExpandedStateStore.Instance.SetSelectedRange(this.Editable.Id, -1, -1);
    }

    internal void ResetUnreadCount()
    {
      this._unreadFileCount = -1;
      this.OnPropertyChanged("UnreadFileCount");
      this.OnPropertyChanged("UnreadFileCountText");
      this.UpdateVisibleFilesAndHideCommand();
    }

    private void ExpandSection()
    {
      this.IsExpanded = true;
      this.Review.IsExpanded = true;
    }

    public void MarkAllFilesAsRead()
    {
      // Only reviewers track reads. Each path is marked once, through the file item of its latest
      // edition, in one batch.
      if (this.IsReviewer)
      {
        var fileInfo = GetFileAndEditionNoInfo();
        UnreadTracker.Instance.BeginUpdate();
        try
        {
          foreach (var item in fileInfo)
          {
            UnreadTracker.Instance.FileItems.MarkAsRead(item.GetFileItem());
          }
        }
        finally
        {
          UnreadTracker.Instance.EndUpdate();
        }
      }
    }

    public void HideOrShowReadFiles(bool showFile)
    {
      foreach (FileItemViewModelBase fileItemViewModelBase in this.FileItemViewModels)
      {
        var fileItemViewModel = fileItemViewModelBase as FileItemViewModel;
        if (fileItemViewModel != null && fileItemViewModel.IsRead)
        {
          // Unread files are made visible again by the call below, whatever showFile is.
          fileItemViewModel.IsVisible = showFile;
        }
      }
      UpdateVisibleFilesAndHideCommand();

      _fileItemViewModels = null;
      OnPropertyChanged("FileItemViewModels", "FileItems");
    }

    public void UpdateVisibleFilesAndHideCommand()
    {
      foreach (FileItemViewModelBase fileItemViewModelBase in this.FileItemViewModels)
      {
        var fileItemViewModel = fileItemViewModelBase as FileItemViewModel;
        // Unread files are never left hidden.
        if (fileItemViewModel != null && !fileItemViewModel.IsRead)
        {
          fileItemViewModel.IsVisible = true;
        }
      }
      OnPropertyChanged("HideOrShowCommandTitle");
      OnPropertyChanged("CanHideOrShowReadFiles");
    }

    private static bool FilterRevisionChangeSet(VCConnection connection, VCRevisionChangeSet changeSet)
    {
      var revisions = changeSet.Revisions;
      var changedPaths = new HashSet<string>();
      foreach (var change in changeSet.Changes)
      {
        changedPaths.Add(change.RelativeFilePath.ToUpperInvariant());
      }

      for (int i = 0; i < revisions.Count; i++)
      {
        var result = connection.GetChanges(new[] { revisions[i].Id });
        if (result.ResultType != VCOperationResultType.Success)
        {
          return false;
        }
        // A revision with no changes at all is kept. One whose changes miss every path in the
        // change set is removed from changeSet.Revisions in place, and the index steps back.
        if (result.Value.Length > 0 && Array.Find(result.Value, p => changedPaths.Contains(p.RelativeFilePath.ToUpperInvariant())) == null)
        {
          revisions.RemoveAt(i);
          i--;
        }
      }
      return true;
    }

    private VCRevisionChangeSet LoadChangesForRepository(VCConnection connection, VCRevisionChangeSet changeSet, ReviewRepository target)
    {
      // Revisions already in the target's editions but missing from the change set are collected,
      // each once.
      var knownRevisionIds = new HashSet<string>(changeSet.Revisions.Select(p => p.Id));
      var missingRevisionIds = new List<string>();
      foreach (var edition in target.Editions)
      {
        foreach (string revisionId in edition.Revisions.RevisionIds)
        {
          if (!knownRevisionIds.Contains(revisionId))
          {
            knownRevisionIds.Add(revisionId);
            missingRevisionIds.Add(revisionId);
          }
        }
      }
      if (missingRevisionIds.Count == 0)
        return changeSet;

      int firstMissingNumber, lastMissingNumber, firstSourceNumber, lastSourceNumber;
      // Merging works only with numeric ids. Otherwise the change set is returned unchanged.
      if (!int.TryParse(missingRevisionIds[0], out firstMissingNumber) ||
          !int.TryParse(missingRevisionIds[missingRevisionIds.Count - 1], out lastMissingNumber) ||
          !int.TryParse(changeSet.Revisions[0].Id, out firstSourceNumber) ||
          !int.TryParse(changeSet.Revisions[changeSet.Revisions.Count - 1].Id, out lastSourceNumber))
        return changeSet;

      var revisions = new List<VCRevision>();
      int firstNumber = Math.Min(firstMissingNumber, firstSourceNumber);
      int lastNumber = Math.Max(lastMissingNumber, lastSourceNumber);
      VCRevision previousRevision = null;
      // Builds a linear chain over the whole numeric range, each revision a parent of the next.
      // Only known ids are kept. For example, editions with 12,13 and a change set of 15,16 give
      // 12,13,15,16.
      for (int number = firstNumber; number <= lastNumber; number++)
      {
        var revision = new VCRevision(number.ToString());
        revision.Parents.Add(previousRevision);
        previousRevision = revision;
        if (knownRevisionIds.Contains(revision.Id))
          revisions.Add(revision);
      }

      var missingChangesResult = connection.GetChanges(missingRevisionIds.ToArray());
      // A failed query returns null, and the caller treats that as failure.
      if (missingChangesResult.ResultType != VCOperationResultType.Success)
        return null;

      var changedPaths = new HashSet<string>(changeSet.Changes.Select(p => PathHelper.GetCanonicalFilePath(p.RelativeFilePath, true)));
      var missingPaths = new HashSet<string>(missingChangesResult.Value.Select(p => PathHelper.GetCanonicalFilePath(p.RelativeFilePath, true)));
      // Files already reviewed that the missing revisions change are kept in scope. Paths are
      // compared in canonical form.
      foreach (var edition in target.Editions)
        foreach (var fileItem in edition.FileItems)
        {
          var canonicalPath = PathHelper.GetCanonicalFilePath(fileItem.RelativePath, true);
          if (missingPaths.Contains(canonicalPath))
            changedPaths.Add(canonicalPath);
        }

      var changesResult = connection.GetChanges(revisions.Select(p => p.Id).ToArray());
      if (changesResult.ResultType != VCOperationResultType.Success)
        return null;
      var repositoryChanges = changesResult.Value.Where(p => changedPaths.Contains(PathHelper.GetCanonicalFilePath(p.RelativeFilePath, true))).ToList();
      return new VCRevisionChangeSet(revisions, repositoryChanges);
    }

    #endregion Methods
  }
}
