/*
 * A xylophone bar that, while exactly one finger is down, plays its clip, vibrates and fires a
 * particle burst at the touch point the first time the finger enters its collider.
 */
using UnityEngine;

public class BottoneXilofono : MonoBehaviour {

    public float pitch;
    public AudioClip suono;
    public Collider2D myCollider;
    public GameObject particella;
    /// <summary>
    /// Latch that stops the note from repeating every frame while the finger stays on the bar; it
    /// is cleared when the finger leaves the collider or lifts.
    /// </summary>
    private bool toccato;

	// Update is called once per frame
	void Update ()
    {
		if(Input.touchCount == 1)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Vector3 touchWorldPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                Vector2 touchPosition = new Vector2(touchWorldPosition.x, touchWorldPosition.y);
                if (myCollider == Physics2D.OverlapPoint(touchPosition))
                {
                    if (!toccato)
                    {
                        toccato = true;
                        particella.transform.position = new Vector3(touchPosition.x, touchPosition.y, -2);
                        particella.SetActive(true);
                        particella.GetComponent<ParticleSystem>().Play();
                        Suona();
                    }
                }
                else
                {
                    toccato = false;
                }

                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    toccato = false;
                }
            }
        }
    }

    public void Suona()
    {
        Singleton<Controller>.Instance.Vibra(9);
        // Plays on channel index 0 at volume 0.7.
        Singleton<GestoreSuoni>.Instance.Play(suono, pitch, 0.0f, 0.7f, 0, false);
        // While channel 0 is busy, the same note also plays on channel 1.
        if(Singleton<GestoreSuoni>.Instance.canali[0].isPlaying)
        {
            Singleton<GestoreSuoni>.Instance.Play(suono, pitch, 0.0f, 0.7f,1, false);
        }
    }
}
