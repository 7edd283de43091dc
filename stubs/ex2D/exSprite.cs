// Stands in for ex2D's exSprite: a sprite component showing one element of an atlas (nothing is drawn).
public class exSprite : UnityEngine.MonoBehaviour
{
	public exAtlas atlas;
	public int index = -1;
	public bool useTextureOffset;

	public void SetSprite(exAtlas atlas, int index, bool useTextureOffset)
	{
		this.atlas = atlas;
		this.index = index;
		this.useTextureOffset = useTextureOffset;
	}
}
