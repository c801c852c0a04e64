/*
 * Checks that Uri reads the review scheme's command and query values once ReviewUriParser is
 * registered. It must reject a link with no command and a link of another scheme.
 */
using System;
using Devart.ReviewAssistant.Common;
using Xunit;

namespace ReviewAssistant.Tests
{
	public class ReviewUriTests
	{
		public ReviewUriTests()
		{
			ReviewUriParser.Register();
		}

		[Fact]
		public void ReviewLinkGivesItsCommandAndValues()
		{
			var uri = new Uri("devartreview://server/comment?project=My%20Project&review=12&comment=34");

			Assert.Equal("comment", uri.CommandName());
			// The escaped space in the query comes back unescaped.
			Assert.Equal("My Project", uri.Project());
			Assert.Equal(12, uri.ReviewId());
			Assert.Equal(34, uri.CommentId());
		}

		[Fact]
		public void LinkWithoutCommandIsRejected()
		{
			Assert.Throws<UriFormatException>(() => new Uri("devartreview://server"));
		}

		[Fact]
		public void LinkOfAnotherSchemeIsRejected()
		{
			Assert.Throws<UriFormatException>(() => new Uri("http://server/comment?review=1").ReviewId());
		}
	}
}
