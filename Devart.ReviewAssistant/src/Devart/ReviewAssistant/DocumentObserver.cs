using System;
using System.Collections.Generic;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Resources;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Provides functionality for subscribing for file opened notification.
    /// </summary>
    public abstract class DocumentObserver<T> : IDisposable
    {
        /// <summary>
        /// Items whose file was not open at the last check; they move to openSubscribers once it
        /// opens.
        /// </summary>
        private List<T> subscribers;
        /// <summary>
        /// Items whose file is open; FileClosed is raised once for each when it closes, and the
        /// item is then dropped.
        /// </summary>
        private List<T> openSubscribers;

        #region Events

        /// <summary>
        /// Occurred when one of subscribed file closed.
        /// </summary>
        public event ParamEventHandler<T> FileClosed;

        #endregion

        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentObserver{T}"/> class.
        /// Subscribes to open documents changes.
        /// </summary>
        protected DocumentObserver()
        {
            // Subscribes at construction; Dispose must run to detach from the shared service.
            GlobalServiceProvider.GetService<IDocumentObserver>().OpenDocumentsChanged += OnOpenDocumentsChanged;

            this.subscribers = new List<T>();
            this.openSubscribers = new List<T>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers the subscriber.
        /// </summary>
        /// <param name="fileItem">The subscriber.</param>
        public void Observe(T fileItem)
        {
            // An item already open goes straight to the open list, so it is reported on its next
            // close.
            string file = GetFilePath(fileItem);
            if (IsFileOpen(file))
            {
                this.openSubscribers.Add(fileItem);
            }
            else
                this.subscribers.Add(fileItem);
        }

        /// <summary>
        /// Determines whether [contains] [the specified item].
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        ///   <c>true</c> if [contains] [the specified item]; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(T item)
        {
            return this.openSubscribers.Contains(item) || this.subscribers.Contains(item);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GlobalServiceProvider.GetService<IDocumentObserver>().OpenDocumentsChanged -= OnOpenDocumentsChanged;
            }
            catch (Exception ex)
            {
                Tracer.WriteError(ex);
                // The exception is logged and rethrown to the caller.
                throw;
            }
        }

        private void OnOpenDocumentsChanged(object sender, EventArgs e)
        {
            try
            {
                ProcessOpenDocuments();
            }
            catch (Exception ex)
            {
                var opProvider = GlobalServiceProvider.GetService<IOperationFailedProvider>();
                if (opProvider != null)
                {
                    opProvider.HandleException(ex, String.Format(Strings.OpenDocumentError, typeof(T).Name));
                }
            }
        }

        private bool IsFileOpen(string file)
        {
            return GlobalServiceProvider.GetService<IDocumentObserver>().IsFileOpen(file);
        }

        /// <summary>
        /// Opened files are promoted first, so an item that opened and closed between notifications
        /// is missed, while one promoted here is checked for closing in the same pass.
        /// </summary>
        private void ProcessOpenDocuments()
        {
            int i = 0;
            // The index advances only when nothing is removed, since RemoveAt shifts the next item
            // into slot i.
            while (i < this.subscribers.Count)
            {
                var item = this.subscribers[i];
                string file = GetFilePath(item);
                if (IsFileOpen(file))
                {
                    this.openSubscribers.Add(item);
                    this.subscribers.RemoveAt(i);
                }
                else
                    ++i;
            }

            i = 0;
            while (i < this.openSubscribers.Count)
            {
                T item = this.openSubscribers[i];
                string file = GetFilePath(item);
                if (!IsFileOpen(file))
                {
                    // Removed before FileClosed is raised, so handlers may call Observe for the
                    // same item again.
                    this.openSubscribers.RemoveAt(i);
                    OnFileClosed(item);
                }
                else
                    ++i;
            }
        }

        private void OnFileClosed(T fileItem)
        {
            if (FileClosed != null)
            {
                FileClosed(this, ParamEventArgs.From(fileItem));
            }
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <param name="item">The item.</param>
        protected abstract string GetFilePath(T item);

        #endregion
    }
}
