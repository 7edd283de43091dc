// Stands in for ex2D's exBitmapFont: a bitmap font asset (no glyphs; nothing is drawn).
public class exBitmapFont : UnityEngine.Object
{
}
