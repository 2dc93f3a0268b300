/*
 * Rotates two rig transforms around the world origin from a touch drag passed to Gira.
 */
using UnityEngine;

public class CameraOrbit : MonoBehaviour
{
    public Transform asseY;
    public Transform asseX;
    public float velocitaRotazioneY;
    public float velocitaRotazioneX;

    float ratio;

    void Start()
    {
        ratio = (float)Screen.height / Screen.width;    
    }

    public void Gira(Tocco tocco)
    {
        // Horizontal drag is scaled by screen height over width, 0.5625 on a 1920 by 1080 screen.
        asseX.RotateAround(Vector3.zero, Vector3.up, tocco.delta.x * ratio * velocitaRotazioneY * Time.deltaTime);
        asseY.RotateAround(Vector3.zero, Vector3.right, tocco.delta.y * velocitaRotazioneX * Time.deltaTime);
    }

}
