/*
 * Keeps a child sprite facing the way its parent CharacterMotor last moved, loads "attack" and
 * "move" clips for a prefix from Resources, and plays them by name. finished stays false only
 * while a play-once clip started through Play is running.
 */
using UnityEngine;

[System.Serializable]
public class SpriteController : MonoBehaviour{
	public exSpriteAnimation anim;
	public bool finished;
	public string prefix;

	public CharacterMotorMovement movement;
	
	public exSpriteAnimState animState;
	
	[System.NonSerialized]
	public string currentAnimation;
	
	public void Awake(){
		anim = gameObject.GetComponent<exSpriteAnimation>();
		finished=true;
		
		CharacterMotor mover = transform.parent.GetComponent<CharacterMotor>();
		if(mover) movement = mover.movement;
	}
	
	public void Update(){
		if(!anim || !anim.IsPlaying("") || anim.GetCurrentAnimation().wrapMode != WrapMode.Once) finished=true;
		transform.rotation = Quaternion.identity;
		
		//rotate the animation to face the appropriate direction.
		
		if(movement != null){
		// The angle to right is 0 for right, 180 for left, and 90 for both up and down. So right
		// rotates by (90,0,0), left by (270,180,0), and both vertical facings by (90,0,0).
		float angl = Vector3.Angle(movement.facing,Vector3.right);
		
		if(movement.facing.y == 0)
			transform.Rotate(new Vector3(90+angl,angl,0));
		else
			transform.Rotate(new Vector3(angl,angl-90,0));
		}

	}

	public void LoadAnimations(string nom){
		if(!anim)
			anim = gameObject.GetComponent<exSpriteAnimation>();
		prefix = nom;

		foreach(string animationName in new string[] {"attack","move"}){
			string clipPath = "animations/" + prefix + " - " + animationName;
			exSpriteAnimClip clip = Resources.Load(clipPath) as exSpriteAnimClip;
			
			if(clip)
				try{
					anim.AddAnimation(clip);
				}catch(System.Exception){
				}
		}
	}
	
	public void Play(string animation){
		if(!anim) return;
		
		string clipName =  prefix + " - " + animation;
		currentAnimation = animation;
			
		string current = null;
		if(anim.IsPlaying(""))
		current = anim.GetCurrentAnimation().name;
		// Only a different clip restarts playback, so calling Play every frame does not reset the
		// current one.
		if(clipName!=current){
		anim.Play(clipName);
		finished=false;
		}
	}
	
	public void Stop(){
	currentAnimation = null;
	anim.Stop();
	}
}
