/*
 * These tests start GameServer with Serve and run the Splash and Settings scenes through host
 * script lines. They check the lists, the files stored under Documents, the requests logged in
 * GameServer.requests and the printed screen. Root lays out a one-file server folder under the
 * test home, so a test can serve its own data instead of the bundled "server" folder. The offline
 * cases call StopServing partway, so the second run sees only what the first one stored. Some also
 * reset the Player and re-register the example scenes to start again from that stored state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The online jobs through the server stand-in: tables, artwork, ratings, scores, versions, music, licence.
public class OnlineTests : Home
{
	/// <summary>
	/// This is the folder where downloaded tables are stored.
	/// </summary>
	string Online { get { return Documents + "/Online Tables"; } }

	// A server data folder holding one file.
	string Root(string file, string text)
	{
		// The server root lives inside the test home, so Home's Dispose deletes it with everything
		// else.
		string root = Path.Combine(home, "server");
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
		File.WriteAllText(Path.Combine(root, file), text);
		return root;
	}

	[Fact]
	public void TheOnlineTabListsDownloadsStoresAndRedownloadsTables()
	{
		Serve();
		Run("Splash", "frames 1");
		// The click at 300,310 opens the online list. The half-second wait gives the list and the
		// first table's download time to finish.
		Run("Settings", "wait 0.2", "click 300 310", "wait 0.5");
		Assert.Equal(new[] { "001 - Comet", "002 - Orbit" }, GUISettingss.onlineTableList);
		Assert.Contains("Label \"by: Ann\"", Example.Host.Screen());
		Assert.True(File.Exists(Online + "/001_-_Comet.pbt"));

		File.Delete(Online + "/001_-_Comet.pbt");
		// Pressing and releasing r downloads the current table again, which puts back the file
		// deleted just above.
		Run(null, "down r", "frames 1", "up r", "wait 0.5");
		Assert.True(File.Exists(Online + "/001_-_Comet.pbt"));

		// A table rated 4 shows four full stars and an empty one.
		string server = Environment.GetEnvironmentVariable("http_proxy");
		// The rating is set directly against the server address held in http_proxy. The right key
		// then moves the list to the next table, Orbit.
		new System.Net.Http.HttpClient().GetStringAsync(server + "/Pinball/SetRating.php?Table=002_-_Orbit&Rating=4").Wait();
		Run(null, "down right", "frames 1", "up right", "wait 0.5");
		Assert.Contains("Label \"by: Bob\"", Example.Host.Screen());
		// A rating of 4 shows four lines holding "[full star]" and at least one "[empty star]".
		Assert.Equal(4, Example.Host.Screen().Split('\n').Count(l => l.Contains("[full star]")));
		Assert.Contains("[empty star]", Example.Host.Screen());
	}

	[Fact]
	public void WithTheServerDownTheStoredOnlineTablesAreListed()
	{
		Serve();
		Run("Splash", "frames 1");
		Run("Settings", "wait 0.2", "click 300 310", "wait 0.5");
		StopServing();
		Run("Settings", "wait 0.2", "click 300 310", "wait 0.5");
		Assert.Equal(new[] { "001 - Comet" }, GUISettingss.onlineTableList);
		Assert.Contains("Label \"001 - Comet\"", Example.Host.Screen());
	}

	[Fact]
	public void AnErrorPageOrAMissingTableIsAnError()
	{
		// An HTML page served as the table list makes list loading fail. Downloading an unknown
		// table afterwards also fails without marking a table as loaded.
		Serve(Root("Pinball/tables/tables.txt", "<html><head><title>Oops</title></head></html>"));
		Run("Settings", "frames 2");
		TableDownloader downloader = GameObject.Find("Menu").GetComponent<TableDownloader>();
		Assert.True(downloader.errorLoading);
		Assert.False(downloader.isListLoaded);
		downloader.StartCoroutine(downloader.DownloadTable("Nowhere"));
		Run(null, "frames 2");
		Assert.True(downloader.errorLoading);
		Assert.False(downloader.isTableLoaded);
	}

	[Fact]
	public void AnOnlineTableDownloadsWithItsDecalAndSendsRatingAndScore()
	{
		Serve();
		// The prefs pick online table 001 - Comet and store a best score of 500 for it. The
		// 12-second wait covers the table download, the artwork and the game start.
		Run("Splash", "pref TableType=1", "pref TableName=001 - Comet", "pref TableScores=001 - Comet|500", "wait 12");
		Assert.True(File.Exists(Online + "/001_-_Comet.pbt"));
		Assert.True(File.Exists(Documents + "/Artwork/AW002.png"));
		Assert.True(GameObject.Find("Table/Table_New/Table Decal").renderer.enabled);
		Assert.Contains("/Pinball/GetRating.php", GameServer.requests);

		// Ten obstacle ids bring up the rating prompt. The click at 580,385 sends a rating and
		// records the table as rated, and the later click at 590,385 shows the best score of 500.
		for (int i = 0; i < 10; i++) GUIGame.obstaclesIDs.Add(i);
		string shown = Run(null, "frames 2");
		Assert.Contains("Label \"Rate this Table\"", shown);
		Run(null, "click 580 385", "frames 2");
		Assert.Contains("Label \"Table Rating\"", Example.Host.Screen());
		Assert.Contains("/Pinball/SetRating.php", GameServer.requests);
		Assert.Contains("001 - Comet", GUISettingss.ratedTables.Cast<object>());

		Run(null, "click 590 385", "frames 2");
		Assert.Contains("Label \"All Players Best: 500\"", Example.Host.Screen());
	}

	[Fact]
	public void WithTheServerDownAStoredOnlineTableStartsWithoutItsDecal()
	{
		Serve();
		Run("Splash", "pref TableType=1", "pref TableName=001 - Comet", "wait 4");
		StopServing();
		// The first run stored the table while online. Started again with the server stopped, the
		// game still reaches play, but the decal renderer stays off.
		Run("Splash", "wait 12");
		Assert.False(GameObject.Find("Table/Table_New/Table Decal").renderer.enabled);
		Assert.True(LevelControl.isReadyToPlay);
	}

	[Fact]
	public void ACustomTableSendsNoScore()
	{
		Serve();
		Run("Splash", "frames 1");
		File.Copy(Path.Combine(Example.Scenes.data, "custom", "My_Table.pbt"), Documents + "/Custom Tables/My_Table.pbt");
		// Clicking 300,370 opens the custom tab and clicking 640,310 starts the table. Moving the
		// ball to z -21 drains it and ends the game, with no score request sent.
		Run("Settings", "frames 2", "click 300 370", "wait 0.2", "click 640 310", "wait 8", "move Ball(Clone) 0 0.6 -21", "wait 2");
		Assert.Contains("Label \"Game Over\"", Example.Host.Screen());
		Assert.DoesNotContain("/Pinball/GetScore.php", GameServer.requests);
	}

	[Fact]
	public void ANewMajorVersionOffersTheDownloadThroughTheOpener()
	{
		string path = Environment.GetEnvironmentVariable("PATH");
		// The opener folder goes first on PATH, so URL opening runs the test's opener, which
		// writes to opened-urls.txt in the home. PATH belongs to the whole process, so the finally
		// block puts it back.
		Environment.SetEnvironmentVariable("PATH", Path.Combine(AppContext.BaseDirectory, "opener") + ":" + path);
		try
		{
			Serve();
			Run("Splash", "wait 2");
			// The bundled server reports major version 12. The click at 640,690 in Settings then
			// offers the download and opens exactly one URL.
			Assert.Equal("12", PlayIntroSound.publmayorversion);
			Run("Settings", "frames 2", "click 640 690", "frames 1");
			Assert.Contains("Button \"Download New Version\"", Example.Host.Screen());
			Assert.Equal("http://www.pinball-updates.example/Pinball/downloads/Linux/Pinball.zip\n", File.ReadAllText(home + "/opened-urls.txt"));
		}
		finally { Environment.SetEnvironmentVariable("PATH", path); }
	}

	[Fact]
	public void TheSameMajorVersionOffersNoDownload()
	{
		// A served major version of 11 is treated as no newer version, so no download button
		// appears.
		Serve(Root("Pinball/downloads/mayorversion.txt", "11"));
		Run("Splash", "wait 2");
		Run("Settings", "frames 2");
		Assert.DoesNotContain("Download New Version", Example.Host.Screen());
	}

	[Fact]
	public void WithoutTheArtworkFolderTheDownloaderMakesIt()
	{
		// Offline at the first start, the local list is made from a new, empty folder.
		TableDownloader downloader = new GameObject("Downloader", typeof(TableDownloader)).GetComponent<TableDownloader>();
		Run(null, "frames 2");
		Assert.True(downloader.errorLoading);
		Assert.Equal(-1, downloader.numOfdecals);
		Directory.Delete(Documents + "/Artwork");
		Serve();
		// Fetching thumbnail 1 recreates the Artwork folder and stores TN001.png in it.
		downloader.StartCoroutine(downloader.DownloadThumbNail(1));
		Run(null, "frames 2");
		Assert.True(downloader.isDecalLoaded);
		Assert.True(File.Exists(Documents + "/Artwork/TN001.png"));
	}

	// Runs the music in Settings for a while; returns how many songs were played.
	int SongsPlayed()
	{
		// The played-sound record is cleared first, so the count covers only this 40-second
		// Settings run.
		AudioSource.played.Clear();
		Run("Splash", "frames 1");
		Run("Settings", "wait 40");
		return AudioSource.played.Count(s => s.EndsWith(".ogg"));
	}

	[Fact]
	public void MusicGoesOnOnceEverySongHasPlayed()
	{
		// A song list ending with a newline.
		string root = Root("audio/macpinballsongs.txt", "Night Drive,Sample Band,1\nSky Line,Sample Band,1\n");
		File.WriteAllText(root + "/audio/macpinballurl.txt", "http://www.arcade-tunes.example/audio/songs/");
		Directory.CreateDirectory(root + "/audio/songs");
		foreach (string name in new[] { "NightDrive", "SkyLine" }) File.WriteAllText(root + "/audio/songs/" + name + ".ogg", name);
		Serve(root);
		Assert.True(SongsPlayed() >= 3);

		// Offline, with one song of the list never stored.
		StopServing();
		// The appended line has no trailing newline, and its song was never stored, so offline
		// play must skip it and go on.
		File.AppendAllText(Documents + "/Songs/songs.txt", "Gone,Sample Band,1");
		Player.Reset();
		Example.Scenes.Register();
		// Reset and Register restart the engine so that Splash and Settings run again on the
		// stored song files.
		Assert.True(SongsPlayed() >= 3);
	}

	[Fact]
	public void MusicIsFetchedStoredInvertedPlayedAndPlayedOfflineLater()
	{
		Serve();
		Run("Splash", "frames 1");
		Run("Settings", "wait 80");
		string songs = Documents + "/Songs";
		foreach (string name in new[] { "NightDrive", "SkyLine" })
		{
			byte[] served = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "server", "audio", "songs", name + ".ogg"));
			// Each stored byte is the bitwise complement of the served one, so for example a
			// served 1 is stored as 254.
			Assert.Equal(served.Select(b => (byte)~b), File.ReadAllBytes(songs + "/" + name + ".ogg"));
		}
		Assert.Contains(AudioSource.played, s => s.EndsWith(".ogg"));

		StopServing();
		Player.Reset();
		Example.Scenes.Register();
		AudioSource.played.Clear();
		Run("Splash", "frames 1");
		Run("Settings", "wait 10");
		// Offline, the played sound names begin with "Temp", so play comes from the stored songs.
		Assert.Contains(AudioSource.played, s => s.StartsWith("Temp"));
	}
}
