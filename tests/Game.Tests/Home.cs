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
		Environment.SetEnvironmentVariable("HOME", home);
		Example.Program.Start();
		// A new run of the game starts with no table lists.
		GUISettingss.originalTableList = null;
		GUISettingss.tableScores = null;
		GUISettingss.tableName = "01_-_First_Table";
		GUISettingss.tableType = GUISettingss.listIndex = 0;
		GUIAbout.macappstore = false;
		host.output = screen;
		Debug.logged = screen.WriteLine;
	}

	protected readonly Example.Host host = new Example.Host();
	protected readonly StringWriter screen = new StringWriter();
	protected string Documents { get { return Path.Combine(home, "Documents", "Library", "Application Support", "quabeTix Games", "Pinball"); } }

	/// <summary>Starts a scene and runs input script lines; returns what the screen printed.</summary>
	protected string Run(string scene, params string[] lines)
	{
		if (scene != null) Player.LoadScene(scene);
		foreach (string line in lines) host.Run(line);
		return screen.ToString();
	}

	Microsoft.AspNetCore.Builder.WebApplication server;

	/// <summary>Starts the server stand-in on a loopback port and points the scripts' hosts at it.</summary>
	protected void Serve(string root = null)
	{
		GameServer.requests.Clear();
		server = GameServer.Start("--urls", "http://127.0.0.1:0", "--root", root ?? Path.Combine(AppContext.BaseDirectory, "server"));
		Environment.SetEnvironmentVariable("http_proxy", System.Linq.Enumerable.First(server.Urls));
	}

	protected void StopServing()
	{
		if (server != null) server.StopAsync().Wait();
		server = null;
		Environment.SetEnvironmentVariable("http_proxy", null);
	}

	public void Dispose()
	{
		StopServing();
		Player.Reset();
		Debug.logged = Console.WriteLine;
		Environment.SetEnvironmentVariable("HOME", savedHome);
		Directory.Delete(home, true);
	}
}
