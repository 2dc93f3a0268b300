/*
 * Calls Vibra on the Controller with 25 when the pointer enters this object, unless a press has
 * happened since the last exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class Test : MonoBehaviour,IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    bool isClicked;

    public void OnPointerDown(PointerEventData data)
    {
        isClicked = true;
    }
    public void OnPointerEnter(PointerEventData data)
    {
        if (!isClicked)
        {
            Singleton<Controller>.Instance.Vibra(25);
        }
        
    }
    public void OnPointerExit(PointerEventData data)
    {
        isClicked = false;
    }
}
