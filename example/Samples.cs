// Makes the sample tables with the game's own PinballTable code: the originals that Splash
// installs, a custom one and the online ones that the server stand-in serves.
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
	public static class Samples
	{
		/// <summary>
		/// Builds a bare piece with only a name and a transform. It stands on the floor plane at
		/// height 0, at x and z, turned by turn degrees about the vertical axis.
		/// </summary>
		static GameObject Piece(string name, float x, float z, float turn)
		{
			GameObject go = new GameObject(name);
			go.transform.position = new Vector3(x, 0, z);
			go.transform.eulerAngles = new Vector3(0, turn, 0);
			return go;
		}

		/// <summary>
		/// Writes one table file with the game's PinballTable code and leaves it in folder as name
		/// + ".pbt". Every sample uses the same table image from the data folder and the same row
		/// of lights.
		/// </summary>
		static void Save(string folder, string name, string author, int tableIndex, int decal, params GameObject[] pieces)
		{
			PinballTable table = new PinballTable(name, PinballTable.ORIGINAL_TYPE);
			table.author = author;
			table.tableIndex = tableIndex;
			table.decalIndex = decal;
			table.imageData = File.ReadAllBytes(Path.Combine(Scenes.data, "images", "table.png"));
			// The second array holds one zero for each piece, so both arrays have the same length.
			table.SetElements(pieces, pieces.Select(p => 0).ToArray());
			// Ten lights in a row at z = 10, with x running -9, -7, … 9 (i = 0 gives -9, and i = 9
			// gives -9 + 18 = 9).
			table.SetLights(Enumerable.Range(0, 10).Select(i => Piece("Light", -9 + 2 * i, 10, 0)).ToArray());
			// The table code saves into the user's folders; the sample is moved beside the example.
			table.SaveCustomTable();
			string saved = Path.Combine(table.GetCustomDirectoryPath(), name + ".pbt");
			Directory.CreateDirectory(folder);
			// Overwriting lets make-samples run again over earlier output. Deleting the copy left
			// in the user's folder keeps it from showing among the user's own tables.
			File.Copy(saved, Path.Combine(folder, name + ".pbt"), true);
			File.Delete(saved);
		}

		public static void Make(string data)
		{
			// This is set before Program.Start because Save reads the table image from
			// Scenes.data, which must be the folder being filled.
			Scenes.data = data;
			Program.Start();
			string tables = Path.Combine(data, "tables"), custom = Path.Combine(data, "custom");
			// The online tables go to a server folder beside the data folder, one level up from
			// it.
			string online = Path.Combine(data, "..", "server", "Pinball", "tables");
			Save(tables, "001_-_Stars", "quabeTix", 0, 0, Piece("Bumper+0+1", -4, 6, 0), Piece("Bumper+0+2", 4, 6, 0), Piece("Block+1+3", 0, 0, 45));
			Save(tables, "002_-_Moon", "quabeTix", 1, 1, Piece("Block+1+1", -6, 2, 0), Piece("Bumper+0+2", 0, 8, 0));
			Save(tables, "003_-_Future", "quabeTix", 2, 0, Piece("Bumper+0+1", 0, 6, 0), Piece("Laser+99+2", 0, 0, 0));
			Save(tables, "004_-_Playground", "quabeTix", 0, 0,
				Piece("Bumper+0+1", -8, 14, 0), Piece("Block+1+2", -4, 14, 0), Piece("Door+2+3", 0, 14, 0), Piece("Light+3+4", 4, 14, 0),
				Piece("Ramp+4+5", 8, 14, 0), Piece("Roller+5+6", -8, 8, 0), Piece("Saucer_01+6+7", -4, 8, 0), Piece("Saucer_02+7+8", 0, 8, 0),
				Piece("Seesaw+8+9", 6, 8, 0), Piece("Slingshot+9+10", -8, 2, 0), Piece("Spinner+10+11", -4, 2, 0), Piece("Target_01+11+12", 0, 2, 0),
				Piece("Target_02+12+13", 4, 2, 0), Piece("Target_03+13+14", 8, 2, 0), Piece("Teleport+14+15*-8*0*-6", -8, -4, 0),
				Piece("Vortex+15+16", -4, -4, 0), Piece("Pipe_Vortex+16+17", 0, -4, 0), Piece("Whirlwind+17+18", 4, -4, 0),
				Piece("Ball_Pusher+18+19", 8, -4, 0), Piece("S_Wall+19+20", 0, -10, 0));
			Save(custom, "My_Table", "Me", 3, 0, Piece("Bumper+0+1", 2, 2, 0), Piece("Block+1+2", -3, -4, 90));
			Save(online, "001_-_Comet", "Ann", 2, 2, Piece("Bumper+0+1", 0, 4, 0), Piece("Block+1+2", 3, -2, 0));
			Save(online, "002_-_Orbit", "Bob", 4, 0, Piece("Block+1+1", -2, 5, 30));
		}
	}
}
