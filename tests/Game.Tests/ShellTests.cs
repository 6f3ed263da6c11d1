using Xunit;

public class ShellTests
{
	[Fact]
	public void ShellReturnsWhatTheProgramPrinted()
	{
		Assert.Equal("hello pinball\n", Shell.shell("echo", "hello pinball"));
	}
}
