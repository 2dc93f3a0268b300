using UnityEngine;

public static class GarvedexFramework
{
	//Calcola il punto preciso al centro di tutti i vari vector3 passati nell'array
	public static Vector3 Centroide(Vector3[] vettori)
	{
		Vector3 risultato = Vector3.zero;

		if (vettori == null || vettori.Length == 0)
		{
			Debug.LogError("Centroide richiede un array di Vector3!");
			return risultato;
		}

		for (int i = 0; i < vettori.Length; i++)
		{
			risultato += vettori[i];
		}

		return risultato / vettori.Length;
	}

	//Confronta array di boolean
	public static bool ComparaArray(bool[] array1, bool[] array2)
	{
		// Both arrays must be non-null. Different lengths always compare unequal.
		if (array1.Length != array2.Length)
		{
			return false;
		}

		for (int i = 0; i < array1.Length; i++)
		{
			if (array1[i] != array2[i])
			{
				return false;
			}
		}

		return true;
	}

	//Crea copia di un array di boolean in quello passato come riferimento
	public static void CopiaArray(bool[] array1, ref bool[] array2)
	{
		// array2 is reallocated only when the lengths differ, otherwise it is overwritten in
		// place. Both arrays must be non-null.
		if (array1.Length != array2.Length)
		{
			array2 = new bool[array1.Length];
		}

		for (int i = 0; i < array1.Length; i++)
		{
			array2[i] = array1[i];
		}
	}

	//Crea copia di un array di collider in quello passato come riferimento
	public static void CopiaArray(Collider[] from, ref Collider[] to)
	{
		// Copies references only; the colliders themselves are shared. to is reallocated only on a
		// length mismatch.
		if (from.Length != to.Length)
		{
			to = new Collider[from.Length];
		}

		for (int i = 0; i < from.Length; i++)
		{
			to[i] = from[i];
		}
	}

	//Stampa gli elementi di un array
	public static void DebugArray(Collider[] array)
	{
		foreach (var tocco in array)
		{
			Debug.Log(tocco);
		}
	}

	//Controlla se ci sono valori 'false'
	public static bool IsArrayTrue(bool[] array1)
	{
		// An empty array returns true.
		for (int i = 0; i < array1.Length; i++)
		{
			if (!array1[i])
			{
				return false;
			}
		}

		return true;
	}

	//Come la 'Vector3.distance', la quale però calcola
	//la distanza in 2D, escludendo un'asse verso il quale non si è interessati
	public static float Distanza2D(Vector3 a, Vector3 b, Asse asseDaEscludere = Asse.z)
	{
		// Zeroes the excluded axis on both copies, e.g. a=(0,0,5), b=(3,4,-2) excluding z gives 5.
		if (asseDaEscludere == Asse.x)
		{
			a.x = 0;
			b.x = 0;
		}
		else if (asseDaEscludere == Asse.y)
		{
			a.y = 0;
			b.y = 0;
		}
		else if (asseDaEscludere == Asse.z)
		{
			a.z = 0;
			b.z = 0;
		}

		return Vector3.Distance(a, b);
	}

	//Azzera una certa asse del vettore scelto
	public static Vector3 AzzeraAsse(this Vector3 vector3, Asse asseDaEscludere = Asse.z)
	{
		if (asseDaEscludere == Asse.x)
		{
			vector3.x = 0;
		}
		else if (asseDaEscludere == Asse.y)
		{
			vector3.y = 0;
		}
		else if (asseDaEscludere == Asse.z)
		{
			vector3.z = 0;
		}

		return vector3;
	}
	
	//Mappa un valore da una scala all'altra
	public static float Map(float valore, float min1, float max1, float min2, float max2)
    {
        // Not clamped: Map(15, 0, 10, 100, 200) gives 250. If min1 equals max1 the division yields
        // infinity or NaN.
        float percentuale = (valore - min1) / (max1 - min1);
        return percentuale * (max2 - min2) + min2;
    }

    public static void Punch(this Transform myTransform, float scalaPunch = 1.2f, float scalaIniziale = 1f, float tempoIngrandimento = 0.1f, float tempoRitorno = 0.2f)
    {
        GameObject _gameObject = myTransform.gameObject;

        // Cancels every tween on the object, not just an earlier punch, so repeated punches
        // restart instead of stacking.
        if (LeanTween.isTweening(_gameObject))
        {
            LeanTween.cancel(_gameObject);
        }

        // Scales to a uniform scalaPunch, then back to a uniform scalaIniziale. A non-uniform
        // starting scale is not restored.
        LeanTween.scale(_gameObject, Vector3.one * scalaPunch, tempoIngrandimento).setOnComplete(() =>
        {
            PunchRitorna(_gameObject, tempoRitorno, scalaIniziale);
        });
    }

    private static void PunchRitorna(GameObject _gameObject, float tempoRitorno = 0.2f, float scalaIniziale = 1f)
    {
        LeanTween.scale(_gameObject, Vector3.one * scalaIniziale, tempoRitorno);
    }
}

public enum Asse { x, y, z };
