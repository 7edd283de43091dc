/*
 * Turns player input into movement, interaction and punches for the inherited motor code. Each
 * Update runs ProcessInput, then Act, then the base Update. ProcessInput sets inputVector, looks
 * for something to interact with and starts a charge or a punch. Act advances the charge and
 * clears lifting and punching once the sprite's clip finishes. The base Update then reads
 * inputVector, jump and run through the overrides below, which all return nothing while
 * Transition.Fading() is true.
 */
using UnityEngine;
using UnityEngine.Internal; 
using System;


[System.Serializable]
public class Charge {
	public bool isCharging;
	public float charge;

	/// <summary>
	/// Counts as charging only after more than 0.25 seconds of charge: at 0.2 seconds this returns
	/// false, at 0.3 true.
	/// </summary>
	public virtual bool charging () {
		bool ret = isCharging;
		if (ret) ret = charge > 0.25f;
		return ret;
	}
	/// <summary>
	/// Runs once per frame from Act, so charge is the number of seconds the flag has stayed set,
	/// and it drops to 0 as soon as the flag clears.
	/// </summary>
	public virtual void build () {
		if (isCharging) charge += Time.deltaTime;
		else charge = 0;
	}
}

[System.Serializable]
public class PlayerInputController : OverheadInputController {
	public HitBox attackArea;
	private UnityScript.Lang.Array availableInteractions;

	private Vector3 inputVector = Vector3.zero;
	private Charge charge;
	
	// state machine
	private bool shielded;
	private bool punching;
	private bool rebounding;
	private bool holding;
	private bool lifting;
	private bool diving;
	private bool crouching;
	private bool wings;
	private bool projectile;
	private bool shield;
	
	private SpriteController anim;

	public PlayerInputController()
	{
	     charge = new Charge();
	}
	
	public override Vector3 getInputVector () {
		return Transition.Fading() ? Vector3.zero : inputVector;
	}
	
	public override bool getInputJump () {
		return Transition.Fading() ? false : Input.GetButton("Jump");
	}
	
	public override bool getInputRun () {
		return Transition.Fading() ? false : Input.GetButton("Fire1");
	}
	
	public virtual bool tryPickup () {
		return false;
	}
	
	/// <summary>
	/// Does not call the base Awake, so motor stays unset here; Update fetches it the first time it
	/// runs.
	/// </summary>
	public override void Awake() {
		GameObject attackObj = new GameObject("attack area");
		attackObj.transform.parent = transform;
		attackObj.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		attackObj.AddComponent(typeof(HitBox));
		attackArea = attackObj.GetComponent(typeof(HitBox)) as HitBox;
	}
	
	public virtual void Start() {
		anim = gameObject.GetComponentInChildren(typeof(SpriteController)) as SpriteController;
		anim.LoadAnimations("grey knight");
	}

	/// <summary>
	/// Input is processed first so that the base Update hands this frame's inputVector to the
	/// motor.
	/// </summary>
	public override void Update ()
	{
		if (!motor) motor = GetComponent(typeof(CharacterMotor)) as CharacterMotor;
		ProcessInput();
		Act();
		base.Update();
	}
	
