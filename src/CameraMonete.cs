/*
 * Frames three coins with an orthographic camera and draws a goal line between two of them. Each
 * LateUpdate stretches a trigger and a line renderer between moneteGoal[0] and moneteGoal[1]. It
 * also sizes the view from the largest pairwise coin distance and centres the camera on the coins'
 * bounding box. TagliaTraguardo moves the first end of the goal line to a given coin. monete needs
 * at least three entries and moneteGoal at least two.
 */
using UnityEngine;

public class CameraMonete : MonoBehaviour
{
    public Transform[] monete;
    public Transform cam;
    public Camera myCam;
    public LineRenderer linea;
    public Transform trigger;
    public BoxCollider2D triggerCollider;
    public Transform[] moneteGoal;
    private Vector3 baricentro;
    public float distanza;
    public AudioClip suonoVittoria;

    private void Start()
    {
        // The goal line starts between coins 1 and 2.
        moneteGoal[0] = monete[1];
        moneteGoal[1] = monete[2];
    }

    private void LateUpdate()
    {
        trigger.position = moneteGoal[0].position + Vector3.forward;
        // Points the trigger's forward axis from the first goal coin to the second; the z scale
        // below stretches it to their distance.
        trigger.rotation = Quaternion.LookRotation((moneteGoal[1].position + Vector3.forward - (moneteGoal[0].position + Vector3.forward)).normalized, Vector3.left);
        trigger.localScale = new Vector3(1.0f, 1.0f, (moneteGoal[1].position - moneteGoal[0].position).magnitude);
        linea.SetPosition(0, moneteGoal[0].position + Vector3.forward);
        linea.SetPosition(1, moneteGoal[1].position + Vector3.forward);
        // Tiles the texture twice per unit of length, so a 3-unit line repeats it 6 times.
        linea.material.SetTextureScale("_MainTex", new Vector2((Vector3.Distance(moneteGoal[1].position, moneteGoal[0].position))*2.0f, 1));
        baricentro = new Vector3((monete[0].position.x + monete[1].position.x) / 2.0f, (monete[0].position.y + monete[1].position.y) / 2.0f, -10);
        baricentro = new Vector3((baricentro.x + monete[2].position.x) / 2.0f, (baricentro.y + monete[2].position.y) / 2.0f, -10);

        distanza = (monete[0].position - monete[1].position).magnitude;
        if ((monete[0].position - monete[2].position).magnitude > distanza)
            distanza = (monete[0].position - monete[2].position).magnitude;
        if ((monete[1].position - monete[2].position).magnitude > distanza)
            distanza = (monete[1].position - monete[2].position).magnitude;
        // The largest of the three coin distances is clamped: 3 gives size 5 and 20 gives 15.
        myCam.orthographicSize = Mathf.Clamp(distanza, 5, 15);
        cam.position = FindCentroid();
    }

    Vector3 FindCentroid()
    {
        Vector3 centroid;

        Vector3 low = monete[0].position;
        Vector3 high = monete[0].position;

        for (int i = 1; i < monete.Length; i++)
        {
            Vector3 temp = monete[i].position;
            if (temp.x < low.x)
            {
                low.x = temp.x;
            }
            if (temp.x > high.x)
            {
                high.x = temp.x;
            }
            if (temp.y < low.y)
            {
                low.y = temp.y;
            }
            if (temp.y > high.y)
            {
                high.y = temp.y;
            }
            if (temp.z < low.z)
            {
                low.z = temp.z;
            }
            if (temp.z > high.z)
            {
                high.z = temp.z;
            }
        }

        // Midpoint of the bounding box, not the mean: coins at x 0, 4 and 10 give x 5.
        centroid = low + 0.5f * (high - low);
        centroid.z = -10;
        return centroid;
    }

    public void TagliaTraguardo(int index)
    {
        // Skips the coin that is already the other end, so this call cannot collapse the line onto
        // one coin.
        if(moneteGoal[1] != monete[index])
        {
            moneteGoal[0]  = monete[index];
        }
    }
}
