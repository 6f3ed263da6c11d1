/*
 * These tests save a sample PinballTable under the test home through its own save methods, then
 * load it back and compare the author, indices, elements, lights and image bytes. They also check
 * that a load fails when the name given differs from the file's, that a failed save does not block
 * the next save, and what TableRepository lists from each folder. Sample builds a custom table
 * with two pieces and ten lights.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TableFileTests : Home
{
	static GameObject Piece(string name, Vector3 position, float turn)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.transform.eulerAngles = new Vector3(0, turn, 0);
		return go;
	}

	static PinballTable Sample(string name)
	{
		PinballTable table = new PinballTable(name, PinballTable.CUSTOM_TYPE);
		table.author = "Ann";
		table.decalIndex = 3;
		table.tableIndex = 2;
		table.imageData = new byte[] { 1, 2, 3, 4 };
		// The second array gives the themes in piece order, 1 for the bumper and 0 for the floor.
		// Only the bumper comes back after loading, with theme 1.
		table.SetElements(new[] { Piece("Bumper+5+1", new Vector3(1, 0, 2), 90), Piece("Floor_01+0+2", Vector3.zero, 0) }, new[] { 1, 0 });
		// The ten lights sit at i, 1, -i, so the last one, light 9, loads back as 9, 1, -9.
		table.SetLights(Enumerable.Range(0, 10).Select(i => Piece("Light", new Vector3(i, 1, -i), 0)).ToArray());
		return table;
	}

	[Fact]
	public void ACustomTableLoadsBackAsSaved()
	{
		Sample("My_Table").SaveCustomTable();

		PinballTable loaded = new PinballTable("My_Table", PinballTable.CUSTOM_TYPE);
		Assert.True(loaded.LoadCustomTable());
		Assert.Equal("My_Table", loaded.verificationName);
		Assert.Equal("Ann", loaded.author);
		Assert.Equal(3, loaded.decalIndex);
		Assert.Equal(2, loaded.tableIndex);
		TableElement element = Assert.Single(loaded.GetElementsArray());
		Assert.Equal("Bumper+5+1", element.name);
		Assert.Equal(1, element.theme);
		Assert.Equal(new[] { 1f, 0f, 2f }, element.position);
		Assert.Equal(90f, element.rotation[1], 3);
		Vector3[] lights = loaded.GetLightsArray();
		Assert.Equal(10, lights.Length);
		Assert.Equal(new Vector3(9, 1, -9), lights[9]);
		Assert.Equal(new byte[] { 1, 2, 3, 4 }, loaded.imageData);
	}

	[Fact]
	public void AFailedSaveLeavesTheFileFreeForTheNextSave()
	{
		PinballTable table = Sample("Mine");
		table.author = null;
		// A null author makes the save throw. The save after it, with an author set, must still
		// write a file that loads.
		Assert.Throws<System.ArgumentNullException>(() => table.SaveCustomTable());
		table.author = "Ann";
		table.SaveCustomTable();
		Assert.True(new PinballTable("Mine", PinballTable.CUSTOM_TYPE).LoadCustomTable());
	}

	[Fact]
	public void TablesLoadFromDownloadedBytesButNotUnderAnotherName()
	{
		PinballTable table = Sample("Stars");
		table.SaveOnlineTable();
		string file = Path.Combine(table.GetOfflineDirectoryPath(), "Stars.pbt");
		// Bytes downloaded under the same name load, and so does the stored copy.
		Assert.True(new PinballTable("Stars", File.ReadAllBytes(file)).LoadOnlineTable());
		Assert.True(new PinballTable("Stars", PinballTable.ONLINE_TYPE).LoadOfflineTable());

		File.Copy(file, Path.Combine(table.GetOfflineDirectoryPath(), "Renamed.pbt"));
		// The same bytes under the name "Renamed" fail to load, both from the file and from the
		// bytes, so the name inside the file must match the requested name.
		Assert.False(new PinballTable("Renamed", PinballTable.ONLINE_TYPE).LoadOfflineTable());
		Assert.False(new PinballTable("Renamed", File.ReadAllBytes(file)).LoadOnlineTable());
		Assert.False(new PinballTable("Missing", PinballTable.ORIGINAL_TYPE).LoadOriginalTable());
	}

	[Fact]
	public void TheRepositoryListsEachFolderAndRenamesFilesWithSpaces()
	{
		TableRepository repository = new TableRepository();
		Assert.Empty(repository.GetOriginalTableList());
		PinballTable table = new PinballTable();
		// The original file is written with spaces in its name, and the repository lists it with
		// underscores. TableExists finds the table under that listed name.
		File.WriteAllBytes(table.GetOriginalDirectoryPath() + "/001 - Stars.pbt", new byte[1]);
		Sample("Mine").SaveCustomTable();
		Sample("Fetched").SaveOnlineTable();

		// The listed name is the renamed file's.
		string[] listed = repository.GetOriginalTableList();
		Assert.Equal(new[] { "001_-_Stars" }, listed);
		Assert.True(new PinballTable(listed[0], PinballTable.ORIGINAL_TYPE).TableExists());
		Assert.Equal(new[] { "Mine" }, repository.GetCustomTableList());
		Assert.Equal(new[] { "Fetched" }, repository.GetOnlineTableList());
	}
}
