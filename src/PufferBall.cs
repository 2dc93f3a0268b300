/*
 * Each frame re-pins the line's two endpoints to the startPoint and endPoint positions.
 */
using UnityEngine;

public class PufferBall : MonoBehaviour
{
	public Transform startPoint;
	public Transform endPoint;
	public LineRenderer linea;

	private void Update()
	{
		linea.SetPosition(0, startPoint.position);
		linea.SetPosition(1, endPoint.position);
	}
}
