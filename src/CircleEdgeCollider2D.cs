/*
 * Shapes the required EdgeCollider2D into a circle of Radius with NumPoints segments, in the
 * editor as well as at runtime, and rebuilds it when Radius changes.
 */
using UnityEngine;
 
 [ExecuteInEditMode]
 [RequireComponent(typeof (Rigidbody2D), typeof (EdgeCollider2D))]
 
 public class CircleEdgeCollider2D : MonoBehaviour
 {
     private EdgeCollider2D EdgeCollider;
     public float Radius = 1.0f;
     public int NumPoints = 32;
     private float CurrentRadius;
     
     void Start()
     {
         CreateCircle();
     }
     
     void Update()
     {
         if (NumPoints != EdgeCollider.pointCount || CurrentRadius != Radius)
         {
             CreateCircle();
         }
     }
     
     void CreateCircle()
     {
         // One extra point repeats the start at angle 2π to close the loop; the points begin at
         // (0, Radius) and run clockwise.
         Vector2[] Points = new Vector2[NumPoints + 1];
         EdgeCollider = GetComponent<EdgeCollider2D>();
      
         for (int i = 0; i <= NumPoints; i++)
         {
             float angle = (2 * Mathf.PI / NumPoints) * i;
             Points[i] = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * Radius;
         }
      
         EdgeCollider.points = Points;
         CurrentRadius = Radius;
     }
 }
