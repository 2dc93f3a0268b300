/*
 * Runs a lawn-mowing game. At start it fills a rectangle with grass blades across several frames,
 * then moves the camera into place. Muovi puts the shears on the touch, and the mower body follows
 * and turns toward them each frame. Emetti is called for each cut: it adds to the score, raises
 * the pitch and starts vibration. When filiTagliati reaches the blade count, the lawn regrows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TagliaErba : MonoBehaviour
{
    public Transform cesoie, mesh;
    public float damping;
    public GameObject prefab;
    public Transform containerFili;
    public Transform angoloAltoSx, angoloBassoDx;
    public float gapTraRighe, distanzaTraFili;
    public GameObject[] fili;
    public int filiTagliati;
    public Transform[] ruote;
    public ParticleSystem particelleErba;
    public AudioSource altoparlante;
    public float volumeMinimo, volumeMassimo;
    int numeroFili;
    public TextMesh scrittaPunti;
    Controller controller;
    float metriTagliati, intervalloUpdateScritta = 1;
    float timerUpdateScritta;
    public bool inizializzato;
    public Transform posizioneCameraFinale, posizioneCameraIniziale, telecamera;
    private void Start()
    {
        telecamera.position = posizioneCameraIniziale.position;
        controller = Singleton<Controller>.Instance;
        GeneraPrato();
    }

    [ContextMenu("GeneraPrato")]
    public void GeneraPrato()
    {
        StartCoroutine(GeneraPratoCoroutine());
    }

    IEnumerator GeneraPratoCoroutine()
    {
        numeroFili = 0;
        // A first pass counts the blades so the array can be sized. The second pass uses the same
        // bounds, so the two counts match.
        for (float z = angoloAltoSx.position.z; z > angoloBassoDx.position.z; z -= gapTraRighe)
        {
            for (float x = angoloAltoSx.position.x; x < angoloBassoDx.position.x; x += distanzaTraFili)
            {
                numeroFili++;
            }
        }
        int indice = 0;
        fili = new GameObject[numeroFili];
        for (float z = angoloAltoSx.position.z; z > angoloBassoDx.position.z; z -= gapTraRighe)
        {
            for (float x = angoloAltoSx.position.x; x < angoloBassoDx.position.x; x += distanzaTraFili)
            {
                // Each blade is offset by a random amount up to distanzaTraFili in both x and z,
                // so the rows do not look like a grid.
                fili[indice] = Instantiate(prefab, new Vector3(
                    x + Random.Range(0, distanzaTraFili),
                    containerFili.position.y,
                    z + Random.Range(0, distanzaTraFili)), Quaternion.identity);
                fili[indice].transform.SetParent(containerFili);
                indice++;
                // Yielding every 50 blades spreads the instantiation over frames.
                if (indice % 50 == 0)
                {
                    yield return null;
                }
            }
        }
        LeanTween.move(telecamera.gameObject, posizioneCameraFinale.position, 0.5f);
        // Until this flag is set, Muovi ignores touches, so the shears cannot move over a
        // half-built lawn.
        inizializzato = true;
        yield return null;
    }
    public void Muovi(Tocco tocco)
    {
        if (!inizializzato)
        {
            return;
        }
        Vector3 wPointerPosition = tocco.posizioneWorld;
        cesoie.position = wPointerPosition;
        for (int i = 0; i < ruote.Length; i++)
        {
            // The wheels spin in proportion to how far the touch moved in world space this frame.
            ruote[i].Rotate(Vector3.right, Time.deltaTime * 20000f * tocco.deltaWorld.magnitude, Space.Self);
        }
        // The mower body moves only while it is more than 0.8 units from the shears. Its speed
        // comes from GarvedexFramework.Map of the distance with ranges 0–13 and 0–5, times 10.
        if ((cesoie.position - mesh.position).magnitude > 0.8f)
        {
            mesh.Translate((cesoie.position - mesh.position).normalized * Time.deltaTime * GarvedexFramework.Map(Vector3.Distance(cesoie.position, mesh.position), 0f, 13f, 0f, 5f) * 10, Space.World);            
            altoparlante.volume = volumeMassimo;
        }
    }

    bool isCutting;
    float timerIsCutting, timerVibrazione, deltaTime;
    private void Update()
    {
        deltaTime = Time.deltaTime;
        // Cutting stays active for 0.5 s after the last Emetti, and it calls Vibra every 0.25 s
        // during that time.
        if (isCutting)
        {
            timerIsCutting += deltaTime;
            if (timerIsCutting > 0.5f)
            {
                isCutting = false;
                timerIsCutting = 0;
            }
            timerVibrazione += deltaTime;
            if (timerVibrazione > 0.25f)
            {
                controller.Vibra(3);
                timerVibrazione = 0;
            }
        }
        timerUpdateScritta += deltaTime;
        if (timerUpdateScritta >= intervalloUpdateScritta)
        {
            timerUpdateScritta = 0;
            scrittaPunti.text = ("" + (int)metriTagliati);
        }
        
        // The pitch falls back from the 1.4 set by Emetti at 1 per second, reaching 1 after 0.4 s,
        // and is clamped at 1.
        if (altoparlante.pitch >= 1)
        {
            altoparlante.pitch -= deltaTime;
        }
        if(altoparlante.pitch < 1)
        {
            altoparlante.pitch = 1;
        }
        altoparlante.volume = Mathf.Lerp(altoparlante.volume, volumeMinimo, deltaTime);
        // Within 0.2 units of the shears the body stops turning, which avoids a look direction
        // near zero.
        if ((cesoie.position - mesh.position).magnitude > 0.2f)
        {
            Quaternion toRotation = Quaternion.LookRotation(cesoie.position - mesh.position);
            mesh.rotation = Quaternion.Slerp(mesh.rotation, toRotation, deltaTime * damping * 2);
        }
        if(filiTagliati>=numeroFili)        
        {
            ResetPrato();
        }        
    }

    /// <summary>
    /// The counter is cleared at once so Update does not start another reset on the next frame.
    /// </summary>
    public void ResetPrato()
    {
        filiTagliati = 0;
        StartCoroutine(ResetPratoCoroutine());     
    }
    IEnumerator ResetPratoCoroutine()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        // The grass container drops to y = -1.25, all blades are reactivated, and the container
        // rises back to y = 0 over 1 s.
        containerFili.position = new Vector3(containerFili.position.x, -1.25f, containerFili.position.z);
        for (int i = 0; i < fili.Length; i++)
        {
            fili[i].SetActive(true);
        }
        LeanTween.moveY(containerFili.gameObject, 0, 1f);
    }
    public void Emetti(bool val)
    {
        isCutting = true;
        timerIsCutting = 0;
        particelleErba.Play();
        altoparlante.pitch = 1.4f;
        // Each call adds 0.001, so the displayed integer goes up by 1 every 1000 calls.
        metriTagliati += 0.001f;
    }
}
