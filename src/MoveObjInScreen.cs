/*
 * Drifts the object across the screen and bounces it off the edges. Tile hides its second child
 * and collider, plays a particle burst, and brings both back after 80 seconds.
 */
using UnityEngine;
using System.Collections;

public class MoveObjInScreen : MonoBehaviour {
    public float Speed;
    public Camera mainCamera;
    public Vector3 Direct;
    public Vector2 screen;
    public ParticleSystem particle;
	// Use this for initialization
	void Start () {
        screen = new Vector2(Screen.width, Screen.height);
	}

    public void Tile()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        GetComponent<BoxCollider2D>().enabled = false;
        particle.Play();
        StartCoroutine(ShowCloud());
    }

    IEnumerator ShowCloud()
    {
        yield return new WaitForSeconds(80f);
        transform.GetChild(1).gameObject.SetActive(true);
        GetComponent<BoxCollider2D>().enabled = true;
    }
	// Update is called once per frame
	void Update () {
        // Actual speed scales with the length of Direct, not just Speed.
        transform.localPosition += Direct * Speed * Time.deltaTime;
        Vector3 screenPos = mainCamera.WorldToScreenPoint(transform.position);
        // Past an edge, that axis gets a fresh random component between 0.2 and 1 pointing back
        // inside, so the path changes on each bounce.
        if (screenPos.x < 0)
            Direct.x = Random.Range(0.2f,1f);
        if (screenPos.x > Screen.width)
            Direct.x = -Random.Range(0.2f, 1f);
        if (screenPos.y<0)
            Direct.y = Random.Range(0.2f, 1f);
        if (screenPos.y > Screen.height)
            Direct.y = -Random.Range(0.2f, 1f);
	}
}
