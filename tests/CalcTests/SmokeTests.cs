/*
 * Checks that a run window session evaluates 2+3*4 as 14, multiplying first.
 */
using Xunit;

namespace MyNamespace.Tests
{
	public class SmokeTests
	{
		[Fact]
		public void RunWindowCalculates()
		{
			using (var s = new Session())
			{
				Assert.Contains("14", s.Run("2+3*4"));
			}
		}
	}
}
