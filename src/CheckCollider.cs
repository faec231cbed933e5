/*
 * Each frame, finds the colliders under this object's position and, if one of them belongs to an
 * object in check, fires HoverEvent once.
 */
using UnityEngine.Events;
using UnityEngine;

public class CheckCollider : MonoBehaviour {
    public BoxCollider2D[] check;

    public UnityEvent HoverEvent;//悬停后一定会触发的事件

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        Collider2D[] colliders = null;
        colliders = Physics2D.OverlapPointAll(transform.position);
        // At least two colliders must overlap, so one match with nothing else under the point does
        // not trigger.
        if (colliders.Length > 1)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = 0; j < check.Length; j++)
                {
                    if (colliders[i].gameObject.Equals(check[j].gameObject))
                    {
                        if (HoverEvent != null)
                        {
                            HoverEvent.Invoke();
                            // Setting the event to null makes later frames skip it, so it fires
                            // only once.
                            HoverEvent = null;
                        }
                        break;
                    }
                }
            }
        }
    }
}
