using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.ServiceModel;
using System.Xml.Linq;
using Devart.Common;
using Devart.ReviewAssistant.Api;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Store;
using Xunit;

namespace ReviewAssistant.Tests
{
	/// <summary>
	/// Runs the command-line client (Devart.ReviewAssistant.Api) as a program against the stand-in server, hosted here on
	/// a free local port over stubs/Server/data.xml.
	/// </summary>
	public class ApiTests : IClassFixture<ApiTests.StandInServer>
	{
		public class StandInServer : IDisposable
		{
			/// <summary>
			/// This initializer runs before the constructor body, so the server below starts on
			/// this port.
			/// </summary>
			public readonly string Url = "http://127.0.0.1:" + FreePort() + "/review_assistant/";
			private readonly ServiceHost host;

			public StandInServer()
			{
				// data.xml is read from the test output folder, and the expected names in the
				// tests below come from its contents.
				host = StandIn.Server.Program.Start(Url, Path.Combine(Dir, "data.xml"));
			}

			public void Dispose()
			{
				host.Close();
			}

			/// <summary>
			/// Signs the client store in to this server as the user and loads the user's data.
			/// </summary>
			public Storage LogIn(string user, string password)
			{
				// These options hang off process-wide singletons, so a login changes them for
				// everything else running in this test process.
				ConnectionOptions options = ReviewAssistantOptions.Instance.ConnectionOptions;
				options.ServerUrl = Url;
				options.UserName = user;
				options.Password = PasswordEncodeHelper.EncodePassword(password);
				Storage.Instance.GetData(true);
				return Storage.Instance;
			}
		}

		private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
		private readonly string server;

		public ApiTests(StandInServer standIn)
		{
			// The leading space lets this suffix be appended straight after any argument list.
			server = " -s " + standIn.Url;
		}

		private static int FreePort()
		{
			// Port 0 makes the system choose an unused loopback port, and stopping the listener
			// releases it before the number is returned.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private static string Run(string arguments, out ApiErrorCode code)
		{
			// The exe path is quoted so a base directory containing spaces stays one argument to
			// mono.
			var parameters = new ProcessExecutorParameters { Path = "mono", CommandStr = "\"" + Path.Combine(Dir, "Devart.ReviewAssistant.Api.exe") + "\" " + arguments };
			string output = ProcessExecutor.Execute(parameters).ReadToEnd();
			// The process result is cast to ApiErrorCode, so tests compare enum members rather
			// than raw numbers.
			code = (ApiErrorCode)parameters.ErrorLevel;
			// Standard error is appended to standard output, so message checks find text from
			// either stream.
			return output + parameters.ErrorData;
		}

		private static string[] Values(string xml, string element, string attribute)
		{
			// Attribute values come back in document order, and an element lacking the attribute
			// yields null through the explicit string cast.
			return XDocument.Parse(xml).Descendants(element).Select(e => (string)e.Attribute(attribute)).ToArray();
		}

		[Fact]
		public void ProjectsListsTheUsersProjectsByName()
		{
			string output = Run("projects -l alice -pw alice1" + server, out ApiErrorCode code);

			Assert.Equal(ApiErrorCode.Success, code);
			Assert.Equal(new[] { "Compiler", "Website" }, Values(output, "Project", "Name"));
		}

		[Fact]
		public void VerboseProjectsShowTheRepositoriesAndMembersOfTheChosenProject()
		{
			// The project is given as "COMPILER" while the expected name is "Compiler", so the
			// client must match project names regardless of case.
			string output = Run("projects -v -pr COMPILER -l bob -pw bob2" + server, out ApiErrorCode code);

			Assert.Equal(ApiErrorCode.Success, code);
			Assert.Equal(new[] { "Compiler" }, Values(output, "Project", "Name"));
			Assert.Equal(new[] { "compiler", "compiler-docs" }, Values(output, "Repository", "Description"));
			Assert.Equal(new[] { "Alice Brown", "Bob Stone" }, Values(output, "User", "FullName"));
		}

		[Fact]
		public void ReviewsAreFilteredByStatusAndTitle()
		{
			// Both -st options must take effect together, and the lower-case "parser" must still
			// match the title "Parser fixes".
			string output = Run("reviews -st Pending -st Rejected -t parser -l alice -pw alice1" + server, out ApiErrorCode code);

			Assert.Equal(ApiErrorCode.Success, code);
			Assert.Equal(new[] { "Parser fixes" }, Values(output, "Review", "Title"));
		}

		[Fact]
		public void UsersListsTheUsersWithoutPasswords()
		{
			string output = Run("users -l carol -pw carol3" + server, out ApiErrorCode code);

			Assert.Equal(ApiErrorCode.Success, code);
			Assert.Equal(new[] { "alice", "bob", "carol" }, Values(output, "User", "Name"));
			// carol's own password must not appear anywhere in the combined stdout and stderr.
			Assert.DoesNotContain("carol3", output);
		}

		[Fact]
		public void WrongPasswordIsRefused()
		{
			string output = Run("users -l alice -pw wrong" + server, out ApiErrorCode code);

			Assert.Equal(ApiErrorCode.OtherError, code);
			Assert.Contains("Invalid credentials", output);
		}

		[Fact]
		public void UnknownVerbIsInvalidArgs()
		{
			string output = Run("tickets" + server, out ApiErrorCode code);

			Assert.Equal(ApiErrorCode.InvalidArgs, code);
			Assert.Contains("Specified command is not supported.", output);
		}

		[Fact]
		public void UnreachableServerIsAnError()
		{
			// A fresh free port has nothing listening on it, so the client cannot connect.
			string output = Run("projects -l alice -pw alice1 -s http://127.0.0.1:" + FreePort() + "/", out ApiErrorCode code);

			Assert.Equal(ApiErrorCode.OtherError, code);
			Assert.Contains("EndpointNotFoundException", output);
		}

		[Fact]
		public void CertificateErrorsOfTheServerAreNotIgnored()
		{
			var address = new Uri("https://127.0.0.1:8443/review_assistant/reviewassistant.svc");
			bool accepted = true;

			// Nothing has to answer at this address: inside PerformServerOperation the lambda
			// invokes the global validation callback directly with a chain error and records the
			// result, which must be a refusal. The callback has to be set at that moment, or
			// invoking it throws.
			BindingHelper.PerformServerOperation(address, () => accepted = ServicePointManager.ServerCertificateValidationCallback(
				WebRequest.Create(address), null, null, SslPolicyErrors.RemoteCertificateChainErrors));

			Assert.False(accepted);
		}
	}
}
