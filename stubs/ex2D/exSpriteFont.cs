// Stands in for ex2D's exSpriteFont: a text component drawn with a bitmap font (nothing is drawn).
public class exSpriteFont : UnityEngine.MonoBehaviour
{
	public exBitmapFont fontInfo;
	public string text;
}
