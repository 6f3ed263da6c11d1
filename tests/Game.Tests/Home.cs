using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs in a fresh user folder, since the scripts write under it, and a fresh engine.
public abstract class Home : IDisposable
{
	protected readonly string home = Path.Combine(Path.GetTempPath(), "pinball-test-" + Guid.NewGuid().ToString("N"));
	readonly string savedHome = Environment.GetEnvironmentVariable("HOME");

	protected Home()
	{
		Directory.CreateDirectory(Path.Combine(home, "Documents"));
		Environment.SetEnvironmentVariable("HOME", home);
		Player.Reset();
	}

	public void Dispose()
	{
		Player.Reset();
		Environment.SetEnvironmentVariable("HOME", savedHome);
		Directory.Delete(home, true);
	}
}
