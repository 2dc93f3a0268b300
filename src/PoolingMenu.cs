/*
 * Shows only the objects whose world y lies strictly between the su and giu transforms, activating
 * those that enter the band and deactivating those that leave it. Start caches each object's
 * Transform and runs a first pass, and Update repeats the pass every third frame.
 */
using UnityEngine;

public class PoolingMenu : MonoBehaviour
{
    public GameObject[] obj;
    /// <summary>
    /// Parallel to obj, so that transObj[i] is obj[i]'s Transform; it is filled once in Start, so
    /// obj must keep its length afterwards.
    /// </summary>
    private Transform[] transObj;
    public Transform su;
    public Transform giu;
    private int frame;
    
    void Start()
    {
        transObj = new Transform[obj.Length];
        for (int i = 0; i < obj.Length; i++)
        {
            transObj[i] = obj[i].GetComponent<Transform>();
        }
        
        Pooling();
    }
    
    private void Update()
    {
        frame += 1;
        if (frame % 3 == 0)
        {
            Pooling();
        }
    }

    public void Pooling()
    {
        for (int i = 0; i < obj.Length; i++)
        {
            if (obj[i].activeSelf == false)
            {
                if (transObj[i].position.y < su.position.y)
                {
                    if (transObj[i].position.y > giu.position.y)
                    {
                        obj[i].SetActive(true);
                    }
                }
            }
            else 
            {
                // Both tests are strict, so an object lying exactly on su or giu keeps whatever
                // state it already has.
                if (transObj[i].position.y > su.position.y || transObj[i].position.y < giu.position.y)
                {
                    obj[i].SetActive(false);
                }
            }
        }
    }
}
