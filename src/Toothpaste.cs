/*
 * Simulates squeezing a toothpaste tube made of sectors, each filled from 0 to 100. Each sector's
 * fill sets a blend shape. Pressing a sector moves its content to the next sector, and content
 * pushed past a full last sector comes out of the tube. As paste comes out, the material cutoffs
 * drop. When almost all of it is out, the camera slides away, the tube is refilled, and the camera
 * slides back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Toothpaste : MonoBehaviour
{
    public SkinnedMeshRenderer mesh;
    public float pastaUscita;
    public float[] settori;
    public Material materialeDentifricio, materialeOmbra;
    public Transform gruppoDentifricio;
    float pastaDentro;
    public Transform telecamera;
    bool isRecharging;
    public AudioClip[] suoni;
    public float velocitaSgonfio = 10;
    
    private void Start()
    {
        materialeDentifricio.SetFloat("_CutOff", 1f);
        materialeOmbra.SetFloat("_Cutoff", 1f);
        // The total capacity assumes every sector starts as full as the first one. Four sectors at
        // 100 give 400.
        pastaDentro = settori[0] * settori.Length;
    }
    private void Update()
    {
        for (int i = 0; i < settori.Length; i++)
        {
            // A full sector (100) gives weight 0, and an empty sector gives weight 100.
            mesh.SetBlendShapeWeight(i, 100 - settori[i]); //impostare in inspector i limiti 0 - 100         
        }   
    }
    /// <summary>
    /// Fills a sector below 100 even if the amount takes it past 100; 99 plus 5 gives 104. A sector
    /// already at 100 or more passes the amount to the next sector, and the last sector passes it
    /// out of the tube.
    /// </summary>
    void GonfiaSettore(int settoreDaGonfiare, float quantita)
    {
        if (settori[settoreDaGonfiare] < 100)
        {
            settori[settoreDaGonfiare] += quantita;
        }
        else
        {
            if (settoreDaGonfiare == settori.Length - 1)
            {
                EsciPasta(quantita);
            }
            else
            {
                GonfiaSettore(settoreDaGonfiare + 1, quantita);
            }
        }
    }
    void EsciPasta(float quantita)
    {
        pastaUscita += quantita;
        // The cutoff is the fraction of paste still inside. With 200 of 400 out, it is 0.5.
        materialeDentifricio.SetFloat("_CutOff", 1-(pastaUscita/pastaDentro));
        materialeOmbra.SetFloat("_Cutoff", 1 - (pastaUscita / pastaDentro));
        // The refill starts once less than 10 units remain, and isRecharging keeps it from
        // starting twice.
        if (pastaUscita > pastaDentro-10 && !isRecharging)
        {
            StartCoroutine(FineTubo());
        }
    }
    public void PremiTubo(int settorePremuto)
    {
        // The amount drained is the fill before pressing minus the fill after, and it stays
        // non-negative because of the clamp to 0.
        float variazioneTemp = settori[settorePremuto];      
        if (settori[settorePremuto] > 0)
        {
            settori[settorePremuto] -= Time.deltaTime * velocitaSgonfio;
        }
        if (settori[settorePremuto] < 0)
        {
            settori[settorePremuto] = 0;
        }
        variazioneTemp -= settori[settorePremuto];
        if (settorePremuto + 1 <= settori.Length - 1)
        {
            GonfiaSettore(settorePremuto + 1, variazioneTemp);
        }
        else
        {
            EsciPasta(variazioneTemp);                     
        }
    }
    IEnumerator FineTubo()
    {
        isRecharging = true;
        // The camera slides out to x = 13.97. The tube is reset while it is off screen, and the
        // camera re-enters from the opposite side, -13.97.
        LeanTween.moveX(telecamera.gameObject, 13.97f, 0.3f);
        yield return new WaitForSecondsRealtime(0.3f);
        ResetTubo();
        telecamera.position = new Vector3(-13.97f,telecamera.position.y,telecamera.position.z);
        LeanTween.moveX(telecamera.gameObject, 0, 0.3f);
        isRecharging = false;
    }
    
    public void ResetTubo()
    {
        for (int i = 0; i < settori.Length; i++)
        {
            settori[i] = 100;
        }        
        pastaUscita = 0;
        materialeDentifricio.SetFloat("_CutOff", 1f);
        materialeOmbra.SetFloat("_Cutoff", 1f);
    }
    public void Suona()
    {
        
        Singleton<GestoreSuoni>.Instance.Play(suoni[Random.Range(0,suoni.Length)], 1f, 0.1f, 0.3f, (int)GestoreSuoni.Canale.SoundFx,true);
    }
}
