/*
 * Runs tic-tac-toe on matrice, a row-major 3×3 board where 0 is empty, 1 the player and 2 the
 * opponent. A hotspot tap places the player's piece through Compari, whose fade completion passes
 * the turn. Update then plays the opponent, and ControllaSeVinto checks every line after each
 * move. A win draws the line and resets through Ripeti once the fade ends; a full board resets at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrisController : MonoBehaviour {
	public bool tuoTurno=true;
	public int[] matrice=new int[9];
	public Color[] colori;
	public GameObject[] xObj;
	public GameObject[] oObj;
	public GameObject[] lineeVittoria;
	public AudioClip[] suoni;

	int doveMetteNemico;
	bool vinto;
	public bool cantTouch;


	public void CliccaHotspot(int val)
	{
		if(cantTouch){return;}
		if (tuoTurno && matrice [val] == 0) {
			Singleton<Controller>.Instance.Vibra(7);
			Compari (1, val);
			ControllaSeVinto ();
		}
	}
	// Update is called once per frame
	void Update () {
		// Runs every frame the turn is not the player's. TurnoAvversario gives the turn back after
		// one move, and does nothing once the game is won or the board is full.
		if(!tuoTurno)
		{
			TurnoAvversario();
		}
	}

	void TurnoAvversario()
	{	
		if (!vinto && !IsPieno()) {
			// The loop repeats only for the random pick: a blocking rule already requires its
			// target to be empty, and because the board is not full a random empty cell is
			// eventually hit.
			do {
				// Blocks the player's two in a row: for example, matrice[3]=1, [4]=1 and [5]=0
				// send the opponent to 5. Only adjacent pairs with the open cell at an end of the
				// line are covered, and the opponent's own lines are not checked.
				if (matrice [0] == 1 && matrice [1] == 1 && matrice [2] == 0) {
					doveMetteNemico = 2;
				} else if (matrice [3] == 1 && matrice [4] == 1 && matrice [5] == 0) {
					doveMetteNemico = 5;
				} else if (matrice [6] == 1 && matrice [7] == 1 && matrice [8] == 0) {
					doveMetteNemico = 8;
				} else if (matrice [2] == 1 && matrice [1] == 1 && matrice [0] == 0) {
					doveMetteNemico = 0;
				} else if (matrice [5] == 1 && matrice [4] == 1 && matrice [3] == 0) {
					doveMetteNemico = 3;
				} else if (matrice [8] == 1 && matrice [7] == 1 && matrice [6] == 0) {
					doveMetteNemico = 6;
				} else if (matrice [0] == 1 && matrice [3] == 1 && matrice [6] == 0) {
					doveMetteNemico = 6;
				} else if (matrice [1] == 1 && matrice [4] == 1 && matrice [7] == 0) {
					doveMetteNemico = 7;
				} else if (matrice [2] == 1 && matrice [5] == 1 && matrice [8] == 0) {
					doveMetteNemico = 8;
				} else if (matrice [6] == 1 && matrice [3] == 1 && matrice [0] == 0) {
					doveMetteNemico = 0;
				} else if (matrice [7] == 1 && matrice [4] == 1 && matrice [1] == 0) {
					doveMetteNemico = 1;
				} else if (matrice [8] == 1 && matrice [5] == 1 && matrice [2] == 0) {
					doveMetteNemico = 2;
				} else if (matrice [0] == 1 && matrice [4] == 1 && matrice [8] == 0) {
					doveMetteNemico = 8;
				} else if (matrice [8] == 1 && matrice [4] == 1 && matrice [0] == 0) {
					doveMetteNemico = 0;
				} else if (matrice [2] == 1 && matrice [4] == 1 && matrice [6] == 0) {
					doveMetteNemico = 6;
				} else if (matrice [6] == 1 && matrice [4] == 1 && matrice [2] == 0) {
					doveMetteNemico = 2;

				} else {
					doveMetteNemico = Random.Range (0, 9);
				}

			} while(matrice [doveMetteNemico] != 0);
			Compari (2, doveMetteNemico);
			tuoTurno = true;
			ControllaSeVinto ();
		}
	}

	bool IsPieno()
	{ int celleOccupate=0;
		for (int i=0;i<9;i++)
		{
			if (matrice[i]!=0){celleOccupate++;}
		}
		return (celleOccupate==9);
	}


	/// <summary>
	/// cosa selects the piece set, 1 for xObj and 2 for oObj; any other value leaves the object
	/// null. The piece starts white and fully transparent and fades in over 0.5 s.
	/// </summary>
	public void Compari(int cosa, int dove)
	{
		
		cantTouch = true;
		GameObject oggettoMassimizzato=null;
		if (cosa == 1) {
			oggettoMassimizzato = xObj [dove];
		}
		if (cosa == 2) {
			oggettoMassimizzato = oObj [dove];
		}
		oggettoMassimizzato.GetComponent<Image> ().color = new Color(1,1,1, 0);
		// suoni needs at least four clips: 3 for a placement, 0 for a player win, 2 for an
		// opponent win and 1 for a draw.
		Singleton<GestoreSuoni>.Instance.Play (suoni [3], 1f, 0.2f);
		if(cosa == 1)
			{LeanTween.alpha (oggettoMassimizzato.GetComponent<RectTransform>(),1,0.5f).setOnComplete(CanPlay).setOnComplete(TuoTurno);}
		if(cosa ==2)
        {LeanTween.alpha (oggettoMassimizzato.GetComponent<RectTransform>(),1,0.5f).setOnComplete(CanPlay).setOnComplete(SuoTurno);}
        oggettoMassimizzato.SetActive (true);

        
		
		matrice [dove] = cosa;
	}

	/// <summary>
	/// Runs when the player's piece has faded in, and passes the turn to the opponent unless that
	/// move won.
	/// </summary>
	void TuoTurno()
	{
		if(!vinto)
		tuoTurno = false;
	}

	void SuoTurno()
	{		if(!vinto){
		tuoTurno = true;
		cantTouch = false;
		}
	}
	void CanPlay()
	{cantTouch = false;}

	public void ControllaSeVinto()
	{ int posLinea=-1;
		int player=0;
		//player 1
		if (matrice [0] == 1 && matrice [1] == 1 && matrice [2] == 1)
		{
			player = 1;
			posLinea = 0;
		}
		if (matrice [3] == 1 && matrice [4] == 1 && matrice [5] == 1)
		{
			player = 1;
			posLinea = 1;
		}
		if (matrice [6] == 1 && matrice [7] == 1 && matrice [8] == 1)
		{
			player = 1;
			posLinea = 2;
		}
		if (matrice [0] == 1 && matrice [3] == 1 && matrice [6] == 1)
		{
			player = 1;
			posLinea = 3;
		}
		if (matrice [1] == 1 && matrice [4] == 1 && matrice [7] == 1)
		{
			player = 1;
			posLinea = 4;
		}
		if (matrice [2] == 1 && matrice [5] == 1 && matrice [8] == 1)
		{
			player = 1;
			posLinea = 5;
		}
		if (matrice [0] == 1 && matrice [4] == 1 && matrice [8] == 1)
		{
			player = 1;
			posLinea = 6;
		}
		if (matrice [2] == 1 && matrice [4] == 1 && matrice [6] == 1)
		{
			player = 1;
			posLinea = 7;
		}
		//player 2
		if (matrice [0] == 2 && matrice [1] == 2 && matrice [2] == 2)
		{
			player = 2;
			posLinea = 0;
		}
		if (matrice [3] == 2 && matrice [4] == 2 && matrice [5] == 2)
		{
			player = 2;
			posLinea = 1;
		}
		if (matrice [6] == 2 && matrice [7] == 2 && matrice [8] == 2)
		{
			player = 2;
			posLinea = 2;
		}
		if (matrice [0] == 2 && matrice [3] == 2 && matrice [6] == 2)
		{
			player = 2;
			posLinea = 3;
		}
		if (matrice [1] == 2 && matrice [4] == 2 && matrice [7] == 2)
		{
			player = 2;
			posLinea = 4;
		}
		if (matrice [2] == 2 && matrice [5] == 2 && matrice [8] == 2)
		{
			player = 2;
			posLinea = 5;
		}
		if (matrice [0] == 2 && matrice [4] == 2 && matrice [8] == 2)
		{
			player = 2;
			posLinea = 6;
		}
		if (matrice [2] == 2 && matrice [4] == 2 && matrice [6] == 2)
		{
			player = 2;
			posLinea = 7;
		}
		if (posLinea >= 0) {
			// colori is indexed by player, 1 or 2, so it needs at least three entries. The line
			// takes that color at alpha 0 and fades in over 0.8 s before Ripeti clears the board.
			lineeVittoria [posLinea].GetComponent<Image> ().color = new Color (colori [player].r, colori [player].g, colori [player].b, 0);
			lineeVittoria [posLinea].SetActive (true);
			LeanTween.alpha (lineeVittoria [posLinea].GetComponent<RectTransform>(), 1, 0.8f).setOnComplete(Ripeti);
			//vittoria
			if (player == 1) {
				Singleton<GestoreSuoni>.Instance.Play (suoni [0], 1f, 0f, 1.0f, (int)GestoreSuoni.Canale.Evento);
			}
			if (player == 2) {
				Singleton<GestoreSuoni>.Instance.Play (suoni [2], 1f, 0f, 1.0f, (int)GestoreSuoni.Canale.Evento);
			}
			cantTouch = true;
			tuoTurno = true;
			vinto = true;
		} else if (IsPieno()) {
			// A full board with no line is a draw, which resets without a fade.
			Pareggio ();
		}
	}
	public void Ripeti()
	{
		cantTouch = false;
		tuoTurno = true;
		for (int i=0;i<9;i++)
		{
			// A fade still running from the last move would hand the turn over on the new board.
			LeanTween.cancel(xObj[i]);
			LeanTween.cancel(oObj[i]);
			xObj[i].SetActive(false);
			oObj[i].SetActive(false);
			matrice[i]=0;
		}
		for (int i=0;i<lineeVittoria.Length;i++)
		{
			lineeVittoria [i].SetActive (false);
		}
		vinto = false;
	}
	void Pareggio()
	{
		Singleton<GestoreSuoni>.Instance.Play (suoni [1], 1f, 0f, 1.0f, (int)GestoreSuoni.Canale.Evento);
		Ripeti ();
	}



}
