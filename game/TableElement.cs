/// <summary>
/// One placed table piece: its name, ID, theme, and position and rotation stored as three-float x,
/// y, z arrays.
/// </summary>
public class TableElement
{
	public string name;
	public int tableID;
	public int theme;
	public float[] position;
	public float[] rotation;
	
	public TableElement ()
	{
		name = string.Empty;
		tableID = 0;
		position = new float[3];
		rotation = new float[3];
	}
	
	public TableElement (string name, int tableID)
	{
		this.name = name;
		this.tableID = tableID;
		position = new float[3];
		rotation = new float[3];
	}
}
