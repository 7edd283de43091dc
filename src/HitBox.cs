/*
 * A hit volume under a parent object: place moves it and marks it unfinished for duration seconds,
 * and hurt messages everything within 0.5 units except the parent.
 */
using UnityEngine;
using System.Collections;

public class HitBox : MonoBehaviour
{
	public bool finished;
	public HitBox(){
		finished = true;
	}
    public IEnumerator place(Vector3 p, int duration){
        Debug.Log("hit:" + p);
        transform.localPosition = p;
        finished = false;
        yield return new WaitForSeconds( duration);
        finished = true;
    }
    
    public void hurt(int damage){
        Collider[] colliders = Physics.OverlapSphere (transform.position,0.5f);
	    foreach(Collider hitCollider in colliders){
	      Debug.Log("hit " + hitCollider);
	      if(hitCollider.gameObject != transform.parent.gameObject)
	      {
	        hitCollider.gameObject.SendMessage("Hurt",gameObject,SendMessageOptions.DontRequireReceiver);
	        // Sent once per collider hit without DontRequireReceiver, so the parent needs an
	        // AttackConnected receiver.
	        transform.parent.gameObject.SendMessage("AttackConnected",gameObject);
	      }
	    }
    }
}
