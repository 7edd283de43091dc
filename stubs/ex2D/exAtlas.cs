// Stands in for ex2D's exAtlas: a sprite atlas asset, here only the names of its elements (no textures).
public class exAtlas : UnityEngine.Object
{
	public string[] elementNames = new string[0];

	// The index of the element of that name, or -1.
	public int GetIndexByName(string name)
	{
		return System.Array.IndexOf(elementNames, name);
	}
}
