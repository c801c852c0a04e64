/*
 * Runs the installer executable's entry point inside the test domain and checks the files it
 * downloads from an HttpListener that this class starts on a free loopback port. The constructor
 * starts the listener, a background thread running Serve, and a fresh temporary folder. Dispose
 * closes the listener, which ends Serve, and deletes the folder. Serve answers a path starting
 * with "file" with its own name as the body, so each test can tell which URL produced which file;
 * any other path gets 404.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ReviewAssistant.Tests
{
	// Runs Devart.ShellInstaller.exe's Main (needs an X display: xvfb-run) against a local HttpListener.
	public class ShellInstallerTests : IDisposable
	{
		private const int Ok = 0, DownloadFailed = 3; // InstallerResult, the program's exit code

		private readonly HttpListener _server = new HttpListener();
		private readonly string _url;
		private readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public ShellInstallerTests()
		{
			// Port 0 makes the system pick a free port, which is read and released at once so
			// HttpListener can take it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			_url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			_server.Prefixes.Add(_url);
			_server.Start();
			new Thread(Serve) { IsBackground = true }.Start();
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			_server.Close();
			Directory.Delete(_dir, true);
		}

		private void Serve()
		{
			try
			{
				// The loop ends only when Close in Dispose makes GetContext throw one of the two
				// exceptions caught below.
				while (true)
				{
					var context = _server.GetContext();
					string name = context.Request.Url.AbsolutePath.Trim('/');
					if (name.StartsWith("file"))
					{
						byte[] body = Encoding.ASCII.GetBytes(name);
						context.Response.ContentLength64 = body.Length;
						context.Response.OutputStream.Write(body, 0, body.Length);
					}
					else
						context.Response.StatusCode = 404;
					context.Response.Close();
				}
			}
			catch (HttpListenerException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private static int RunInstaller(params string[] args)
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Devart.ShellInstaller.exe");
			return AppDomain.CurrentDomain.ExecuteAssembly(exe, args);
		}

		[Fact]
		public void ProductsAreDownloadedToTheirInstallerPaths()
		{
			string first = Path.Combine(_dir, "first.exe"), second = Path.Combine(_dir, "second.exe");

			int result = RunInstaller(_url + "file1", first, _url + "file2", second);

			Assert.Equal(Ok, result);
			Assert.Equal("file1", File.ReadAllText(first));
			Assert.Equal("file2", File.ReadAllText(second));
			Assert.Equal(new[] { first, second }, Directory.GetFiles(_dir));
		}

		[Fact]
		public void MissingDownloadFailsAndLeavesNoFile()
		{
			// The user closes the error the form shows.
			EventHandler close = (sender, e) =>
			{
				Form form = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
				if (form != null && form.AcceptButton != null)
					form.AcceptButton.PerformClick();
			};
			// Idle fires when the installer's message loop has no work queued, so a shown error
			// form gets its accept button pressed. The handler is removed in finally so it cannot
			// act during other tests.
			Application.Idle += close;
			try
			{
				int result = RunInstaller(_url + "missing", Path.Combine(_dir, "missing.exe"));

				Assert.Equal(DownloadFailed, result);
				Assert.Empty(Directory.GetFiles(_dir));
			}
			finally
			{
				Application.Idle -= close;
			}
		}
	}
}
