using Xunit;

public class ShellTests
{
	[Fact]
	public void ShellReturnsWhatTheProgramPrinted()
	{
		Assert.Equal("hello pinball\n", Shell.shell("echo", "hello pinball"));
		// Much on standard error does not block the program.
		var run = System.Threading.Tasks.Task.Run(() => Shell.shell("sh", "-c \"head -c 300000 /dev/zero >&2; echo done\""));
		Assert.True(run.Wait(20000));
		Assert.Equal("done\n", run.Result);
	}
}
