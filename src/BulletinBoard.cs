/*
 * Shows the bulletin panel once per new app version by comparing the stored CurrentVersion
 * preference with Application.version; a first run only stores the version.
 */
using UnityEngine.UI;
using UnityEngine;

public class BulletinBoard : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		if(PlayerPrefs.HasKey("CurrentVersion"))
		{
			if(PlayerPrefs.GetString("CurrentVersion") != Application.version)
			{
				ShowBoard();
			}
		}else
		{
			PlayerPrefs.SetString("CurrentVersion",Application.version);
		}
	}

	[SerializeField]
	GameObject bulletin;
	public Text versione;
	public void ShowBoard()
  {
    bulletin.SetActive(true);
    versione.text = "" + Application.version;
    PlayerPrefs.SetString("CurrentVersion",Application.version);
  }
}
