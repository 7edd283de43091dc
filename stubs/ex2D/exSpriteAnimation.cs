// Stands in for ex2D's sprite animation: exSpriteAnimClip (a clip asset), exSpriteAnimState (a clip's playing state)
// and exSpriteAnimation (the component that plays clips by name; frames are not drawn).
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimClip : UnityEngine.Object
{
	public WrapMode wrapMode = WrapMode.Once;
	public float length = 1.0f;
}

public class exSpriteAnimState
{
	public string name;
	public exSpriteAnimClip clip;
	public WrapMode wrapMode;
	public float length;
	public float time;

	public exSpriteAnimState(exSpriteAnimClip clip)
	{
		this.clip = clip;
		name = clip.name;
		wrapMode = clip.wrapMode;
		length = clip.length;
	}
}

public class exSpriteAnimation : MonoBehaviour
{
	private Dictionary<string, exSpriteAnimState> states = new Dictionary<string, exSpriteAnimState>();
	private exSpriteAnimState current;
	private bool playing;

	// A second clip of one name throws.
	public exSpriteAnimState AddAnimation(exSpriteAnimClip clip)
	{
		exSpriteAnimState state = new exSpriteAnimState(clip);
		states.Add(state.name, state);
		return state;
	}

	// Starts the added clip of that name from its beginning.
	public void Play(string name)
	{
		exSpriteAnimState state;
		if (!states.TryGetValue(name, out state)) return;
		current = state;
		current.time = 0;
		playing = true;
	}

	public void Stop()
	{
		current = null;
		playing = false;
	}

	// "" asks whether any clip is playing.
	public bool IsPlaying(string name)
	{
		return enabled && playing && current != null && (name == "" || current.name == name);
	}

	public exSpriteAnimState GetCurrentAnimation()
	{
		return current;
	}

	// Each frame the playing clip advances; a Once clip stops when its length has passed.
	void Update()
	{
		if (!playing || current == null) return;
		current.time += Time.deltaTime;
		if (current.wrapMode == WrapMode.Once && current.time >= current.length) Stop();
	}
}
