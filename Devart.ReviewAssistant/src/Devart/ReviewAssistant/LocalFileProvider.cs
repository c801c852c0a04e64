using System.IO;
using Devart.Common;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The files of a folder that is not under version control, relative to that folder.
    /// </summary>
    public class LocalFileProvider : IFileProvider
    {
        private readonly string directory;

        public LocalFileProvider(string directory)
        {
            this.directory = directory;
        }

        public string[] GetAllFiles()
        {
            string[] files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++)
                files[i] = PathHelper.GetRelativePath(directory, files[i]);
            return files;
        }
    }
}
