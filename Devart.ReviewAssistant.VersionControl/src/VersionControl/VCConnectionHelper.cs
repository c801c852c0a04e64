using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security;

using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// Contains a method to determine if the specified code management system type has remote branches.
    /// </summary>
    public static class VCConnectionHelper
    {
        /// <summary>
        /// Determines whether the specified code management system has remote branches.
        /// </summary>
        /// <param name="repositoryType">Type of the repository.</param>
        /// <returns>
        /// <c>true</c> if the specified code management system type has remote branches; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasBranches(RepositoryType repositoryType)
        {
            // These capability checks compare against fixed lists of types, so a new
            // RepositoryType value reports false everywhere except HasChangesets, which is true
            // for everything but None (a custom folder).
            return repositoryType == RepositoryType.Mercurial || repositoryType == RepositoryType.Git;
        }

        /// <summary>
        /// Determines whether the specified code management system has repository url.
        /// </summary>
        /// <param name="repositoryType">Type of the repository.</param>
        /// <returns>
        /// <c>true</c> if the specified code management system has repository url; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasUrl(RepositoryType repositoryType)
        {
            return repositoryType == RepositoryType.SVN;
        }

        /// <summary>
        /// Determines whether the specified code management system has repository host.
        /// </summary>
        /// <param name="repositoryType">Type of the repository.</param>
        /// <returns>
        /// <c>true</c> if the specified code management system has repository host; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasHost(RepositoryType repositoryType)
        {
            return repositoryType == RepositoryType.TFS || repositoryType == RepositoryType.Perforce;
        }

        /// <summary>
        /// Determines whether the specified code management system has remote directory.
        /// </summary>
        /// <param name="repositoryType">Type of the repository.</param>
        /// <returns>
        /// <c>true</c> if the specified code management system has remote directory; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasRemoteDirectory(RepositoryType repositoryType)
        {
            return repositoryType == RepositoryType.TFS || repositoryType == RepositoryType.Perforce;
        }

        /// <summary>
        /// Determines whether the specified code management system has connection with server repository.
        /// </summary>
        /// <param name="repositoryType">Type of the repository.</param>
        /// <returns>
        /// <c>true</c> if the specified code management system has connection with server repository; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasConnection(RepositoryType repositoryType)
        {
            return repositoryType == RepositoryType.TFS || repositoryType == RepositoryType.SVN ||
                   repositoryType == RepositoryType.Perforce;
        }

        /// <summary>
        /// Determines whether the specified code management system has changesets.
        /// </summary>
        /// <param name="repositoryType">Type of the repository.</param>
        /// <returns>
        /// <c>true</c> if the specified code management system has changesets; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasChangesets(this RepositoryType repositoryType)
        {
            // This is the only check written as an exclusion, so any type other than None counts
            // as having changesets.
            return repositoryType != RepositoryType.None;
        }

        /// <summary>
        /// Determines whether the specified code management system has shelvesets.
        /// </summary>
        /// <param name="repositoryType">Type of the repository.</param>
        /// <returns>
        /// <see langword="true"/> if the specified code management system has shelvesets; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool HasShelvesets(this RepositoryType repositoryType)
        {
            return repositoryType == RepositoryType.TFS;
        }

        /// <summary>
        /// Determines whether the specified code management system has flat revision list.
        /// </summary>
        /// <param name="repositoryType">Type of the repository.</param>
        /// <returns>
        /// <see langword="true"/> if the specified code management system has flat revision list; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool HasFlatRevisionList(RepositoryType repositoryType)
        {
            return repositoryType == RepositoryType.TFS || repositoryType == RepositoryType.SVN ||
                   repositoryType == RepositoryType.Perforce;
        }

        /// <summary>
        /// Determines whether the specified code management system is local.
        /// </summary>
        /// <param name="repositoryType">Type of the repository.</param>
        /// <returns>
        /// <c>true</c> if the specified repository is local; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsLocalRepository(RepositoryType repositoryType)
        {
            // None counts as local here even though it has no connection and no changesets.
            return repositoryType == RepositoryType.Mercurial || repositoryType == RepositoryType.Git ||
                   repositoryType == RepositoryType.None;
        }

        /// <summary>
        /// Determines if the specified code management system can pull new changesets.
        /// </summary>
        /// <param name="repositoryType">Type of the repository.</param>
        /// <returns>
        /// <c>true</c> if the specified repository type support pull functionality; otherwise, <c>false</c>.
        /// </returns>
        public static bool SupportsPulling(this RepositoryType repositoryType)
        {
            return repositoryType == RepositoryType.Mercurial || repositoryType == RepositoryType.Git;
        }

        /// <summary>
        /// Returns a <see cref="string"/> array that contains all the lines between
        /// the beginning and the end of the specified <see cref="TextReader"/>.
        /// </summary>
        /// <param name="stringReader">A <see cref="TextReader"/> that is reading valid paths.</param>
        /// <returns>The string array that contains all the lines except empty string.</returns>
        public static string[] GetFilePaths(TextReader stringReader)
        {
            return GetFilePaths(stringReader, 0);
        }

        /// <summary>
        /// Returns a <see cref="string"/> array that contains all the lines between
        /// the beginning and the end of the specified <see cref="TextReader"/>.
        /// </summary>
        /// <param name="stringReader">A <see cref="TextReader"/> that is reading valid paths.</param>
        /// <param name="filePathStartIndex">The index where actual file path starts.</param>
        /// <returns>The string array that contains all the lines except empty string.</returns>
        public static string[] GetFilePaths(TextReader stringReader, int filePathStartIndex)
        {
            // The loop reads until ReadLine returns null and skips empty lines. Each line must be
            // at least filePathStartIndex long, or Substring throws ArgumentOutOfRangeException.
            var result = new List<string>();
            while (true)
            {
                string file = stringReader.ReadLine();
                if (file == null)
                {
                    break;
                }
                if (file.Length > 0)
                {
                    // With filePathStartIndex 2, the line "M src/a.cs" becomes "src/a.cs".
                    result.Add(file.Substring(filePathStartIndex));
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gets the display root folder path for the specified repository.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <returns>Display name of the root folder.</returns>
        public static string GetDisplayRootFolder(this Repository repository)
        {           
            // Hosted types such as TFS and Perforce show the remote directory, local types show
            // the working directory, and Subversion shows its host.
            string displayRootFolder = repository.Info.RemoteDirectory;
            if (IsLocalRepository(repository.Info.Type))
            {
                displayRootFolder = repository.WorkingDirectory;
            }
            else if (repository.Info.Type == RepositoryType.SVN)
            {
                displayRootFolder = repository.Info.Host;
            }

            if (!string.IsNullOrWhiteSpace(displayRootFolder))
            {
                // Trailing dots and slashes are removed, so "C:/Repo/./" becomes "C:/Repo".
                // Backslashes are left as they are.
                displayRootFolder = displayRootFolder.TrimEnd(new char[] { '.', '/' });
            }

            return displayRootFolder;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We rethrow all exceptions to our exception helper class.")]
        public static bool CheckTfsClientExisting()
        {
            // Any failure, including an unloadable TFS assembly, is swallowed and reported as
            // false, so this never throws.
            try
            {
                var repositoryInfo = new RepositoryInfo { Type = RepositoryType.TFS };
                // The working directory is empty because the connection is built only to probe for
                // the client.
                VCConnection connection = VCConnectionFactory.CreateConnection(repositoryInfo, String.Empty);
                if (connection != null)
                {
                    return connection.CheckClientExisting();
                }
            }
            catch
            { }

            return false;
        }
    }
}
