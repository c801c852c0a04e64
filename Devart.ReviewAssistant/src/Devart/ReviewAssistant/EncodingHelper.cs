using System.IO;

namespace Devart.ReviewAssistant
{
    public static class EncodingHelper
    {
        /// <summary>
        /// The lines of a text file; the encoding is taken from its byte order mark, else UTF-8.
        /// </summary>
        public static string[] GetText(string filePath)
        {
            return File.ReadAllLines(filePath);
        }
    }
}
