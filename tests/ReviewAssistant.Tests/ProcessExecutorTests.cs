/*
 * Runs real programs through ProcessExecutor, so the tests need /bin/sh, sleep and head. After
 * each run, output comes back as a reader or as bytes, and the parameters object is filled with
 * Result, ErrorLevel and ErrorData. The tests show which outcome lands where: exit codes, stderr
 * text, timeouts, missing programs and input encoding.
 */
using System.IO;
using System.Text;
using Devart.Common;
using Xunit;

namespace ReviewAssistant.Tests
{
	public class ProcessExecutorTests
	{
		[Fact]
		public void CommandOutputAndExitCodeAreReported()
		{
			var parameters = new ProcessExecutorParameters { Path = "/bin/sh", CommandStr = "-c \"echo hello; echo oops 1>&2; exit 3\"" };

			StringReader output = ProcessExecutor.Execute(parameters);

			Assert.Equal("hello", output.ReadToEnd().Trim());
			// A non-zero exit code still leaves Result as Ok. The exit code is reported in
			// ErrorLevel and stderr in ErrorData.
			Assert.Equal(3, parameters.ErrorLevel);
			Assert.Equal("oops", parameters.ErrorData.Trim());
			Assert.Equal(ProcessExecutorResult.Ok, parameters.Result);
		}

		[Fact]
		public void SilentCommandIsStoppedAtTimeout()
		{
			// The sleep asks for 10 seconds while TimeOut is 1, so the run is expected to be cut
			// off.
			var parameters = new ProcessExecutorParameters { Path = "/bin/sleep", CommandStr = "10", TimeOut = 1 };

			ProcessExecutor.Execute(parameters);

			Assert.Equal(ProcessExecutorResult.TimeOut, parameters.Result);
			Assert.Contains("aborted by timeout", parameters.ErrorData);
		}

		[Fact]
		public void BinaryOutputIsReturnedWhole()
		{
			// printf writes a, a NUL byte and b, and all three bytes are expected back.
			var parameters = new ProcessExecutorParameters { Path = "/bin/sh", CommandStr = "-c \"printf 'a\\000b'\"" };

			byte[] output = ProcessExecutor.BinaryExecute(parameters);

			Assert.Equal(new byte[] { (byte)'a', 0, (byte)'b' }, output);
			Assert.Equal(ProcessExecutorResult.Ok, parameters.Result);
		}

		[Fact]
		public void StandardInputIsWrittenInTheInputEncoding()
		{
			// é is one byte in code page 1252. head echoes the first input line, so it must come
			// back as é when read with the same encoding.
			Encoding latin = Encoding.GetEncoding(1252);
			var parameters = new ProcessExecutorParameters { Path = "/usr/bin/head", CommandStr = "-n 1", StandardInput = "\u00e9", InputEncoding = latin, OutputEncoding = latin };

			Assert.Equal("\u00e9", ProcessExecutor.Execute(parameters).ReadToEnd().Trim());
		}

		[Fact]
		public void MissingProgramIsAnError()
		{
			var parameters = new ProcessExecutorParameters { Path = "/nonexistent/tool", FileNotFoundErrorMessage = "tool is not installed" };

			// No exception is expected. The failure shows up in Result, and ErrorData carries the
			// FileNotFoundErrorMessage.
			ProcessExecutor.Execute(parameters);

			Assert.Equal(ProcessExecutorResult.Error, parameters.Result);
			Assert.Contains("tool is not installed", parameters.ErrorData);
		}
	}
}
