/*
 * Orients a camera rig from device sensors. At start the pivot is tilted from the accelerometer
 * and, when the compass is used, turned to the magnetic heading once readings settle. After that
 * it is rotated each frame by gyroscope rates, or, without a gyro or compass, aimed each frame
 * from smoothed acceleration alone. Start is a coroutine spanning many frames, and Update skips
 * gyro rotation until bussolaOttenuta is set whenever the compass is in use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraGyroController : MonoBehaviour
{
    public Transform pernoCamera;
    public Transform telecameraTrans;
    public float sensibilita = 60.0f;
    public float smoothnessAccelerazione = 5.0f;
    public float sensibilitaToccoRuotaVisuale = 10000.0f;

    [Header("Per i telefoni più vecchi o per non chiedere autorizzazioni")]
    public bool useOnlyAccelerometer;

    [Header("Mondo orientato sempre nella stessa direzione")]
    public bool useCompass = true;

    [Header("Accelerometro")]
    public Vector3 accelerazione;
    Vector3 accelerazioneSmooth;

    public float rotazioneYaw;

    Vector3 deltaAccelerazione;
    Vector3 deltaAccelerazioneSmooth;

    /// <summary>
    /// -999 marks that no heading has been read yet; Start loops until the compass reports another
    /// value.
    /// </summary>
    float bussola = -999;
    bool hasBussola;
    bool bussolaOttenuta;
    float secondiStabilizzazioneBussola = 1.5f;
    float timerStabilizzazioneBussola;
    /// <summary>
    /// Largest heading change between consecutive frames, in degrees, that does not restart the
    /// settling timer.
    /// </summary>
    float erroreGradiAllowed = 45.0f;

    bool hasGyro;
    bool pitchIniziale;


    float deltaTime;

    private int initialOrientationX;
    private int initialOrientationY;
    private int initialOrientationZ;

    IEnumerator Start()
    {
        Input.compass.enabled = true;
        // Reads back whether enabling the compass took effect.
        hasBussola = Input.compass.enabled;
        Input.gyro.enabled = true;
        hasGyro = SystemInfo.supportsGyroscope;

        // Missing either sensor forces the accelerometer-only path, overriding the inspector
        // value.
        if(!hasBussola || !hasGyro)
        {
            useOnlyAccelerometer = true;
        }

        if (hasGyro)
        {
            initialOrientationX = (int)Input.gyro.rotationRateUnbiased.x;
            initialOrientationY = (int)Input.gyro.rotationRateUnbiased.y;
            initialOrientationZ = (int)(-Input.gyro.rotationRateUnbiased.z);
        }

        // Waits one frame before reading the compass.
        yield return null;

        if(!useOnlyAccelerometer)
        {
            if(hasBussola && useCompass)
            {
                while (bussola == -999) 
                {
                    bussola = Input.compass.magneticHeading;
                    yield return null;
                }

                // The heading must stay within erroreGradiAllowed of the previous frame's value
                // for secondiStabilizzazioneBussola seconds in a row; readings of 10 then 70
                // differ by 60, which resets the timer to zero.
                while(timerStabilizzazioneBussola < secondiStabilizzazioneBussola)
                {
                    if(Mathf.Abs(bussola - Input.compass.magneticHeading) > erroreGradiAllowed)
                    {
                        timerStabilizzazioneBussola = 0;
                    }
                    Debug.Log("Differenza " + Mathf.Abs(bussola - Input.compass.magneticHeading));
                    Debug.Log("Stabilizzazione: " + timerStabilizzazioneBussola);
                    timerStabilizzazioneBussola += Time.deltaTime;
                    bussola = Input.compass.magneticHeading;

                    yield return null;
                }

                // Pitch from gravity: an acceleration z of -1 gives -1 * -90 = 90 degrees, and z
                // of 0 gives 0.
                pernoCamera.eulerAngles = new Vector3(Input.acceleration.z * -90.0f, pernoCamera.eulerAngles.y, pernoCamera.eulerAngles.z);

                Debug.Log("Bussola calibrata!");
                bussolaOttenuta = true;

                pernoCamera.eulerAngles = new Vector3(pernoCamera.eulerAngles.x, Input.compass.magneticHeading, pernoCamera.eulerAngles.z);

            }
            else
            {
                pernoCamera.eulerAngles = new Vector3(Input.acceleration.z * -90.0f, pernoCamera.eulerAngles.y, pernoCamera.eulerAngles.z);
            }
        }
        else
        {
            pernoCamera.eulerAngles = new Vector3(Input.acceleration.z * -90.0f, pernoCamera.eulerAngles.y, pernoCamera.eulerAngles.z);
        }
    }
	
	void Update ()
    {
        deltaTime = Time.deltaTime;

        deltaAccelerazione = Input.acceleration - accelerazione;
        // accelerazione keeps this frame's reading so the next frame can form its delta.
        accelerazione = Input.acceleration;
        // Lerp factor is deltaTime times smoothnessAccelerazione: at 60 fps with 5 it is about
        // 0.083, so each frame moves roughly 8% toward the new reading.
        deltaAccelerazioneSmooth = Vector3.Lerp(deltaAccelerazioneSmooth, deltaAccelerazione, Time.deltaTime * smoothnessAccelerazione);
        accelerazioneSmooth = Vector3.Lerp(accelerazioneSmooth, accelerazione, Time.deltaTime * smoothnessAccelerazione);

        if(useOnlyAccelerometer)
        {
            // Builds a look direction from smoothed gravity, turns it by rotazioneYaw about world
            // up, and uses the sign of smoothed y to choose up or down as the up vector.
            Vector3 target = new Vector3(0, accelerazioneSmooth.z, accelerazioneSmooth.y);
            target = target.normalized;
            target = Quaternion.AngleAxis(rotazioneYaw, Vector3.up) * target;

            pernoCamera.LookAt(target, accelerazioneSmooth.y < 0 ? Vector3.up : -Vector3.up);

            // Roll follows smoothed x at -90 degrees per unit of acceleration.
            telecameraTrans.localEulerAngles = new Vector3(telecameraTrans.localEulerAngles.x, telecameraTrans.localEulerAngles.y, accelerazioneSmooth.x * -90.0f);
        }
        else
        {
            if(!useCompass || (useCompass && bussolaOttenuta))
            {
                // Rotates incrementally by the unbiased gyro rate times deltaTime times
                // sensibilita, plus the integer offsets captured in Start, which are added every
                // frame.
                pernoCamera.Rotate(initialOrientationX - Input.gyro.rotationRateUnbiased.x * deltaTime * sensibilita, initialOrientationY - Input.gyro.rotationRateUnbiased.y * deltaTime * sensibilita, initialOrientationZ + Input.gyro.rotationRateUnbiased.z * deltaTime * sensibilita);
            }
        }


    }
}
