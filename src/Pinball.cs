/*
 * Runs a touch pinball table. Each frame, touches on the left and right halves of the screen set
 * the flags that raise or lower the matching flipper. A ball below lineaMorte costs 10 points and
 * is launched again from the spawner. Bumpers and the target call AddPunti and PrendiObiettivo;
 * every score change updates the text and plays a short stretch tween. Tilt shakes the camera
 * around the position saved in Start.
 */
using UnityEngine;
using System.Collections;

public class Pinball : MonoBehaviour
{
    public enum Braccio
    {
        Sx = 0,
        Dx = 1
    };

    public int punteggio;
    public TextMesh scrittaPunti;

    public HingeJoint2D braccioSx, braccioDx;
    public float potenzaAlzata, potenzaRitorno;
    public Transform pallina;
    public Rigidbody2D pallinaRigid;
    public Transform spawner, lineaMorte;
    public Transform telecamera;
    public Transform obiettivo;
    public float potenzaShake = 1f;
    public int frameShake = 20;
    public Transform[] posizioniObiettivo;
    int indiceObiettivo;
    public ParticleSystem particelle;

    public bool toccoSx, toccoDx;

    Vector3 posTelecameraIniziale;

    public AudioClip suonoBumper, suonoMorte, suonoLancio, suonoShake, suonoObiettivo, suonoBraccio;


