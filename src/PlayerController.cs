/*
 * A player object that persists across scene loads, gets a Hitpoints component set to 99, and
 * creates and tags a HUD from Resources if none is tagged. Update counts down the invincibility
 * timer and restarts the game once HP reaches zero or below. enemyHit ignores damage while that
 * timer runs and restarts it after each landed hit; Hurt adds a blood splatter and deals a fixed
 * 25.
 */
using UnityEngine;

[System.Serializable]
public class PlayerController : MonoBehaviour {
	[System.NonSerialized]
	public static GameObject player;

	public Hitpoints hitpoints;
	public float timeLimit = 30.0f;
	public float invincibilityDuration = 1.0f;
	private float invincibility;

	[System.NonSerialized]
	public string item = "?";

	[System.NonSerialized]
	public float dexterity = 0.0f;
	[System.NonSerialized]
	public float strength = 0.0f;
	[System.NonSerialized]
	public float lore = 0.0f;
	[System.NonSerialized]
	public float stress = 0.0f;
	[System.NonSerialized]
	public float tired = 0.0f;

	public Quest activeQuest;

	public virtual void Awake ()
	{
		DontDestroyOnLoad(gameObject);

		hitpoints = gameObject.AddComponent(typeof(Hitpoints)) as Hitpoints;
		hitpoints.setHP(99);

		// look for "HUD" object
		GameObject hud = GameObject.FindWithTag("HUD");
		if (!hud) {
			hud = Instantiate(Resources.Load("HUD")) as GameObject;
			hud.tag = "HUD";
		}
	}

	// this is called every time a new level with a player is loaded. reset/repair any collisions in it
	public virtual void fixCollision ()
	{
	}

	public virtual void OnLevelWasLoaded(int level) {
		fixCollision();
	}

	/// <summary>
	/// Destroys the shared player object and clears the static reference.
	/// </summary>
	public static void Reset () {
		Destroy(player);
		player = null;
	}

	public virtual void Update () {
		if (invincibility > 0)
			invincibility -= Time.deltaTime;
		if (hitpoints.currentHP <= 0) {
			Debug.Log("I AM DEAD");
			Game.Restart();
		}

	}

	public virtual void enemyHit(float damage) {
		if (invincibility > 0)
			return;
		hitpoints.currentHP -= damage;
		// With invincibilityDuration 1.0, further hits within the next second deal no damage.
		invincibility = invincibilityDuration;
		gameObject.animation.Play();
	}

	public virtual void Hurt(GameObject obj) {
		Debug.Log("OUCH!!");
		Splat.bloodSplatter(gameObject.transform.position);
		enemyHit(25);
	}

	public virtual void OnCollisionEnter (Collision hit) {
		if (hit.gameObject == gameObject)
			Debug.Log("SELF HIT");
	}

	public virtual void OnParticleCollision () {
	}
}
