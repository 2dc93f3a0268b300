/*
 * Scatters a set of envelope objects at random points inside the box marked by four boundary
 * transforms, and makes the last one from a second prefab list. A kinematic copy of that last
 * envelope sits at a fixed spot as the one to find. The spawned array goes to the shake component.
 * Trovato plays a sound and calls Reset, whose coroutine shows a blocking object and waits one
 * realtime second. It then replaces only the last envelope and its copy, and scatters the others
 * again with zero velocity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnvelopeController : MonoBehaviour
{
    public GameObject[] listaBustePrefab;
    public GameObject[] listaBusteCuorePrefab;
    public GameObject[] listaBusteObj;
    public int bustaScelta;

    public Transform limiteSu;
    public Transform limiteGiu;
    public Transform limiteDx;
    public Transform limiteSx;

    public int busteDaCreare;

    public GameObject cuore;

    public Transform postoLetteraDaCercare;
    GameObject letteraDaCercare;

    public Shake shakeScript;

    public AudioClip suonoTrovato;
    public AudioClip suonoShake;

    public Transform container;

    public GameObject bloccoIsResetting;
    // Start is called before the first frame update
    void Start()
    {
        Crea();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Grows by 0.005 per spawned envelope so each one sits at its own depth; with busteDaCreare =
    /// 4 it takes 0.005, 0.010, 0.015, 0.020. It is never reset, so ResetCoroutine reuses the last
    /// envelope's depth for the replacement.
    /// </summary>
    float z = 0f;
    void Crea()
    {
        // One index is used both for the envelope hidden in the pile and for its display copy, so
        // the two always match.
        bustaScelta = Random.Range(0, listaBusteCuorePrefab.Length);

        listaBusteObj = new GameObject[busteDaCreare];
        for (int i = 0; i < busteDaCreare; i++)
        {
            int indicePrefab = Random.Range(0, listaBustePrefab.Length);
            z += 0.005f;
            Vector3 posizioneCasuale = new Vector3(Random.Range(limiteSx.position.x, limiteDx.position.x), Random.Range(limiteGiu.position.y, limiteSu.position.y), z);
            Quaternion rotazioneCasuale = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
            // Only the final index gets the special prefab; with busteDaCreare = 1 the pile holds
            // just that one.
            if(i != busteDaCreare - 1)
            {
                listaBusteObj[i] = Instantiate(listaBustePrefab[indicePrefab], posizioneCasuale, rotazioneCasuale);
            }
            else
            {
                listaBusteObj[i] = Instantiate(listaBusteCuorePrefab[bustaScelta], posizioneCasuale, rotazioneCasuale);
                letteraDaCercare = Instantiate(listaBusteCuorePrefab[bustaScelta], postoLetteraDaCercare.position, Quaternion.identity);
                // Kinematic, so physics leaves the display copy where it was placed.
                letteraDaCercare.GetComponent<Rigidbody>().isKinematic = true;
                letteraDaCercare.transform.SetParent(postoLetteraDaCercare);
            }

            listaBusteObj[i].transform.SetParent(container);
        }

        shakeScript.SetRigidbody(listaBusteObj);

        // The source objects are deactivated only after all copies are made. Copies made later
        // from them start inactive, which is why ResetCoroutine activates its new objects itself.
        for(int i = 0; i < listaBustePrefab.Length; i ++)
        {
            listaBustePrefab[i].SetActive(false);
        }
        for (int i = 0; i < listaBusteCuorePrefab.Length; i++)
        {
            listaBusteCuorePrefab[i].SetActive(false);
        }
    }

    public void Reset()
    {
        StartCoroutine(ResetCoroutine());
    }

    IEnumerator ResetCoroutine()
    {
        bloccoIsResetting.SetActive(true);
        // Realtime wait, so the pause still ends when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1f);

        Destroy(listaBusteObj[listaBusteObj.Length - 1]);
        Destroy(letteraDaCercare);

        bustaScelta = Random.Range(0, listaBusteCuorePrefab.Length);
        Vector3 posizioneCasuale = new Vector3(Random.Range(limiteSx.position.x, limiteDx.position.x), Random.Range(limiteGiu.position.y, limiteSu.position.y), z);
        Quaternion rotazioneCasuale = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
        listaBusteObj[listaBusteObj.Length - 1] = Instantiate(listaBusteCuorePrefab[bustaScelta], posizioneCasuale, rotazioneCasuale);
        listaBusteObj[listaBusteObj.Length - 1].transform.SetParent(container);
        letteraDaCercare = Instantiate(listaBusteCuorePrefab[bustaScelta], postoLetteraDaCercare.position, Quaternion.identity);
        letteraDaCercare.GetComponent<Rigidbody>().isKinematic = true;
        letteraDaCercare.transform.SetParent(postoLetteraDaCercare);
        letteraDaCercare.SetActive(true);
        listaBusteObj[listaBusteObj.Length - 1].SetActive(true);

        // Stops before the last index, which was just replaced above.
        for (int i = 0; i < listaBusteObj.Length - 1; i++)
        {
            // The existing z is kept, so the envelopes keep their depth order after reshuffling.
            listaBusteObj[i].transform.position = new Vector3(Random.Range(limiteSx.position.x, limiteDx.position.x), Random.Range(limiteGiu.position.y, limiteSu.position.y), listaBusteObj[i].transform.position.z);
            Rigidbody rigid = listaBusteObj[i].GetComponent<Rigidbody>();
            rigid.angularVelocity = Vector3.zero;
            rigid.velocity = Vector3.zero;
        }
        // Passed again because the last element is now a new object.
        shakeScript.SetRigidbody(listaBusteObj);
        bloccoIsResetting.SetActive(false);
    }

    public void Trovato()
    {
        Debug.Log("Trovato!");
        Singleton<GestoreSuoni>.Instance.Play(suonoTrovato, 1f, 0f, 1f, (int)GestoreSuoni.Canale.SoundFx, false);
        Reset();
    }

    public void RumoreShake()
    {
        Singleton<GestoreSuoni>.Instance.Play(suonoShake, 1f, 0.1f, 0.5f, (int)GestoreSuoni.Canale.Evento, true);
    }

}
