using System;
using System.Collections.Generic;
using System.IO;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A file of the edition range chosen in a review repository; the file item is the latest one
    /// of the range and the change type sums up the range.
    /// </summary>
    public class FileItemViewModel : FileItemViewModelBase
    {
        private readonly FileItem fileItem;

        public FileItemViewModel(ReviewRepositoryViewModel reviewRepositoryViewModel, FileItem fileItem)
            : base(reviewRepositoryViewModel,
                PathHelper.GetAbsolutePath(reviewRepositoryViewModel.Editable.Repository.WorkingDirectory, Path.GetDirectoryName(fileItem.RelativePath)),
                Path.GetDirectoryName(fileItem.RelativePath))
        {
            this.fileItem = fileItem;
            ChangeType = fileItem.Operation;
        }

        public Guid Id
        {
            get { return fileItem.Id; }
        }

        public FileItemOperation ChangeType { get; set; }

        public string RelativePath
        {
            get { return fileItem.RelativePath; }
        }

        public string FileName
        {
            get { return Path.GetFileName(fileItem.RelativePath); }
        }

        public string FullPath
        {
            get { return PathHelper.GetAbsolutePath(ReviewRepositoryViewModel.Editable.Repository.WorkingDirectory, fileItem.RelativePath); }
        }

        public bool IsRead
        {
            get
            {
                int editionNo;
                return UnreadTracker.Instance.FileItems.IsRead(fileItem, out editionNo);
            }
            set
            {
                if (value)
                    UnreadTracker.Instance.FileItems.MarkAsRead(fileItem);
                else
                    UnreadTracker.Instance.FileItems.MarkAsUnread(fileItem);
                OnPropertyChanged("IsRead");
            }
        }

        /// <summary>
        /// Hidden files are kept per review, review repository and path, so a new list of the same
        /// repository hides them too.
        /// </summary>
        public override bool IsVisible
        {
            get { return ReviewRepositoryViewModel.IsVisible(ReviewRepositoryViewModel.Review.Editable.Id, ReviewRepositoryViewModel.Editable.Id, RelativePath); }
            set
            {
                ReviewRepositoryViewModel.SetVisibility(ReviewRepositoryViewModel.Review.Editable.Id, ReviewRepositoryViewModel.Editable.Id, RelativePath, value);
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// One selected file is the new side alone; two files are a rename when one of them was
        /// removed, which is the old side. Any other selection gives null.
        /// </summary>
        public static Change<FileItemViewModel> GetViewModelsChange(List<FileItemViewModel> fileItems)
        {
            if (fileItems == null || fileItems.Count == 0 || fileItems.Count > 2)
                return null;
            if (fileItems.Count == 1)
                return new Change<FileItemViewModel>(null, fileItems[0]);
            if (fileItems[0].ChangeType == fileItems[1].ChangeType)
                return null;
            if (fileItems[0].ChangeType == FileItemOperation.Removed)
                return new Change<FileItemViewModel>(fileItems[0], fileItems[1]);
            if (fileItems[1].ChangeType == FileItemOperation.Removed)
                return new Change<FileItemViewModel>(fileItems[1], fileItems[0]);
            return null;
        }
    }
}
