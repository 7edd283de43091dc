/*
 * Draws pixel lines and rectangles into textures and lays out the player HUD. TextureDraw plots
 * lines with an integer error-stepping loop and keeps a shared pen position and color for LineTo.
 * HUDController finds the player's controller and hitpoints in Start, then on each OnGUI draws an
 * item box and a health bar sized from the screen width.
 */
using UnityEngine;

public class TextureDraw : MonoBehaviour
{
	public static Color color = Color.black;
	public static Vector2 position = Vector2.zero;
	public static void Line(Texture2D tex, Vector2 p1, Vector2 p2, Color col) {
	int x1 = (int)Mathf.Clamp(p1.x, 0, tex.width-1);
	int y1 = (int)Mathf.Clamp(p1.y, 0, tex.height-1);
	int x2 = (int)Mathf.Clamp(p2.x, 0, tex.width-1);
	int y2 = (int)Mathf.Clamp(p2.y, 0, tex.height-1);
	int dy = y2 - y1;
	int dx = x2 - x1;
	int stepY;
	if (dy<0) { dy = -dy; stepY = -1; } else stepY = 1;
	int stepX;
	if (dx<0) { dx = -dx; stepX = -1; } else stepX = 1;
	// Deltas are doubled so that the half-step in the error term stays an integer.
	dy <<= 1;
	dx <<= 1;
	// Endpoints are clamped into the texture first; SetPixel changes show only after tex.Apply.
	tex.SetPixel(x1, y1, col);
	int fraction;
	// Steps one pixel at a time along the longer axis, and moves the other axis when the error
	// term reaches zero.
	if (dx > dy) {
		fraction = dy - (dx >> 1);
		while (x1 != x2) {
			if (fraction >= 0) {
				y1 += stepY;
				fraction -= dx;
			}
			x1 += stepX;
			fraction += dy;
			tex.SetPixel(x1, y1, col);
		}
	} else {
		fraction = dx - (dy >> 1);
		while (y1 != y2) {
			if (fraction >= 0) {
				x1 += stepX;
				fraction -= dy;
			}
			y1 += stepY;
			fraction += dx;
			tex.SetPixel(x1, y1, col);
		}
	}
}
public static void LineTo(Texture2D tex, Vector2 p){
	// Draws from the shared pen and moves it to p, so calls in a row make a connected polyline.
	Line(tex, position, p, color);
	position = p;
}
public static void DrawRect(Texture2D tex, Rect r, Color col, bool fill){
	if (fill == true)
	{
		int x1 = (int)Mathf.Clamp(r.xMin, 0, tex.width-1);
		int y1 = (int)Mathf.Clamp(r.yMin, 0, tex.height-1);
		int x2 = (int)Mathf.Clamp(r.xMax, 0, tex.width-1);
		int y2 = (int)Mathf.Clamp(r.yMax, 0, tex.height-1);
		// Both xMax and yMax are included, so an unclamped fill is one pixel wider and taller than
		// r.
		int y = y1;
		while (y<=y2) {
			int x = x1;
			while (x<=x2) {
				tex.SetPixel(x, y, col);
				x++;
			}
			y++;
		}
	}
	else
	{
		TextureDraw.Line(tex, new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), col);
		TextureDraw.Line(tex, new Vector2(r.xMax, r.yMin), new Vector2(r.xMax, r.yMax), col);
		TextureDraw.Line(tex, new Vector2(r.xMax, r.yMax), new Vector2(r.xMin, r.yMax), col);
		TextureDraw.Line(tex, new Vector2(r.xMin, r.yMax), new Vector2(r.xMin, r.yMin), col);
	}
}
}
public class HUDController : MonoBehaviour
{
    public GUISkin skin;
    public Texture barBack;
    public Texture barFront;
    public Texture barLimit;
    private PlayerController controller;
    private Hitpoints hitpoints;
    public void Awake() {
        // Keeps the HUD across scene loads.
        DontDestroyOnLoad (this);  
    }
    public void Start(){
        // PlayerController.player must already be set when this runs.
        controller  = (PlayerController)PlayerController.player.GetComponent(typeof(PlayerController));
        hitpoints = controller.hitpoints;
    }
    
    public void OnGUI()
    {
      if(!PlayerController.player || !PlayerController.player.active) return;
      GUI.skin = skin;
      
      // At a screen width of 1024: heartSize is 964/99=9, width 891, left 67, and the item box
      // lands at x 986.
      int heartSize = (Screen.width-30*2)/99;
      int width = 99 * heartSize;
      int left = Screen.width / 2 - width / 2;
      int top = 10;
      int height = 28;
      Rect r = new Rect( left,top, width, height );
      r.x+=(width + height); 
      r.width = height;
      GUI.Box(r, controller.item);  
      
      if(!showHP()) return;
      
      r = new Rect( left, height+15, width, 10 );
      GUI.DrawTexture(r,barBack);
      float p = hitpoints.currentHP / 99;
      r.width = p * width;
      GUI.DrawTexture(r,barFront);
    }
    
    public void Update()
	{
	  // Checked before the player test, so the encyclopedia opens even while the player is missing
	  // or inactive.
	  if(Input.GetKeyDown("e")) EncyclopediaMenu.Show();
	  if(!PlayerController.player || !PlayerController.player.active) return;
	    if(Transition.Fading()){
	    }
	}
	public bool showHP(){
		return true;
	}
}
