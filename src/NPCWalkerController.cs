/*
 * An NPC that picks a random sprite set and then alternates between standing and moving coroutines
 * driven by its NavMeshAgent. While moving, it slows down near the player and shows a floating
 * name badge while the player is nearby. When the player interacts, it offers a "talk" option;
 * talking offers, tracks or checks a quest through speech bubbles, whose reply index comes back
 * through ReplyHandler into questReply or questComplete. locomotionState holds the name of the
 * coroutine to run next, and Stand and Move each switch it when they finish normally. Memorable
 * NPCs are handed to NPCManager when destroyed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NPCWalkerController : OverheadInputController
{
	public float facing = 1;
	public string characterName;
	public bool memorable;
	[System.NonSerialized]
	public Quest quest;
	public GameObject startDoor;
	public Vector3 realGoal;

	private SpriteController anim;
	public NavMeshAgent agent;
	private string locomotionState = "Locomotion_Stand";
	private GameObject nameBadge;

	public override void Awake() {
		base.Awake();
		pushPower = 0.5f;
		anim = gameObject.GetComponentInChildren(typeof(SpriteController)) as SpriteController;
	}

	/// <summary>
	/// Runs each locomotion state by name as a nested coroutine and waits for it to end before
	/// starting whichever name it left in locomotionState. Without a NavMeshAgent it logs an error
	/// and stops, so the NPC never moves. The active flag is only checked between states.
	/// </summary>
	public virtual IEnumerator Start()
	{
		string[] charTypes = { "bandit", "bandit2", "magician", "shopkeeper", "monk" };
		anim.LoadAnimations(charTypes[Random.Range(0, charTypes.Length)]);
		agent = GetComponent("NavMeshAgent") as NavMeshAgent;
		if (!agent) {
			Debug.LogError("NPC Walker needs a NavMeshAgent!", gameObject);
			yield break;
		}
		agent.updateRotation = false;
		while (gameObject.active) {
			yield return StartCoroutine(locomotionState);
		}
	}

	/// <summary>
	/// Polls every 0.25 seconds until the agent reports a nonzero remaining distance, meaning a
	/// destination has been set, then hands over to Move.
	/// </summary>
	public virtual IEnumerator Locomotion_Stand()
	{
		while (true) {
			yield return new WaitForSeconds(0.25f);
			if (agent.remainingDistance != 0) {
				break;
			}
		}
		locomotionState = "Locomotion_Move";
	}

	public virtual IEnumerator Locomotion_Move()
	{
		anim.Play("move");
		while (true)
		{
			yield return new WaitForSeconds(0.25f);
			// Leaving here does not change locomotionState, so Start runs Move again once the link
			// check ends the state.
			if (agent.isOnOffMeshLink)
				yield break;

			float playerDistance = Vector3.Distance(transform.position, PlayerController.player.transform.position);
			// Within 2 units speed scales with distance, with a floor of 0.55: at 1 unit the speed
			// is 0.5, raised to 0.55; at 2 units it is 1.0. Past 2 units it jumps to 3.5.
			float speed = (playerDistance <= 2) ? (playerDistance / 2) : 3.5f;
			speed = Mathf.Max(0.55f, speed);
			agent.speed = speed;

			if (playerDistance < 7.5f) {
				// The null check creates the badge once per approach; it is parented to the NPC so
				// it follows it, and it is destroyed again beyond 7.5 units.
				if (!nameBadge) {
					nameBadge = new GameObject("name badge");
					nameBadge.transform.Rotate(new Vector3(90, 0, 0));
					nameBadge.transform.localScale = new Vector3(0.03f, 0.03f, 0.03f);
					nameBadge.transform.position = transform.position + new Vector3(-1.5f, 0, 1);
					nameBadge.transform.parent = transform;
					exSpriteFont spriteFont = nameBadge.AddComponent(typeof(exSpriteFont)) as exSpriteFont;
					spriteFont.fontInfo = Resources.Load("Krungthep") as exBitmapFont;
					spriteFont.text = characterName;
				}
			} else if (nameBadge) {
				Destroy(nameBadge);
				nameBadge = null;
			}

			// Arrival ends the loop, stops the agent and returns to Stand.
			if (agent.remainingDistance <= agent.stoppingDistance)
				break;
		}
		agent.Stop();
		locomotionState = "Locomotion_Stand";
	}


	/// <summary>
	/// memorable is set when a quest is accepted, so only such NPCs reach NPCManager.AddNPC.
	/// </summary>
	public virtual void OnDestroy() {
		if (memorable)
			NPCManager.AddNPC(this);
	}

	public override void OnCollisionEnter(Collision hit) {
		Rigidbody body = hit.collider.attachedRigidbody;

		// no rigidbody
		if (body == null || body.isKinematic)
			return;
	}

	/// <summary>
	/// A hit only reverses facing.
	/// </summary>
	public virtual void enemyHit(float damage) {
		facing *= -1;
	}

	/// <summary>
	/// Returns zero so the inherited controller gets no input direction; movement comes from the
	/// agent.
	/// </summary>
	public override Vector3 getInputVector() {
		return Vector3.zero;
	}

	public virtual void interact(GameObject sender) {
		sender.SendMessage("AddInteraction", "talk");
	}

	/// <summary>
	/// If this NPC's quest is the active one, it asks for progress and routes the reply to
	/// questComplete. If no quest is active, it creates a quest once, keeps it across talks, and
	/// offers it through questReply. Otherwise it says one of seven random lines.
	/// </summary>
	public virtual void talk(GameObject sender) {
		if (Quest.activeQuest != null && Quest.activeQuest == quest)
			SpeechScript.MakeSpeechBubble(gameObject, "have you found my " + quest.count + " " + quest.itemTarget + "s yet?", new UnityScript.Lang.Array("yes!", "not yet..."), new ReplyHandler(questComplete));
		else if (Quest.activeQuest == null)
		{
			if (quest == null)
				quest = Quest.randomQuest();
			SpeechScript.MakeSpeechBubble(gameObject, "please find me " + quest.count + " " + quest.itemTarget + "s, would you?", new UnityScript.Lang.Array("OK!", "hell no!"), new ReplyHandler(questReply));
		}
		else
			SpeechScript.MakeSpeechBubble(gameObject, new string[] { "it's dangerous in the caves!", "I'm late! I'm late!", "I hate my job", "You're not from around here, are you?", "Is this all there is?",
											"Be careful!", "The last person who went into the caves never came out" }[Random.Range(0, 7)]);
	}

	public virtual void questReply(int opt) {
		// Option 0 is the first reply offered, "OK!".
		if (opt == 0) {
			Quest.activeQuest = quest;
			LevelGeneration.fillMap();
			memorable = true;
		}
	}

	public virtual void questComplete(int opt) {
		Inventory inv = PlayerController.player.GetComponent(typeof(Inventory)) as Inventory;
		int numItems = inv.itemCount(quest.itemTarget);
		// With count 5 and 3 items held, the NPC says "you still need 2 more". On success, quest
		// is cleared, so the next offer creates a new one.
		if (numItems >= quest.count) {
			SpeechScript.MakeSpeechBubble(gameObject, "thank you so much!");
			quest.complete();
			quest = null;
		} else {
			Debug.Log("you have " + numItems + " " + quest.itemTarget + "s (out of " + quest.count + ")");
			SpeechScript.MakeSpeechBubble(gameObject, "you still need " + (quest.count - numItems) + " more " + quest.itemTarget + "s");
		}
	}

	public virtual void doNothing(int opt) {
	}

	public virtual void OnDrawGizmosSelected() {
		Gizmos.DrawIcon(agent.destination, "Spawn.png");
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, realGoal);
	}

	/// <summary>
	/// Wraps an Action&lt;int&gt; as a Boo callable, converting the first argument to the reply
	/// index.
	/// </summary>
	private class ReplyHandler : Boo.Lang.ICallable {
		private readonly System.Action<int> handler;

		public ReplyHandler(System.Action<int> handler) {
			this.handler = handler;
		}

		public object Call(object[] args) {
			handler(System.Convert.ToInt32(args[0]));
			return null;
		}
	}
}
