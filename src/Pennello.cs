/*
 * Draws on a canvas texture with touch. Each frame, the first touch is raycast against
 * meshCollider, and the hit's texture coordinates are turned into pixel positions. A pixel block
 * from the brush is stamped there, and more stamps are placed between the previous and current
 * hit. The stroke end is kept in hitPrima between frames. Sounds play when a stroke starts moving
 * and when it turns sharply. Start picks one slot caso, which chooses the canvas, background and
 * reference textures. The gomma flag switches between the chalk brush and the eraser brush, and
 * gommaAppannato turns on the misted-glass mode.
 */
using UnityEngine;

public class Pennello : MonoBehaviour
{

    public GameObject cursorePennello;
    public GameObject cursoreCancellino;
    public Texture2D pennelloCancellino;
    public Texture2D pennelloAppannato;
    public Texture2D pennelloGesso;
    public bool vibrazione, vetroAppannato, gomma, gommaAppannato;
    /// <summary>
    /// These pixel blocks are the brush stamps; gesso is re-tinted by CambiaColore, and
    /// originalGesso keeps the untinted pixels.
    /// </summary>
    Color[] cancellino;
    Color[] gesso;
    Color[] appanno;
    int resX;
    int resY;
    int resXpennello;
    int resYpennello;
    int resXpennelloCanc;
    int resYpennelloCanc;
    int resXpennelloCanc1;
    int resYpennelloCanc1;
    /// <summary>
    /// Overwritten on every frame the canvas is touched.
    /// </summary>
    public int precisione;
    public int raggio;
    public int numColore;
    public Color[] colori;
    public Color colore;
    public Color coloreFoglio;
    Camera telecamera;
    public Texture2D[] tex;
    public MeshCollider meshCollider;
    public Renderer rend;
    RaycastHit hitPrima;
    Vector2 pixelUV;
    public AudioClip suonoTocco, suonoStriscia, suonoCancellino;
    Vector2 oldDelta;
    public float sogliaCambioDirezione, magnitudeStriscia;
    bool mosso;
    /// <summary>
    /// Screen diagonal in pixels; magnitudeStriscia is a fraction of it. On a 1080 by 1920 screen
    /// this is 2202, so a magnitudeStriscia of 0.01 means 22 pixels per frame.
    /// </summary>
    int diagonaleSchermo;
    public Texture2D[] riferimentoVetro, sfondoVetro;
    Color[] originalGesso;
    int caso;
    public Material materialeFoglio, materialeSfondo;

    private void Start()
    {
        gesso = pennelloGesso.GetPixels();
        originalGesso = pennelloGesso.GetPixels();
        // The same index is used for tex, riferimentoVetro and sfondoVetro, so in misted mode
        // those arrays need an entry at every index of tex.
        caso = Random.Range(0, tex.Length);
        cancellino = pennelloCancellino.GetPixels();
        if (gommaAppannato)
        {
            appanno = pennelloAppannato.GetPixels();
        }
        diagonaleSchermo = (int)Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
        telecamera = Camera.main;
        // An unassigned slot gets a screen-sized texture; resX and resY are read from it further
        // down.
        if (tex[caso] == null)
        {
            tex[caso] = new Texture2D(Screen.width, Screen.height);
            tex[caso].filterMode = FilterMode.Bilinear;
        }
        materialeFoglio.mainTexture = tex[caso];
        // In misted mode, the canvas starts as a copy of the reference texture instead of a blank
        // sheet.
        if (gommaAppannato)
        {
            materialeSfondo.mainTexture = sfondoVetro[caso];
        }
        if (!gommaAppannato)
        {
            CancellaCanvas();
        }
        else
        {
            DisegnaSfondo();
        }
        resX = tex[caso].width;
        resY = tex[caso].height;
        resXpennello = pennelloGesso.width;
        resYpennello = pennelloGesso.height;
        resXpennelloCanc = pennelloCancellino.width;
        resYpennelloCanc = pennelloCancellino.height;
        if (gommaAppannato)
        {
            resXpennelloCanc1 = pennelloAppannato.width;
            resYpennelloCanc1 = pennelloAppannato.height;
        }
    }

