namespace Devart.ReviewAssistant
{
  using System;
  using System.Linq;

  /// <summary>
  /// Documents observed for reviews, backed by a document observer.
  /// </summary>
  internal sealed class ObservedDocumentsScope : IDisposable
  {
    /// <summary>
    /// Document observer.
    /// </summary>
    private readonly FileDocumentObserver observer;

    /// <summary>
    /// Current instance.
    /// </summary>
    private static ObservedDocumentsScope instance;

    /// <summary>
    /// Initializes a new instance of the ObservedDocumentsScope class.
    /// </summary>
    private ObservedDocumentsScope()
    {
      // Each scope owns its observer, and IDisposable.Dispose releases it.
      this.observer = new FileDocumentObserver();
    }

    /// <summary>
    /// Gets the current instance.
    /// </summary>
    /// <returns>Current instance or null.</returns>
    public static ObservedDocumentsScope GetInstance()
    {
      // Null before Create and after Destroy.
      return instance;
    }

    /// <summary>
    /// Sets the current instance.
    /// </summary>
    /// <param name="value">New instance.</param>
    private static void SetInstance(ObservedDocumentsScope value)
    {
      instance = value;
    }

    /// <summary>
    /// Creates the current instance.
    /// </summary>
    public static void Create()
    {
      // The current instance is replaced. The previous one, if any, is not disposed by this call.
      SetInstance(new ObservedDocumentsScope());
    }

    /// <summary>
    /// Disposes and clears the current instance.
    /// </summary>
    public static void Destroy()
    {
      // Does nothing when no instance exists, so repeated calls are harmless.
      if (GetInstance() != null)
      {
        ((IDisposable)GetInstance()).Dispose();
        SetInstance(null);
      }
    }

    /// <summary>
    /// Checks whether the document is observed for the review.
    /// </summary>
    /// <param name="documentPath">Document path</param>
    /// <param name="reviewId">Review id</param>
    /// <returns>True if observed.</returns>
    public bool IsObserved(string documentPath, Guid reviewId)
    {
      // The key pairs path with review id. The same file observed for a different review does not
      // count as observed.
      return this.observer.Contains(new ObservedDocument(documentPath, reviewId));
    }

    /// <summary>
    /// Starts observing the document for the review.
    /// </summary>
    /// <param name="documentPath">Document path</param>
    /// <param name="reviewId">Review id</param>
    public void StartObserving(string documentPath, Guid reviewId)
    {
      this.observer.Observe(new ObservedDocument(documentPath, reviewId));
    }

    void IDisposable.Dispose()
    {
      this.observer.Dispose();
    }

    /// <summary>
    /// Observer of documents backed by files.
    /// </summary>
    private sealed class FileDocumentObserver : DocumentObserver<ObservedDocument>
    {
      /// <summary>
      /// Get file path by item.
      /// </summary>
      /// <param name="item">
      /// Observed item.
      /// </param>
      /// <returns>
      /// The path to the file that is represented by the <paramref name="item"/>; otherwise, null.
      /// </returns>
      protected override string GetFilePath(ObservedDocument item)
      {
        // The observer gets the path exactly as it was stored. Nothing canonicalises it here.
        return item.GetPath();
      }
    }

    /// <summary>
    /// A document observed for a review.
    /// </summary>
    private sealed class ObservedDocument : IEquatable<ObservedDocument>
    {
      /// <summary>
      /// Document path
      /// </summary>
      private string documentPath = null;

      /// <summary>
      /// Review id
      /// </summary>
      private Guid reviewId = Guid.Empty;

      /// <summary>
      /// Initializes a new instance of the ObservedDocument class.
      /// </summary>
      /// <param name="documentPath">Document path</param>
      /// <param name="reviewId">Review id</param>
      public ObservedDocument(string documentPath, Guid reviewId)
      {
        // Both values are fixed after construction, because the setters are private.
        SetPath(documentPath);
        SetDocumentId(reviewId);
      }

      /// <summary>
      /// Get path to document (full path to file)
      /// <returns>document path</returns>
      /// </summary>
      public string GetPath()
      {
        return this.documentPath;
      }

      /// <summary>
      /// Sets path to document (full path to file)
      /// </summary>
      /// <param name="path">document path</param>
      private void SetPath(string path)
      {
        this.documentPath = path;
      }

      /// <summary>
      /// Gets review id
      /// </summary>
      /// <returns>Review id</returns>
      public Guid GetDocumentId()
      {
        return this.reviewId;
      }

      /// <summary>
      /// Sets review id
      /// </summary>
      /// <param name="review">review id</param>
      private void SetDocumentId(Guid review)
      {
        this.reviewId = review;
      }

      #region IEquatable<ObservedDocument>
      /// <summary>
      /// Equal only when the paths match by ordinal, case-sensitive string comparison and the
      /// review ids are equal.
      /// </summary>
      public bool Equals(ObservedDocument that)
      {
        return that.GetPath() == this.GetPath() && that.GetDocumentId() == this.GetDocumentId();
      }
      #endregion
    }
  }
}
