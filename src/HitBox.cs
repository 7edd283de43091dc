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
        Collider[] objects = Physics.OverlapSphere (transform.position,0.5f);
	    foreach(Collider ua in objects){
	      Debug.Log("hit " + ua);
	      if(ua.gameObject != transform.parent.gameObject)
	      {
	        ua.gameObject.SendMessage("Hurt",gameObject,SendMessageOptions.DontRequireReceiver);
	        transform.parent.gameObject.SendMessage("AttackConnected",gameObject);
	      }
	    }
    }
}