    void Start()
    {
        posTelecameraIniziale = telecamera.position;
        SpawnaPallina();
        SpawnaObiettivo();
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    // The side is chosen by the touch's share of the screen width; above one half
                    // is the right flipper.
                    if (touch.position.x / Screen.width > 0.5f)
                    {
                        toccoDx = true;
                    }
                    else
                    {
                        toccoSx = true;
                    }
                    PlaySuonoBraccio();
                }
                // Release uses the position where the touch ends to decide which flag to clear.
                if (touch.phase == TouchPhase.Ended)
                {
                    if (touch.position.x / Screen.width > 0.5f)
                    {
                        toccoDx = false;
                    }
                    else
                    {
                        toccoSx = false;
                    }
                    PlaySuonoBraccio();
                }
            }
        }
        else
        {
            // With no touches, both flippers drop, so no flag stays stuck.
            toccoDx = false;
            toccoSx = false;
        }

        if (toccoSx)
        {
            AlzaBraccio(Braccio.Sx);
        }
        else
        {
            AbbassaBraccio(Braccio.Sx);
        }
        if (toccoDx)
        {
            AlzaBraccio(Braccio.Dx);
        }
        else
        {
            AbbassaBraccio(Braccio.Dx);
        }

        // Perdi respawns the ball above the line, so it fires once per loss.
        if (pallina.transform.position.y < lineaMorte.position.y)
        {
            Perdi();
        }

    }

    void PlaySuonoBraccio()
    {
        Singleton<GestoreSuoni>.Instance.Play(suonoBraccio, 1f, 0.1f, 0.4f, (int)GestoreSuoni.Canale.Evento, false);
        Singleton<Controller>.Instance.Vibra(10);
    }

    public void AlzaBraccio(Braccio tipoBraccio)
    {
        HingeJoint2D currentBraccio = tipoBraccio == Braccio.Dx ? braccioDx : braccioSx;
        // Both arms start from a copy of braccioSx's motor settings, with only the speed changed;
        // JointMotor2D is a struct, so it must be assigned back to take effect.
        JointMotor2D motor = braccioSx.motor;
        // The right arm's speed is negated so the two flippers turn in opposite directions.
        motor.motorSpeed = tipoBraccio == Braccio.Dx ? -potenzaAlzata : potenzaAlzata;
        currentBraccio.motor = motor;

    }

    public void AbbassaBraccio(Braccio tipoBraccio)
    {
        HingeJoint2D currentBraccio = tipoBraccio == Braccio.Dx ? braccioDx : braccioSx;
        JointMotor2D motor = braccioSx.motor;
        motor.motorSpeed = tipoBraccio == Braccio.Dx ? -potenzaRitorno : potenzaRitorno;
        currentBraccio.motor = motor;
    }

    public void Perdi()
    {
        Singleton<GestoreSuoni>.Instance.Play(suonoMorte, 1f, 0f, 0.8f, 2, false);
        TogliPunti(10);
        SpawnaPallina();
    }

    public void SpawnaPallina()
    {
        Singleton<GestoreSuoni>.Instance.Play(suonoLancio, 1f, 0f, 1f, (int)GestoreSuoni.Canale.Evento, false);
        pallina.position = spawner.position;
        pallinaRigid.velocity = Vector2.zero;
        // Launches with a random sideways speed of -1 or 1 and an upward speed between 25 and 30.
        pallinaRigid.velocity = new Vector2(Random.value < 0.5f ? -1 : 1, Random.Range(25f, 30f));
        // Clearing the trail stops a streak being drawn from the lost ball's position to the
        // spawner.
        pallina.GetComponent<TrailRenderer>().Clear();
    }

    public void AddPunti(int punti)
    {
        Singleton<GestoreSuoni>.Instance.Play(suonoBumper, 1f, 0.07f, 1f, (int)GestoreSuoni.Canale.Evento, false);
        punteggio += punti;
        scrittaPunti.text = punteggio.ToString();
        AnimazioneScritta();
    }

    public void TogliPunti(int punti)
    {
        punteggio -= punti;
        // The score never goes below zero; for example, losing a ball with 5 points leaves 0.
        if (punteggio < 0)
        {
            punteggio = 0;
        }
        scrittaPunti.text = punteggio.ToString();
        AnimazioneScritta();
    }

    void AnimazioneScritta()
    {
        // Cancelling the running tweens first lets rapid hits restart the stretch instead of
        // stacking with it.
        LeanTween.cancel(scrittaPunti.gameObject);
        // The text stretches to 1.5 in Y over 0.1 s, then AnimazioneScrittaTorna returns it to 1
        // over another 0.1 s.
        LeanTween.scaleY(scrittaPunti.gameObject, 1.5f, 0.1f).setOnComplete(AnimazioneScrittaTorna);

    }

    void AnimazioneScrittaTorna()
    {
        LeanTween.scaleY(scrittaPunti.gameObject, 1f, 0.1f);
    }

    public void Tilt()
    {
        StartCoroutine(TiltCoroutine());
        Singleton<GestoreSuoni>.Instance.Play(suonoShake, 1f, 0.07f, 1f, (int)GestoreSuoni.Canale.Evento, false);

    }

    /// <summary>
    /// Moves the camera to a new random offset of up to potenzaShake on x and y once per frame for
    /// frameShake frames, then puts it back at its saved position.
    /// </summary>
    IEnumerator TiltCoroutine()
    {
        for (int i = 0; i < frameShake; i++)
        {
            telecamera.position = posTelecameraIniziale + new Vector3(Random.Range(-potenzaShake, potenzaShake), Random.Range(-potenzaShake, potenzaShake), 0f);
            yield return null;
        }
        telecamera.position = posTelecameraIniziale;
        yield return null;
    }

    public void PrendiObiettivo()
    {
        Singleton<GestoreSuoni>.Instance.Play(suonoObiettivo, 1f, 0f, 0.4f, 2, false);
        AddPunti(10);
        particelle.Play();

        SpawnaObiettivo();
    }

    public void SpawnaObiettivo()
    {
        // The loop redraws until it gets a different index, so posizioniObiettivo needs at least
        // two entries for it to finish; the first spawn avoids index 0, the field's starting
        // value.
        var indiceVecchio = indiceObiettivo;
        do
        {
            indiceObiettivo = Random.Range(0, posizioniObiettivo.Length);
        } while (indiceObiettivo == indiceVecchio);

        obiettivo.position = posizioniObiettivo[indiceObiettivo].position;
    }
}
