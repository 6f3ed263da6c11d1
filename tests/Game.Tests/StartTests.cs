/*
 * These tests start from a fresh Home and drive Splash, About or Settings through host script
 * lines. The lines are clicks and drags at screen points, key presses, typing and waits. The tests
 * then read static settings, PlayerPrefs, files under Documents and the printed screen. Install
 * runs Splash once, so the bundled tables and folders exist before Settings opens, and can also
 * copy in a sample custom table. The restart tests save PlayerPrefs and call Example.Program.Start
 * before running Splash again.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Splash, intro, settings, game and trial, through the example's scenes and the scripts' own calls.
public class StartTests : Home
{
	[Fact]
	public void SplashInstallsTheBundledFilesWithoutOverwriting()
	{
		Directory.CreateDirectory(Documents + "/Original Tables");
		// An existing edited copy of a bundled table must survive the Splash install, while
		// missing files and folders are still created.
		File.WriteAllText(Documents + "/Original Tables/001_-_Stars.pbt", "edited");

		Run("Splash", "frames 1");

		Assert.Equal("edited", File.ReadAllText(Documents + "/Original Tables/001_-_Stars.pbt"));
		Assert.True(File.Exists(Documents + "/Original Tables/002_-_Moon.pbt"));
		Assert.True(File.Exists(Documents + "/Artwork/AW001.png"));
		Assert.True(File.Exists(Documents + "/Artwork/TN001.png"));
		Assert.True(Directory.Exists(Documents + "/Online Tables"));
		Assert.True(Directory.Exists(Documents + "/Custom Tables"));
	}

	[Fact]
	public void AKeyEnteredInAboutIsRefusedByTheIntroWhichThenStartsTheGame()
	{
		// The email and key fields are filled in through clicks and typing. After the click at
		// 640,400, the intro refuses the key, leaves the game locked and then loads Game.
		string shown = Run("About", "frames 1", "click 600 310", "type player@mail.example", "frames 1",
			"click 600 350", "type NOT-A-VALID-KEY", "frames 1", "click 640 400", "frames 1", "wait 2");
		Assert.Contains("TextField \"NOT-A-VALID-KEY\"", shown);
		Assert.Equal("player@mail.example", PlayerPrefs.GetString("Email"));
		Assert.Contains("Email or KeyCode is not correct.", shown);
		Assert.False(GUIAbout.unlocked);
		Run(null, "wait 2");
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void WithoutPreferencesTheIntroTakesTheDefaultsAndStaysLocked()
	{
		// With no stored prefs, Splash replaces this value with the default table, 001 - Stars.
		GUISettingss.tableName = "other";
		string shown = Run("Splash", "wait 2");
		Assert.DoesNotContain("not correct", shown);
		Assert.Equal("001 - Stars", GUISettingss.tableName);
		Assert.Equal(1f, GUISettingss.volumeFX);
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void TheStoreIntroRunsTheLiteBuildLocked()
	{
		// The store flag belongs to the whole program, so it is reset in finally even if the run
		// throws.
		Example.Scenes.store = true;
		try { Run("Splash", "wait 2"); }
		finally { Example.Scenes.store = false; }
		Assert.True(GUISettingss.lite);
		Assert.False(GUIAbout.unlocked);
	}

	void Install(string custom)
	{
		Run("Splash", "frames 1");
		if (custom != null) File.Copy(Path.Combine(Example.Scenes.data, "custom", custom + ".pbt"), Documents + "/Custom Tables/" + custom + ".pbt");
	}

	[Fact]
	public void SettingsBrowsesTheTablesAndStartsTheChosenOne()
	{
		Install("My_Table");
		Run("Settings", "frames 2");
		string[] names = GUISettingss.originalTableList;
		Assert.Equal("001 - Stars", GUISettingss.tableName);
		// The arrow that is clicked depends on where 001 - Stars sits in the list. For example, at
		// index 0 the right arrow at 790,310 moves to index 1. At index 2 or higher, the left
		// arrow at 490,310 moves back one.
		int start = System.Array.IndexOf(names, "001 - Stars");
		Run(null, start < 2 ? "click 790 310" : "click 490 310", "frames 2");
		int next = start < 2 ? start + 1 : start - 1;
		Assert.Equal(names[next], GUISettingss.tableName);
		// The key press goes the same way as the click and moves off the entry it reached.
		Run(null, next < 2 ? "down right" : "down left", "frames 1", "up right", "up left", "frames 2");
		Assert.NotEqual(names[next], GUISettingss.tableName);
		// Dragging the slider to its left end at 530,510 selects the first table.
		Run(null, "drag 530 510", "frames 3");
		Assert.Equal(names[0], GUISettingss.tableName);
		// The left arrow on the first entry leaves the slider working.
		Run(null, "click 490 310", "frames 2", "drag 750 510", "frames 3");
		Assert.NotEqual(names[0], GUISettingss.tableName);
		Run(null, "drag 530 510", "frames 3");
		bool instructions = GUISettingss.showInstructions;
		// The click at 1000,250 toggles the instructions. The drags set the effects volume to 0
		// and the background volume to about 0.375.
		Run(null, "click 1000 250", "frames 1", "drag 920 440", "frames 1", "drag 1070 520", "frames 1");
		Assert.NotEqual(instructions, GUISettingss.showInstructions);
		Assert.Equal(0f, GUISettingss.volumeFX);
		Assert.Equal(0.375f, GUISettingss.volumeBG, 2);

		Run(null, "click 300 370", "wait 0.2");
		Assert.Equal("My Table", GUISettingss.tableName);
		Assert.Contains("Label \"by: Me\"", Example.Host.Screen());
		Run(null, "click 640 310", "frames 1");
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void SettingsReopensOnTheRememberedOnlineTable()
	{
		Install(null);
		// Two stored online tables: a sample, and the same under another name of the same length, which it begins with.
		byte[] bytes = File.ReadAllBytes(Path.Combine(Example.Scenes.data, "custom", "My_Table.pbt"));
		File.WriteAllBytes(Documents + "/Online Tables/My_Table.pbt", bytes);
		// Writing "Zz_Table" at offset 1 replaces the name inside the copied file with one of
		// equal length, so the rest of the bytes stay as they are.
		System.Text.Encoding.ASCII.GetBytes("Zz_Table").CopyTo(bytes, 1);
		File.WriteAllBytes(Documents + "/Online Tables/Zz_Table.pbt", bytes);
		string second = new TableRepository().GetOnlineTableList()[1].Replace("_", " ");
		GUISettingss.tableType = PinballTable.ONLINE_TYPE;
		GUISettingss.tableName = second;
		Run("Settings", "frames 3");
		// Settings has to find the remembered table at index 1 rather than stop at the first
		// entry, whose name is a prefix of it.
		Assert.Equal(1, GUISettingss.listIndex);
		Assert.Equal(second, GUISettingss.tableName);
	}

	[Fact]
	public void AnOnlineTableThatCannotBeHadFallsBackToTheFirstOriginalTable()
	{
		Install(null);
		GUISettingss.tableType = PinballTable.ONLINE_TYPE;
		GUISettingss.tableName = "005 - Gone";
		// An online table that is neither stored nor served makes Settings fall back to the first
		// original table.
		Run("Settings", "wait 0.5");
		Assert.Equal(PinballTable.ORIGINAL_TYPE, GUISettingss.tableType);
		Assert.Equal(GUISettingss.originalTableList[0], GUISettingss.tableName);
	}

	[Fact]
	public void TheTableAndOptionsChosenInSettingsAreRestoredAtTheNextStart()
	{
		Install(null);
		GUISettingss.showInstructions = true;
		GUISettingss.fastRender = false;
		Run("Settings", "frames 2");
		// If the default table is shown, the right arrow moves off it. Otherwise "frames 0" does
		// nothing, so the chosen table always differs from the default.
		Run(null, GUISettingss.tableName == "001 - Stars" ? "click 790 310" : "frames 0", "wait 0.2");
		string chosen = GUISettingss.tableName;
		Run(null, "click 1000 250", "frames 1", "click 1000 330", "frames 1", "drag 920 440", "frames 1", "drag 1070 520", "frames 1", "click 640 310", "frames 1");
		Assert.Equal("Game", Application.loadedLevelName);

		PlayerPrefs.Save();
		// Saving the prefs and starting again must bring back the table, toggled options and
		// volumes chosen before Game loaded.
		Example.Program.Start();
		Run("Splash", "wait 2");
		Assert.Equal(chosen, GUISettingss.tableName);
		Assert.NotEqual("001 - Stars", chosen);
		Assert.False(GUISettingss.showInstructions);
		Assert.True(GUISettingss.fastRender);
		Assert.Equal(0f, GUISettingss.volumeFX);
		Assert.Equal(0.375f, GUISettingss.volumeBG, 2);
	}

	[Fact]
	public void AnOriginalTableLoadsWithItsElementsInPlace()
	{
		// Ten seconds take the default original table through to play, with three tagged elements
		// and its bumper at 4, 0, 6.
		string shown = Run("Splash", "wait 10");
		Assert.Contains("Label \"Score 0\"", shown);
		Assert.Contains("Label \"0% Complete\"", shown);
		GameObject bumper = GameObject.Find("Table/Obstacles/Bumper+0+2");
		Assert.Equal(new Vector3(4, 0, 6), bumper.transform.position);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("PinballElement").Length);
		Assert.True(LevelControl.isReadyToPlay);
		Assert.NotNull(GameObject.Find("Ball(Clone)"));
	}

	[Fact]
	public void ACustomTableLoadsFromTheCustomTab()
	{
		Install("My_Table");
		Run("Settings", "frames 2", "click 300 370", "wait 0.2", "click 640 310", "wait 6");
		Assert.Equal(PinballTable.CUSTOM_TYPE, GUISettingss.tableType);
		// The custom sample's block loads at -3, 0, -4, turned 90 degrees about y.
		Assert.Equal(new Vector3(-3, 0, -4), GameObject.Find("Block+1+2").transform.position);
		Assert.Equal(90f, GameObject.Find("Block+1+2").transform.eulerAngles.y, 2);
	}

	[Fact]
	public void ATableFromANewerVersionShowsTheWarning()
	{
		// This table needs a newer version. The click at 640,410 in the warning window returns to
		// Settings.
		string shown = Run("Splash", "pref TableName=003 - Future", "wait 6");
		Assert.Contains("Window \"New Version Required\"", shown);
		Assert.Contains("Please select another table", shown);
		Run(null, "click 640 410", "frames 1");
		Assert.Equal("Settings", Application.loadedLevelName);
	}

	[Fact]
	public void AnUnpaidGameEndsAtTheFirstLostBallAndShowsAbout()
	{
		// Without payment, the first drained ball ends the game with no restart offered, and 3
		// seconds later the About scene loads.
		Run("Splash", "wait 12", "move Ball(Clone) 0 0.6 -21", "wait 1");
		Assert.Contains("Label \"Game Over\"", Example.Host.Screen());
		Assert.DoesNotContain("Restart", Example.Host.Screen());
		Run(null, "wait 3");
		Assert.Equal("About", Application.loadedLevelName);
	}

	[Fact]
	public void AnUnpaidGameEndsPastFortyEightPercent()
	{
		Run("Splash", "wait 12");
		// Five obstacle ids are enough to end the unpaid game and load About after 4 seconds.
		for (int i = 0; i < 5; i++) GUIGame.obstaclesIDs.Add(i);
		Run(null, "wait 4");
		Assert.Equal("About", Application.loadedLevelName);
	}
}
