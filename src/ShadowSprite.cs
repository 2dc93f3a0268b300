/*
 * Each frame, after objects have moved in Update, places this object at the parent's position
 * shifted by offset, so it follows the parent like a shadow.
 */
using UnityEngine;

public class ShadowSprite : MonoBehaviour
{
    Transform shadow;
    public Transform parent;
    public Vector3 offset;
    
    private void Awake() 
    {
        shadow = GetComponent<Transform>();
    }

    private void LateUpdate()
    {
        shadow.position = new Vector3(parent.position.x, parent.position.y, parent.position.z + offset.z);
        shadow.position += new Vector3(offset.x, offset.y, 0);
        
    }

}
