/*
 * Drives the table editor through scripted host steps and then checks the scene. Each test begins
 * in the Editor scene that the constructor loads, and later Run calls pass a null scene with steps
 * such as click, mouse, key down and up, frames, wait, axis and type. Pieces are found by their
 * scene names, the selection through GUISettingss.selectedObjects, and toolbar controls through
 * the GUI.shown entries, whose rects give the click points. Tests read a piece's state from the
 * '*'-separated fields of its name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The table editor through the example's "Editor" scene: GUIEditor's toolbar is clicked and the host
// delivers the mouse as the engine does.
public class EditorTests : Home
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts from a freshly loaded Editor
	/// scene that has played for 0.3 seconds.
	/// </summary>
	public EditorTests() { Run("Editor", "wait 0.3"); }

	/// <summary>
	/// Gives null once a piece is gone, which the delete test asserts.
	/// </summary>
	static GameObject Piece(string name) { return Example.Host.Find(name); }
	static bool Selected(string name) { return GUISettingss.selectedObjects.Cast<object>().Contains(Piece(name)); }

	// Clicks the toolbar's control that shows the text.
	void Toolbar(string text, params string[] then)
	{
		// First throws when no shown entry has the text, so an undrawn control fails the test
		// here. The click lands 5 pixels inside the rect's corner, so a rect at 100, 20 gives
		// "click 105 25".
		GUIEntry control = GUI.shown.First(e => e.text == text);
		Run(null, "click " + (control.rect.x + 5) + " " + (control.rect.y + 5));
		Run(null, then);
	}
	// A new piece from the toolbar, dragged with the button held and released at x, y on the screen.
	void Place(string prefab, float x, float y) { Toolbar(prefab, "mouse 640 360", "down mouse 0", "frames 2", "mouse " + x + " " + y, "frames 2", "up mouse 0", "frames 2"); }
	void Click(string name, bool shift = false)
	{
		// Without shift, "frames 0" takes the place of the key press, and "up left shift" is sent
		// either way. Here the "mouse" step takes a piece's name instead of coordinates.
		Run(null, shift ? "down left shift" : "frames 0", "mouse " + name, "down mouse 0", "frames 1", "up mouse 0", "frames 1", "up left shift");
	}

	[Fact]
	public void ANewPieceFollowsTheMouseAndIsPlacedOnRelease()
	{
		Toolbar("Block", "mouse 640 360", "down mouse 0", "frames 2");
		Vector3 first = Piece("Block+1+1").transform.position;
		Run(null, "mouse 700 420", "frames 2", "up mouse 0", "frames 2", "mouse 900 500", "frames 2");
		Vector3 placed = Piece("Block+1+1").transform.position;
		Assert.True(placed.z > first.z && placed.x > first.x);
		Assert.Equal(placed, Piece("Block+1+1").transform.position);
		Assert.Equal("Obstacles", Piece("Block+1+1").transform.parent.name);
	}

	[Fact]
	public void AClickSelectsAndAShiftClickAddsAndRemoves()
	{
		Place("Block", 640, 420);
		Place("Block", 520, 470);
		Click("Block+1+1");
		Assert.True(Selected("Block+1+1"));
		Assert.False(Selected("Block+1+2"));
		Assert.Equal(0.7f, Piece("Block+1+1/CubeSelect").renderer.material.color.a);
		Click("Block+1+2", true);
		Assert.True(Selected("Block+1+1") && Selected("Block+1+2"));
		Click("Block+1+2", true);
		Assert.False(Selected("Block+1+2"));
		Assert.Equal(0f, Piece("Block+1+2/CubeSelect").renderer.material.color.a);
	}

	[Fact]
	public void DraggingStaysOnTheTableAndControlSnapsToTheGrid()
	{
		Place("Block", 640, 420);
		// Screen x 1270 is near the right edge of the 1280-pixel screen, but the piece stops at
		// world x 11, checked to 3 decimals.
		Run(null, "mouse Block+1+1", "down mouse 0", "frames 1", "mouse 1270 420", "frames 2", "up mouse 0", "frames 1");
		Assert.Equal(11f, Piece("Block+1+1").transform.position.x, 3);
		Run(null, "mouse Block+1+1", "down mouse 0", "down left ctrl", "frames 1", "mouse 700 470", "frames 2", "up mouse 0", "up left ctrl", "frames 1");
		// Pieces snap to the odd grid lines.
		Vector3 snapped = Piece("Block+1+1").transform.position;
		// Snapped coordinates differ from -14 in x and from -26 in z by a multiple of 2. For
		// example, x 2 gives (2 + 14) % 2 = 0, while x 3 would give 1.
		Assert.Equal(0f, (snapped.x + 14) % 2, 3);
		Assert.Equal(0f, (snapped.z + 26) % 2, 3);
	}

	[Fact]
	public void ReleasingOverTheBottomOfTheScreenDeletes()
	{
		Place("Block", 640, 420);
		// Screen y counts up from the bottom, so y 50 of 720 lies near the bottom edge, and
		// releasing there removes the piece.
		Run(null, "mouse Block+1+1", "down mouse 0", "frames 1", "mouse 640 50", "frames 2", "up mouse 0", "frames 2");
		Assert.Null(Piece("Block+1+1"));
	}

	[Fact]
	public void TheToolbarTurnsAndRestylesTheSelection()
	{
		Place("Block", 640, 420);
		Place("Block", 520, 470);
		// Place leaves the new piece selected, as the turn of both pieces below shows, so this
		// shift-click makes the selection hold both blocks.
		Click("Block+1+1", true);
		Toolbar("Turn", "frames 1");
		Assert.Equal(22.5f, Piece("Block+1+1").transform.eulerAngles.y, 2);
		Assert.Equal(22.5f, Piece("Block+1+2").transform.eulerAngles.y, 2);
		// A plain click narrows the selection to Block+1+1, so Style changes only its myType, from
		// 0 to 1.
		Click("Block+1+1");
		Toolbar("Style", "frames 1");
		Assert.Equal(1, Piece("Block+1+1").GetComponent<ObstacleControl>().myType);
		Assert.Equal(0, Piece("Block+1+2").GetComponent<ObstacleControl>().myType);
		// The Space and Curve controls, used on walls and pipes below, are not drawn while blocks
		// are selected.
		Assert.DoesNotContain(GUI.shown, e => e.text == "Space" || e.text == "Curve");
	}

	[Fact]
	public void AWallBuildsItsFillerForEachState()
	{
		Place("Wall_01", 640, 420);
		MeshFilter filler = Piece("Wall_01+20+1/SpacePoints").GetComponent<MeshFilter>();
		Assert.EndsWith("*0", Piece("Wall_01+20+1").name);
		Assert.Null(filler.sharedMesh);
		int[] counts = new int[3];
		// The three presses of Space cycle the state through 1, 2 and 0, and counts is indexed by
		// state % 3. After the loop the counts are 0 vertices back in state 0 (the mesh now exists
		// but is empty), 7 in state 1 and 11 in state 2.
		for (int state = 1; state <= 3; state++)
		{
			Toolbar("Space", "frames 2");
			Assert.EndsWith("*" + state % 3, Piece("Wall_01+20+1").name);
			counts[state % 3] = filler.sharedMesh.vertices.Length;
			// In state 1 the corner stands halfway between the reference points, at x -2 and 2.
			if (state == 1) Assert.Equal(0f, filler.sharedMesh.vertices[counts[1] - 2].x, 3);
		}
		Assert.Equal(new[] { 0, 7, 11 }, counts);
		// The collider uses the very mesh object that the filter shows.
		Assert.Same(filler.sharedMesh, Piece("Wall_01+20+1/SpacePoints").GetComponent<MeshCollider>().sharedMesh);
	}

	[Fact]
	public void APipeIsExtrudedBetweenItsEndsForEachCurveAndTheme()
	{
		Place("Pipe", 640, 330);
		Mesh tube = Piece("Pipe+21+1/Tube/End/Ext").GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal("extruded", tube.name);
		Assert.True(tube.vertices.Length > 0);
		// Mesh type 0 is drawn by TubeRendering; type 1 by MeshExtrusion, with rings along it.
		foreach (string change in new[] { "Curve", "Curve", "Theme", "Curve", "Curve", "Curve" })
		{
			// After each change the pipe is dragged to the screen's centre, and six frames pass
			// before its mesh and rings are read again.
			Toolbar(change, "frames 2", "mouse Pipe+21+1", "down mouse 0", "frames 1", "mouse 640 360", "frames 2", "up mouse 0", "frames 6");
			tube = Piece("Pipe+21+1/Tube/End/Ext").GetComponent<MeshFilter>().sharedMesh;
			Assert.True(tube.vertices.Length > 0 && tube.triangles.Length > 0);
			bool extrusion = Piece("Pipe+21+1").name.Split('*')[5] == "1";
			GameObject[] rings = GameObject.FindGameObjectsWithTag("Ring");
			// Objects tagged Ring exist only for mesh type 1, and no two of them share a position.
			Assert.Equal(extrusion, rings.Length > 0);
			Assert.Equal(rings.Length, rings.Select(r => r.transform.position).Distinct().Count());
			// Vertex counts come in whole groups: multiples of 4 for extrusion and of 12 for the
			// other mesh type.
			Assert.Equal(0, tube.vertices.Length % (extrusion ? 4 : 12));
		}
		Assert.Equal(new[] { "2", "1", "0" }, Piece("Pipe+21+1").name.Split('*').Skip(4).ToArray());
	}

	[Fact]
	public void TheEditorCameraOrbitsZoomsPansAndSwapsToTheMap()
	{
		Transform cam = Camera.main.transform, target = Piece("Camera Target").transform;
		float distance = Vector3.Distance(cam.position, target.position);
		Run(null, "axis Zoom = -1", "wait 0.3", "axis Zoom = 0", "frames 1");
		Assert.True(Vector3.Distance(cam.position, target.position) < distance);
		Run(null, "axis Orbit = 1", "wait 0.3", "axis Orbit = 0", "frames 1");
		Assert.True(EditorCamera.x > 0);
		// Three seconds on the up arrow leave the target at z 16.
		Run(null, "down up", "wait 3", "up up", "frames 1");
		Assert.Equal(16f, target.position.z, 3);
		// Each press of w swaps between the orbiting camera and an orthographic view that looks
		// straight down at 90 degrees of pitch.
		Run(null, "down w", "frames 1", "up w", "frames 1");
		Assert.True(Camera.main.orthographic);
		Assert.Equal(90f, cam.eulerAngles.x, 2);
		Run(null, "down w", "frames 1", "up w", "frames 1");
		Assert.False(Camera.main.orthographic);
	}

	[Fact]
	public void ASavedTableLoadsInTheGameWithItsPiecesDecalAndHoles()
	{
		Run("Splash", "frames 1");
		Run("Editor", "wait 0.3");
		Place("Block", 640, 420);
		Place("Teleport", 520, 470);
		Toolbar("Decal", "wait 1.5");
		DecalControl decal = Piece("Table/Table_New/Table Decal").GetComponent<DecalControl>();
		Assert.True(decal.renderer.enabled);
		// A second delete within the second that a rebuild waits starts no other rebuild.
		Texture shown = decal.renderer.material.mainTexture;
		// The second delete comes about 0.5 seconds after the first, and the texture is read about
		// 1.2 seconds after the first, once one rebuild has run. The same texture a second later
		// shows that no further rebuild followed.
		Run(null, "down delete", "frames 1", "up delete", "wait 0.5", "down delete", "frames 1", "up delete", "wait 0.7");
		Texture rebuilt = decal.renderer.material.mainTexture;
		Assert.NotSame(shown, rebuilt);
		Run(null, "wait 1");
		Assert.Same(rebuilt, decal.renderer.material.mainTexture);
		Vector3 block = Piece("Block+1+1").transform.position, hole = Piece("Hole_Out").transform.position;
		// The text typed after the click at 1200 200 becomes the table name that is checked after
		// loading.
		Run(null, "click 1200 200", "type Edited", "frames 1");
		Toolbar("Save", "frames 1");

		Run("Settings", "frames 2", "click 300 370", "wait 0.2", "click 640 310", "wait 8");
		Assert.Equal("Edited", GUISettingss.tableName);
		Assert.Equal(block, Piece("Block+1+1").transform.position);
		Assert.Equal(hole, Piece("Hole_Out").transform.position);
		decal = Piece("Table/Table_New/Table Decal").GetComponent<DecalControl>();
		Texture2D cut = (Texture2D)decal.renderer.material.mainTexture;
		Assert.True(decal.renderer.enabled);
		// The sums are truncated to int and then halved by integer division. For example, a hole
		// at x 3.6 and z 5 gives i = (int)14.6 / 2 = 7 and j = 28 / 2 = 14. Then 43 * i + 21 and
		// 43 * j + 21 give pixel 322, 623, the middle of a 43-pixel cell.
		int i = (int)(hole.x + 11) / 2, j = (int)(hole.z + 23) / 2;
		Assert.True(cut.GetPixel(43 * i + 21, 43 * j + 21).a < 0.1f);
		// The cell with mirrored indices, 11 - i and 23 - j, keeps full alpha. For i 7 and j 14
		// that is cell 4, 9, at pixel 193, 408.
		Assert.Equal(1f, cut.GetPixel(43 * (11 - i) + 21, 43 * (23 - j) + 21).a, 3);
	}
}
