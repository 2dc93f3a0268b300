/*
 * Turns touches into a stretchy ball that can be pulled and flung like a slingshot. EntraTocco
 * records which of touch 0 and touch 1 are held, Deforma reshapes the mesh while they move, and
 * EsciTocco launches the ball when a touch is released. Update runs every frame to relax the blend
 * shapes, bring the ball back after a flight and pick the texture and sound volume. The touch
 * flags, the current stretch and isFliyng are shared by all four methods, and while isFliyng is
 * set, Deforma and EntraTocco do nothing.
 */
using UnityEngine;
public class StretchBall : MonoBehaviour
{
    public Transform palla;
    public Transform pallaContainer;
    public Transform centro;
    public SkinnedMeshRenderer meshPalla;
    public Material materiale;
    public Texture2D textureSpaventata,textureDorme;
    public AudioSource myAudio;
    /// <summary>
    /// velocitaAllungamento is not read by any code shown here.
    /// </summary>
    public float velocitaAllungamento, distanzaRitorno, maxTimerRitorno;
    /// <summary>
    /// Seconds left before the return logic in Update may act after a launch; EsciTocco sets it to
    /// maxTimerRitorno.
    /// </summary>
    float timerRitorno;
    public bool isFliyng;
    /// <summary>
    /// With one touch this is the distance from the centre divided by 1.6; with two touches it is
    /// the distance between them.
    /// </summary>
    public float allungamento;
    Rigidbody pallaContainerRigid;
    public bool isDeforming;
    public bool toccoOn_0, toccoOn_1;
    Vector3 posizioneTocco1, posizioneTocco2;
    public float potenzaFrizione = 2;
    public float maxVelocita = 20;
    private void Start()
    {
        
        pallaContainerRigid = pallaContainer.GetComponent<Rigidbody>();
    }
    private void Update()
    {
        // Deforming means at least one of the two touches is held.
        isDeforming = toccoOn_0 || toccoOn_1;
        if (!isDeforming)
        {
            if (!isFliyng)
            {
                materiale.SetTexture("_MatCap", textureDorme);
            }
            // While the timer runs, the ball flies freely under its Rigidbody.
            if (timerRitorno > 0)
            {
                timerRitorno -= Time.deltaTime;
            }
            else if (Vector3.Distance(pallaContainer.position, centro.position) < distanzaRitorno)
            {
                // Within distanzaRitorno of the centre the flight ends and the velocity decays
                // toward zero instead of snapping.
                isFliyng = false;
                pallaContainerRigid.velocity = Vector3.Lerp(pallaContainerRigid.velocity, Vector3.zero, Time.deltaTime * potenzaFrizione);
            }
            else
            {
                isFliyng = false;
                // Outside distanzaRitorno the velocity is cut at once and the container eases
                // toward the world origin, not toward centro.
                pallaContainerRigid.velocity = Vector3.zero;
                pallaContainer.position = Vector3.Lerp(pallaContainer.position, Vector3.zero, Time.deltaTime * 12);
            }
            // Both blend shapes ease back to 0 at a rate of 12 per second whenever no touch is
            // held.
            meshPalla.SetBlendShapeWeight(0, Mathf.Lerp(meshPalla.GetBlendShapeWeight(0), 0, Time.deltaTime * 12));
            meshPalla.SetBlendShapeWeight(1, Mathf.Lerp(meshPalla.GetBlendShapeWeight(1), 0, Time.deltaTime * 12));
        }
       if(!isFliyng)
        {
            // The sleeping texture and silence apply when the ball is not flying and is either
            // released or stretched less than 0.5.
            if (allungamento < 0.5f || !isDeforming)
            {
                materiale.SetTexture("_MatCap", textureDorme);
                myAudio.volume = 0;
            }
        }
        if (isFliyng || (allungamento > 0.5f && isDeforming))
        {
            materiale.SetTexture("_MatCap", textureSpaventata);
            if (!isFliyng)
            {
                // The volume follows the stretch: a stretch of 4 gives a volume of 0.2.
                myAudio.volume = allungamento / 20;
            }else
            {
                myAudio.volume = Mathf.Lerp(myAudio.volume, 0, Time.deltaTime * 3);
            }
        }
        
    }
    /// <summary>
    /// Applies one touch's movement to the mesh. It uses the one-touch stretch branch when exactly
    /// one flag is set, and the two-touch squeeze branch when both are set.
    /// </summary>
    public void Deforma(Tocco tocco)
    {
        if (isFliyng)
        {
            return;
        }

        // A second touch that arrives while touch 0 is held is marked here, so the two-touch
        // branch below runs instead of the one-touch one.
        if (toccoOn_0 && tocco.indiceTocco == 1)
        {
            toccoOn_1 = true;
        }
        if ((toccoOn_0 && !toccoOn_1) || (!toccoOn_0 && toccoOn_1))
        {
            posizioneTocco1 = tocco.posizioneWorld;
            // Index 1 alone keeps its own position too, for its release.
            if (tocco.indiceTocco == 1)
                posizioneTocco2 = tocco.posizioneWorld;
            // For example, a touch 3.2 units from the centre gives a stretch of 2 and a blend
            // shape 0 weight of 80.
            allungamento = Vector3.Distance(centro.position, tocco.posizioneWorld) / 1.6f;
            pallaContainer.LookAt(tocco.posizioneWorld, Vector3.forward);
            // The container stays on the centre and turns toward the finger, so the stretch points
            // at the touch.
            pallaContainer.position = centro.position;
            meshPalla.SetBlendShapeWeight(0, allungamento * 40);
            meshPalla.SetBlendShapeWeight(1, Mathf.Lerp(meshPalla.GetBlendShapeWeight(1), 0, Time.deltaTime * 30));
        }
        if (toccoOn_0 && toccoOn_1)
        {
            if (toccoOn_1==false)
            {
                return;
            }
            if (tocco.indiceTocco == 0)
            {
                posizioneTocco1 = tocco.posizioneWorld;
            }
            if(tocco.indiceTocco == 1)
            {
                posizioneTocco2 = tocco.posizioneWorld;
            }
            // Each call updates only the position of the touch that moved. The other position
            // keeps its last stored value.
            Vector3 posizioneDefPunto = Vector3.Lerp(posizioneTocco1, posizioneTocco2, 0.5f);
            allungamento = Vector3.Distance(posizioneTocco1, posizioneTocco2);
            meshPalla.SetBlendShapeWeight(0, 0);
            // Two touches move the container to their midpoint and drive blend shape 1 instead of
            // blend shape 0.
            meshPalla.SetBlendShapeWeight(1, allungamento * 12);
            pallaContainer.LookAt(posizioneTocco1, Vector3.forward);
            pallaContainer.position = Vector3.Lerp(pallaContainer.position, posizioneDefPunto, Time.deltaTime * 12);
        }

        

    }
    /// <summary>
    /// Only marks a touch as held; the shape changes in Deforma.
    /// </summary>
    public void EntraTocco(Tocco tocco)
    {
        Debug.Log(tocco.indiceTocco);
        if (isFliyng)
        {
            return;
        }
        if (tocco.indiceTocco == 0)
        {
            toccoOn_0 = true;
        }
        if(tocco.indiceTocco == 1)
        {
            toccoOn_1 = true;
        }
        

    }
    /// <summary>
    /// Releasing either touch clears the other touch's flag as well, so a release always ends all
    /// deformation.
    /// </summary>
    public void EsciTocco(Tocco tocco)
    {
        if (tocco.indiceTocco == 0)
        {
            if(toccoOn_1)
            {
                toccoOn_1 = false;
            }
            // Touch 0 launches only if the ball is stretched more than 0.5.
            if (toccoOn_0 && allungamento > 0.5f)
            {
                // The launch force is the stretch times 30, capped at maxVelocita. A stretch of
                // 0.6 gives 18, and a stretch of 1 gives 30, which is cut to 20 with the default
                // cap.
                float forza = allungamento * 30;
                if (forza > maxVelocita)
                {
                    forza = maxVelocita;
                }
                // The direction runs from the finger toward the centre, so the ball flies away
                // from where it was pulled.
                pallaContainerRigid.velocity = (centro.position - posizioneTocco1).normalized * forza;
                isFliyng = true;
                timerRitorno = maxTimerRitorno;
                allungamento = 0;
            }
            toccoOn_0 = false;
        }
        
        if(tocco.indiceTocco == 1)
        {    
            if (toccoOn_0)
            {
                toccoOn_0 = false;
            }
            // Touch 1 launches whenever it was held, with no minimum stretch.
            if (toccoOn_1)
            {
                float forza = allungamento * 30;
                if (forza > maxVelocita)
                {
                    forza = maxVelocita;
                }
                // The direction uses posizioneTocco2, which Deforma stores for touch 1.
                pallaContainerRigid.velocity = (centro.position - posizioneTocco2).normalized * forza;
                isFliyng = true;
                timerRitorno = maxTimerRitorno;
                allungamento = 0;
            }
            toccoOn_1 = false;
        }
        
    }
}
