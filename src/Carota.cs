/*
 * Runs a carrot-slicing game. Each accepted Affetta call releases the next carrot piece with a
 * random push, plays feedback and nudges the camera forward. When all but the last piece are
 * released, the carrot is scored, moved out and replaced by a fresh prefab instance. canSlice
 * blocks input during the swap, and isSlicing limits cuts to one per 0.1 s of real time.
 * scriptCarota must point at the current carrot's pieces, and RigeneraCoroutine updates it after
 * instantiating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Carota : MonoBehaviour
{
    public bool isSlicing;
    public AudioClip suonoTaglio;
    public Animation animazione;
    public int tagli;
    public Transform telecamera;
    Vector3 posizioneIniziale;
    public bool canSlice;

    public GameObject prefabCarota;
    public Transform posizioneCarotaSeduta;
    public Transform posizioneCarotaEntra;
    public Transform posizioneCarotaEsce;

    public GameObject carota;
    public CarotaPezzi scriptCarota;

    public TextMesh scrittaPunti;
    public int punti;


    private void Start()
    {
        posizioneIniziale = telecamera.position;
    }

    private void Update()
    {
 
    }

    public void Affetta()
    {
        if(!canSlice)
        {
            return;
        }
        if(!isSlicing)
        {
            StartCoroutine(AffettaCoroutine());
        }
    }

    IEnumerator AffettaCoroutine()
    {
        isSlicing = true;
        Singleton<Controller>.Instance.Vibra(10);
        Singleton<GestoreSuoni>.Instance.Play(suonoTaglio, 1.0f, 0.03f, 1.0f, (int)GestoreSuoni.Canale.SoundFx, false);
        animazione.Stop();
        animazione.Play();
        // tagli indexes the next piece still held kinematic in the carrot.
        scriptCarota.pezziCarota[tagli].isKinematic = false;
        scriptCarota.pezziCarota[tagli].velocity = new Vector3(Random.Range(-4.0f, 4.0f), Random.Range(0.0f, 4.0f), 0.0f);
        tagli++;
        // With 6 pieces, regeneration starts after the fifth cut and the sixth piece stays
        // attached.
        if(tagli >= scriptCarota.pezziCarota.Length - 1)
        {
            Rigenera();
        }
        // Realtime waits are unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(0.1f);
        LeanTween.moveZ(telecamera.gameObject, telecamera.position.z + 0.62f, 0.1f);
        isSlicing = false;
    }

    void Rigenera()
    {
        StartCoroutine(RigeneraCoroutine());
    }

    IEnumerator RigeneraCoroutine()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        tagli = 0;
        canSlice = false;
        punti++;
        scrittaPunti.text = punti.ToString();
        // Cancels pending camera tweens from earlier cuts before returning the camera to its
        // starting z.
        LeanTween.cancel(telecamera.gameObject);
        LeanTween.moveZ(telecamera.gameObject, posizioneIniziale.z, 0.5f);
        LeanTween.move(carota, posizioneCarotaEsce, 0.5f);
        LeanTween.scale(carota, Vector3.zero, 0.5f);
        for(int i = 0; i < scriptCarota.pezziCarota.Length; i++)
        {
            // Freezes all pieces and turns off their colliders while the old carrot moves out and
            // shrinks.
            scriptCarota.pezziCarota[i].GetComponent<Rigidbody>().isKinematic = true;
            scriptCarota.pezziCarota[i].GetComponent<MeshCollider>().enabled = false;
        }
        yield return new WaitForSecondsRealtime(0.5f);
        Destroy(carota);
        carota = Instantiate(prefabCarota, posizioneCarotaEntra.position, Quaternion.Euler(0, 180, 0));
        carota.transform.SetParent(this.transform);
        scriptCarota = carota.gameObject.GetComponent<CarotaPezzi>();
        carota.SetActive(true);
        LeanTween.move(carota, posizioneCarotaSeduta, 0.3f);
        yield return new WaitForSecondsRealtime(0.3f);
        // Slicing resumes only once the new carrot has reached its seat.
        canSlice = true;
    }

    public void Shake()
    {
        for (int i = 0; i < scriptCarota.pezziCarota.Length; i++)
        {
            scriptCarota.pezziCarota[i].GetComponent<Rigidbody>().velocity = new Vector3(Random.Range(-8.0f, 8.0f), Random.Range(-8.0f, 8.0f), Random.Range(-8.0f, 8.0f));
        }
    }
}
