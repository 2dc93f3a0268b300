/*
 * Central singleton for the app. It keeps the screen awake at 60 fps and restores and saves the
 * sound, vibration, purchase and rating settings in PlayerPrefs. It also swaps game scenes:
 * CreaScena moves between the menu and a game by destroying the current game object and
 * instantiating the chosen one from Resources. The shown game scripts send haptics through Vibra,
 * which honours the vibration setting.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class Controller : Singleton<Controller>
{
    public int accensioni;
    public int rated;
    public GameObject menu;
    GameObject scenaAttiva;
    public GameObject opzioni;
    public bool volume;
    public bool vibrazione;
    public Gioco gioco;
    public Image spriteVibrazione;
    public Image spriteVolume;
    public GameObject suggestionObj;
    public bool pack1;
    public GameObject[] compraPack;
    public GameObject[] overlayPack;
    public GameObject ratePrompt;
    bool secondaAccensione;
    /// <summary>
    /// Each name other than MENU is also the prefab name loaded from Resources/Scene; MENU has the
    /// value 0.
    /// </summary>
    public enum Gioco
    {
        MENU,CUBETTI, BOTTONE, NINFEE, VETRO, LAVAGNA, PELO, BAMBOO, PALLE, QUINDICI, NEWTON, GEARS, BILANCIA, XILOFONO, MARGHERITA,
        TANGRAM, LIBRO, BOLLE, TRIS, MONETE, SFERANEVE, MANDALA, PENDOLO, GOMMOSE, SPINNER, ZEN, PUFFER, LAVALAMP, BICCHIERE, ACQUARIO,
        FRECCETTE, PISELLO, CESTINISMO, LABIRINTO, SINGINGBOWL, BUBBLEWRAP, STRESSBALL, SACCOBOXE, MIRRORPAINT, MAGICBALL, SYNTH, STRETCHBALL,
        LOVELETTER, FIDGETCUBE, KALEIDO, POTTERY, BALLOONS, ZIPPER, SOUNDMAKER, MATITA, PINBALL, DADI, CAROTA, TAGLIAERBA, MINIGOLF, SMOOTHINK,
        SEQUIN, PUZZLE, SASSIZEN, STELLE, ROMPITRATTA, TOOTHPASTE
    }

    /// <summary>
    /// Protected, so code outside the class hierarchy cannot construct it with new.
    /// </summary>
    protected Controller()
    {
    }

    private void Awake()
    {
        LeanTween.cancelAll();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
    }

    // Use this for initialization
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;

        Input.multiTouchEnabled = true;
        // Both settings are read only when the volume key exists, so a first launch keeps the
        // inspector defaults.
        if(PlayerPrefs.HasKey("volume"))
        {
            volume = PlayerPrefsX.GetBool("volume");
            vibrazione = PlayerPrefsX.GetBool("vibrazione");
        }
        if(PlayerPrefs.HasKey("accensioni"))
        {
            accensioni = PlayerPrefs.GetInt("accensioni");
        }

        secondaAccensione = true;
        // The count includes this launch, so the rating check below first passes on the 16th.
        accensioni++;
        PlayerPrefs.SetInt("accensioni", accensioni);
        PlayerPrefsX.SetBool("secondaAccensione", secondaAccensione);
        // Purchase state is restored half a second later by Ristora.
        Invoke("Ristora", 0.5f);

        if (volume)
        {
            spriteVolume.color = Color.white;
            AudioListener.volume = 1;
        }
        else
        {
            spriteVolume.color = Color.black;
            AudioListener.volume = 0;
        }
        if (vibrazione)
        {
            spriteVibrazione.color = Color.white;
        }
        else
        {
            spriteVibrazione.color = Color.black;
        }

        // Writing rated as 0 makes the prompt appear at most once; Valuta and NonValutare later
        // overwrite it with 1 or 2.
        if (!PlayerPrefs.HasKey("rated") && accensioni > 15)
        {
            ratePrompt.SetActive(true);
            PlayerPrefs.SetInt("rated", 0);
        }



    }
    
    public void Update()
    {
        // Escape, the Android back button, returns to the menu from a game; in the menu it closes
        // the pack and suggestion panels.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(!menu.activeSelf)
            CreaScena("MENU");
            else
            {
                if (compraPack[0].activeSelf)
                {
                    compraPack[0].SetActive(false);
                }
                if(suggestionObj.activeSelf)
                {
                    suggestionObj.SetActive(false);
                }
            }
        }
    }


    public void CreaScena(string scenaString)
    {
        Vibra(10);
        // Enum.Parse throws for a name not in Gioco, such as a misspelled button argument.
        Gioco scena = (Gioco)System.Enum.Parse(typeof(Gioco), scenaString);
        if(scena != Gioco.MENU)
        {
            opzioni.SetActive(true);
            menu.gameObject.SetActive(false);
        }
        else
        {
            Input.multiTouchEnabled = true;
            menu.gameObject.SetActive(true);
            opzioni.SetActive(false);
            // Restores default gravity for both physics engines when going back to the menu.
            Physics2D.gravity = new Vector2(0.0f, -9.81f);
            Physics.gravity = new Vector3(0.0f, -9.81f, 0.0f);
        }
        if (scenaAttiva)
        {
            Destroy(scenaAttiva);
            Resources.UnloadUnusedAssets();
        }
        if (scena != Gioco.MENU)
        {
            // For example, "BOLLE" loads Resources/Scene/BOLLE and logs an analytics event named
            // BOLLE.
            scenaAttiva = Instantiate(Resources.Load("Scene/" + scena.ToString()), Vector3.zero, Quaternion.identity) as GameObject;
            Analytics.CustomEvent(scena.ToString());
        }
    }

    /// <summary>
    /// Does nothing when vibration is off; milli is the duration in milliseconds.
    /// </summary>
    public void Vibra(long milli)
    {
        if(vibrazione)
        {
            Vibration.Vibrate(milli);
        }
    }

    public void ToggleVibrazione()
    {
        vibrazione = !vibrazione;
        if(!vibrazione)
        {
            spriteVibrazione.color = new Color(0, 0, 0, 1);
        }
        else
        {
            spriteVibrazione.color = new Color(1, 1, 1, 1);
        }
        // Each toggle is saved at once so Start can restore it on the next launch.
        PlayerPrefsX.SetBool("vibrazione", vibrazione);
    }

    public void ToggleVolume()
    {
        volume = !volume;
        if (!volume)
        {
            AudioListener.volume = 0;
            spriteVolume.color = new Color(0, 0, 0, 1);
        }
        else
        {
            AudioListener.volume = 1;
            spriteVolume.color = new Color(1, 1, 1, 1);
        }
        PlayerPrefsX.SetBool("volume", volume);
    }

    public void CompraPack(int num)
    {
        if(num == 1)
        {
            // Only pack 1 is handled: it records an analytics transaction, unlocks the pack and
            // stores the flag that Ristora reads.
            UnityEngine.Analytics.Analytics.Transaction("quietPack", 0.99m, "€");
            pack1 = true;
            compraPack[0].SetActive(false);
            overlayPack[0].SetActive(false);
            PlayerPrefs.SetInt("pack1", 1);
        }
    }

    public void AttivaCompraPack(int pack)
    {
        // pack is 1-based, so AttivaCompraPack(1) shows compraPack[0].
        compraPack[pack-1].SetActive(true);
    }

    public void Ristora()
    {
        // Unlocks pack 1 only if the stored flag is 1.
        if(PlayerPrefs.HasKey("pack1"))
        {
            if(PlayerPrefs.GetInt("pack1") == 1)
            {
                pack1 = true;
            }
            if(pack1)
            {
                overlayPack[0].SetActive(false);
            }
        }
    }

    public void Esci()
    {
        Application.Quit();
    }

    public void Valuta()
    {
        string url = "market://details?id=com.ObvaLix.Antistress";
        Application.OpenURL(url);
        // rated 1 means the store page was opened; NonValutare stores 2.
        rated = 1;
        PlayerPrefs.SetInt("rated", rated);
    }

    public void NonValutare()
    {
        rated = 2;
        PlayerPrefs.SetInt("rated", rated);
    }
}
