using UnityEngine;
using System;

[Serializable]
public class Attacker : MonoBehaviour{
	
	public HitBox attackArea;
	
	private bool punching=false;
	private SpriteController anim;
	
	public bool attackConnected=false;
	
	private CharacterMotor motor;
	
	//creates a hitbox
	public virtual void Awake(){
		var area=new GameObject("attack area");
		area.transform.parent=transform;
		area.transform.localScale=new Vector3(0.25f,0.25f,0.25f);
		area.AddComponent(typeof(HitBox));
		attackArea=area.GetComponent(typeof(HitBox)) as HitBox;
	}
	
	public virtual void Start(){
		anim=gameObject.GetComponentInChildren(typeof(SpriteController)) as SpriteController;
		motor=gameObject.GetComponent(typeof(CharacterMotor)) as CharacterMotor;
	}
	
	public virtual void Update(){
		ProcessInput();
		Act();
	}
	
	public virtual void ProcessInput()
	{//attack to the front,back,or sides, if able
		if(!punching){
			//gets whether a direction has something for this thing to punch
			Func<Vector3,bool> cast=delegate(Vector3 dir){
				var origin=transform.position;
				RaycastHit hit;
				//find what is one block away with useful radius
				if(Physics.SphereCast(origin,0.75f,dir,out hit,1.6f)){
					var hitObject=hit.collider.gameObject;
					if(hitObject==PlayerController.player)
					{
						return true;
					}			
				}
				return false;
			};
			//for each direction, see if attackable.
			var forward=transform.TransformDirection(Vector3.forward);
			var right=transform.TransformDirection(Vector3.right);
			if(cast(forward)) punch(forward);
			else if(cast(-forward)) punch(-forward);
			else if(cast(right)) punch(right);
			else if(cast(-right)) punch(-right);	
			else if(anim) anim.Play("move");
		}
	}
	
	public virtual void Act()
	{
		if(!anim) return;
		var finished=anim.finished;
		if(punching)
		{
			if(finished)
			{
				attackArea.hurt(0);
				punching=false;
			}
		}
	}
	
	public virtual void punch(Vector3 dir)
	{
		//when certain point of animation reached, active hitbox 
		var len=0.5f;
		punching=true;
		attackArea.StartCoroutine(attackArea.place(dir*1.6f,(int)len));
		if(anim) anim.Play("attack");
	}
	
	public virtual void AttackConnected(GameObject attack){ attackConnected=true; }//because punching won't connect from the stand point. there's no code in punching to detect this
}