	public virtual void ProcessInput() {
		if (SpeechScript.activeDialog)
			return;
		if (Input.GetKeyDown("i")) {
			Inventory inv = PlayerController.player.GetComponent(typeof(Inventory)) as Inventory;
			inv.Display();
			return;
		}
		// The list is cleared before "interact" is sent and read right after it, so only
		// AddInteraction calls made while that message runs are counted.
		availableInteractions = null;

		if (Input.GetButtonDown("Fire1")) {
			// Interaction is tried only when nearly still, below 0.5 units per second.
			if (motor.movement.velocity.magnitude < 0.5f) {
				Debug.Log("touchy?");
				// The 2D facing is mapped onto the ground plane: facing (0, 1) gives the ray
				// direction (0, 0, -1).
				Vector3 facingDir = new Vector3(motor.movement.facing.x, 0, -motor.movement.facing.y);
				RaycastHit hit;
				Debug.DrawRay(transform.position, facingDir, Color.magenta, 0.2f);
				// The mask 768+1 sets bits 0, 8 and 9, so the one-unit ray only hits layers 0, 8
				// and 9.
				if (Physics.Raycast(transform.position, facingDir, out hit, 1.0f, 768+1)) {
					GameObject target = hit.collider.gameObject;
					target.SendMessage("interact", gameObject, SendMessageOptions.DontRequireReceiver);
					
					Debug.Log("available actions:"+availableInteractions, target);
					if (availableInteractions != null) {
						if (availableInteractions.length == 1)
							target.SendMessage((string)availableInteractions[0], gameObject, SendMessageOptions.RequireReceiver);
						else if (availableInteractions.length > 1)
						{
							Debug.LogError("NYI. using pickup if it's available");
							string[] cmds = (string[])availableInteractions.ToBuiltin(typeof(string));
							// example: if you pick up a box, it's on the x so the sword seems to "clink" even though you miss the box. so we 
							// prioritize pickup if it's available
							if (System.Array.IndexOf(cmds, "pickup") >= 0)
								target.SendMessage("pickup", gameObject, SendMessageOptions.RequireReceiver);
						}
					} else
						Debug.Log("no interactions");				
				} else
					Debug.Log("nothing to interact with");
			}
		}
		
		float horiz = Input.GetAxis("Horizontal");
		float vert = Input.GetAxis("Vertical");
		inputVector = Vector3.zero;
		// While the button is held for a shielded or counted charge, inputVector stays zero;
		// during a punch on the ground the stick is ignored and the attack clip keeps playing.
		if (!charge.charging () && !shielded) {
			if (!punching || !motor.grounded) {
				if (horiz != 0 || vert != 0) {
					anim.Play("move");
					inputVector.x = horiz;
					inputVector.y = vert;
				} else if (anim.currentAnimation == "move")
					anim.Stop();
			}
		}
		
		if (Input.GetButtonDown("Fire2"))
			if (!holding) {
				if (!tryPickup())
					charge.isCharging = true;
				else
					lifting = true;
			  }
		// With projectile false, the test passes in the same call that set isCharging, so the flag
		// clears and the punch starts at once.
		if (charge.isCharging)
			if (!Input.GetButton("Fire2") || !projectile) {
				charge.isCharging = false;
				if (!projectile) {
					punching = true;
					punch ();
				}
			}
	}
	
	public virtual void AddInteraction(string signature) {
		if (availableInteractions == null)
			availableInteractions = new UnityScript.Lang.Array();
		availableInteractions.Push(signature);
	}
	
	public virtual void Act()
	{
		bool endOfAnimation = anim.finished;

		charge.build ();
		
		// ongoing behaviors
		if (lifting) {
				if (endOfAnimation)
					lifting = false;
		}
		if (punching) {
			if (endOfAnimation) punching = false;
		}
		if (rebounding && motor.grounded)
			rebounding = false;
		// Landing from a dive calls hurt on the attack area once, then ends the dive.
		if (diving && motor.grounded) {
			attackArea.hurt(0);
			diving = false;
		}
	}
	
	// attacks
	public virtual void punch() {
		float hitDuration = 0.5f;
		Vector3 facing = motor.movement.facing;
		// The cast turns 0.5 into 0, so place receives 0; the area is put at the facing mapped
		// onto x and -z, as for interaction.
		attackArea.StartCoroutine_Auto(attackArea.place(new Vector3(facing.x, 0, -facing.y), (int)hitDuration));
		attackArea.hurt(0);
		anim.Play("attack");
	}
	
	public virtual void lowKick() {
		float hitDuration = 0.5f;
		attackArea.StartCoroutine_Auto(attackArea.place(new Vector3(0, -0.45f, 1.20f), (int)hitDuration));
		anim.Play("attack");
	}
	
	public virtual void diveAttack() {
		Debug.Log("dive");
	}
	
	public virtual void AttackConnected(GameObject attack) {
	}
}