    /// <summary>
    /// Copies the chosen reference image onto the canvas pixel for pixel, so both textures must
    /// have the same size.
    /// </summary>
    void DisegnaSfondo()
    {
        Color[] pixels = riferimentoVetro[caso].GetPixels();
        tex[caso].SetPixels(pixels);
        tex[caso].Apply();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CancellaCanvas();
        }
        // Cycles raggio through 0, 1, 2, 3, 4 and back to 0.
        if (Input.GetKeyDown(KeyCode.Menu))
        {
            if (raggio < 4)
            {
                raggio++;
            }
            else
            {
                raggio = 0;
            }
        }
        if (Input.touchCount > 0)
        {
            // A new touch forgets the previous stroke's end, also when it begins off the canvas.
            if (Input.touches[0].phase == TouchPhase.Began)
                hitPrima = new RaycastHit();
            RaycastHit hit;
            if (Physics.Raycast(telecamera.ScreenPointToRay(Input.touches[0].position), out hit))
            {
                // Only hits on this canvas's collider paint; touches on other colliders are
                // ignored.
                if (hit.collider == meshCollider && hit.collider != null)
                {
                    if (Input.touches[0].phase == TouchPhase.Began)
                    {
                        hitPrima = hit;
                        if (!gomma)
                            Singleton<GestoreSuoni>.Instance.Play(suonoTocco, 1f, 0.1f, 1f, (int)GestoreSuoni.Canale.SoundFx, false);
                    }
                    // A touch that slid onto the canvas starts its stroke where it entered.
                    if (hitPrima.collider == null)
                        hitPrima = hit;
                    // The number of in-between stamps is the integer distance between the touch
                    // position and its delta, divided by 3; for example, a position of (600,400)
                    // with a delta of (0,0) gives 721/3, which is 240.
                    precisione = (int)Vector2.Distance(Input.touches[0].position, Input.touches[0].deltaPosition) / 3;
                    if (Input.touches[0].phase == TouchPhase.Stationary)
                    {
                        mosso = false;
                    }
                    // The stroke sound plays once, when the finger first moves faster than the
                    // threshold; mosso holds it until the finger stops or lifts.
                    if (Input.touches[0].phase == TouchPhase.Moved)
                    {
                        if (!mosso)
                        {
                            if (Input.touches[0].deltaPosition.magnitude > magnitudeStriscia * diagonaleSchermo)
                            {
                                if (!gomma)
                                {
                                    Singleton<GestoreSuoni>.Instance.Play(suonoStriscia, 1f, 0.25f, 1f, (int)GestoreSuoni.Canale.Evento, true);
                                    if (vibrazione)
                                    {
                                        Singleton<Controller>.Instance.Vibra(7);
                                    }
                                }
                                else
                                {
                                    Singleton<GestoreSuoni>.Instance.Play(suonoCancellino, 1f, 0.25f, 1f, (int)GestoreSuoni.Canale.Evento, true);
                                }
                                mosso = true;
                            }
                        }
                    }
                    if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
                    {
                        mosso = false;
                    }
                    // textureCoord is in the range 0 to 1; scaling by the texture size gives the
                    // pixel where the brush block's corner goes.
                    pixelUV = hit.textureCoord;
                    pixelUV.x *= tex[caso].width;
                    pixelUV.y *= tex[caso].height;
                    Paint((int)pixelUV.x, (int)pixelUV.y);
                    // The steps run from t=0 up to just below 1, so the previous point is stamped
                    // again and the current point is covered by the stamp above; if precisione is
                    // 0, no steps are added.
                    for (int i = 0; i < precisione; i++)
                    {
                        pixelUV = Vector2.Lerp(hitPrima.textureCoord, hit.textureCoord, i * (1f / precisione));
                        pixelUV.x *= tex[caso].width;
                        pixelUV.y *= tex[caso].height;
                        Paint((int)pixelUV.x, (int)pixelUV.y);
                    }
                    // Storing this hit makes the next frame's stamps start here, which keeps the
                    // stroke connected.
                    hitPrima = hit;

                    if (mosso)
                    {
                        if (oldDelta != Vector2.zero && Input.touches[0].deltaPosition != Vector2.zero)
                        {
                            // A sharp turn is a move above the speed threshold whose direction
                            // differs from the previous delta by more than sogliaCambioDirezione
                            // degrees.
                            if (Input.touches[0].deltaPosition.magnitude > diagonaleSchermo * magnitudeStriscia && Vector2.Angle(oldDelta, Input.touches[0].deltaPosition) > sogliaCambioDirezione)
                            {
                                if (!gomma)
                                {
                                    Singleton<GestoreSuoni>.Instance.Play(suonoStriscia, 1f, 0.25f, 1f, (int)GestoreSuoni.Canale.Evento, true);
                                }
                                else
                                {
                                    Singleton<GestoreSuoni>.Instance.Play(suonoCancellino, 1f, 0.25f, 1f, (int)GestoreSuoni.Canale.Evento, true);
                                }
                            }
                        }
                        oldDelta = Input.touches[0].deltaPosition;
                    }

                    // All stamps from this frame are uploaded with one Apply.
                    tex[caso].Apply();
                }
            }
        }
    }

    /// <summary>
    /// Switches to the chalk brush and rebuilds gesso from originalGesso, so tints do not stack
    /// across calls.
    /// </summary>
    public void CambiaColore(int num)
    {
        gomma = false;
        numColore = num;
        colore = colori[numColore];
        cursoreCancellino.SetActive(false);
        cursorePennello.GetComponent<SpriteRenderer>().color = colori[numColore];
        cursorePennello.SetActive(true);
        for (int i = 0; i < gesso.Length; i++)
        {
            gesso[i] = originalGesso[i];
        }
        // Slot 0 keeps the brush's own pixels; other slots multiply each pixel channel by the
        // chosen colour, alpha included.
        if (num != 0)
        {
            for (int i = 0; i < gesso.Length; i++)
            {
                gesso[i] *= colore;
            }
        }
    }

    public void Cancellino()
    {
        gomma = true;
        cursorePennello.SetActive(false);
        cursoreCancellino.SetActive(true);
    }
    /// <summary>
    /// Writes one brush-sized block with its lower-left corner at (x,y), choosing the eraser block,
    /// the misted block or the chalk block.
    /// </summary>
    void Paint(int x, int y)
    {
        if (!gomma)
        {
            // Stamps whose x lies within a brush width of either side, or whose y lies within a
            // brush height of the top, are dropped; for example, with a 1080-wide canvas and a
            // 32-wide brush, x must be between 33 and 1047.
            if (x >= resX - resXpennello || x <= resXpennello || y >= resY - resYpennello)
            {
                return;
            }
        }
        else
        {
            if (x >= resX - resXpennelloCanc || x <= resXpennelloCanc || y >= resY - resYpennelloCanc)
            {
                return;
            }
        }
        // In misted mode, the misted brush's size must also fit before any stamp is written.
        if (gommaAppannato)
        {
            if (x >= resX - resXpennelloCanc1 || x <= 0 || y >= resY - resYpennelloCanc1)
            {
                return;
            }

        }
        if (gomma)
        {
            tex[caso].SetPixels(x, y, pennelloCancellino.width, pennelloCancellino.height, cancellino);
        }
        else
        {
            if (gommaAppannato)
            {
                tex[caso].SetPixels(x, y, pennelloAppannato.width, pennelloAppannato.height, appanno);
            }
            else
            {
                tex[caso].SetPixels(x, y, pennelloGesso.width, pennelloGesso.height, gesso);
             
            }
        }
    }

    /// <summary>
    /// Fills every canvas pixel with coloreFoglio and uploads the result.
    /// </summary>
    public void CancellaCanvas()
    {
  
        Color[] pixels = tex[caso].GetPixels();
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = coloreFoglio;
        }
        tex[caso].SetPixels(pixels);
        tex[caso].Apply();
    }
}
