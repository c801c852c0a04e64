// Stand-in for Microsoft.VisualStudio.Services.Common: the credentials a collection connection is
// made with, and LinkingUtilities, which Devart.ReviewAssistant.VisualStudio.StandardVcs names in this namespace (the published client has it
// in Microsoft.TeamFoundation). DecodeUri splits an artifact link "vstfs:///Tool/Type/Id"; it
// needs no server.
using System;
using System.Net;

namespace Microsoft.VisualStudio.Services.Common
{
	public enum CredentialPromptType
	{
		PromptIfNeeded,
		DoNotPrompt
	}

	public abstract class FederatedCredential
	{
	}

	public sealed class VssServiceIdentityCredential : FederatedCredential
	{
		public VssServiceIdentityCredential(string userName, string password)
		{
		}
	}

	public sealed class WindowsCredential
	{
		public WindowsCredential(ICredentials credentials)
		{
		}
	}

	public class VssCredentials
	{
		public VssCredentials()
		{
		}

		public VssCredentials(FederatedCredential federatedCredential)
		{
		}

		public VssCredentials(WindowsCredential windowsCredential)
		{
		}

		public CredentialPromptType PromptType { get; set; }
	}

	public sealed class ArtifactId
	{
		public string ArtifactType { get; set; }
	}

	public static class LinkingUtilities
	{
		public static ArtifactId DecodeUri(string artifactUri)
		{
			var uri = new Uri(artifactUri);
			string[] parts = uri.AbsolutePath.Trim('/').Split(new[] { '/' }, 3);
			if (!string.Equals(uri.Scheme, "vstfs", StringComparison.OrdinalIgnoreCase) || parts.Length != 3)
				throw new ArgumentException("Not an artifact link: " + artifactUri, nameof(artifactUri));
			return new ArtifactId { ArtifactType = parts[1] };
		}
	}
}
