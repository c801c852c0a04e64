using System;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The IDE's documents: which files are open, opening a file in an editor.
    /// </summary>
    public interface IDocumentObserver
    {
        event EventHandler OpenDocumentsChanged;

        bool IsFileOpen(string filePath);

        bool ShowFile(string filePath);

        bool IsDocumentAccessible(string filePath);

        bool HasVsEditorForBinaryFile(string filePath);
    }
}
