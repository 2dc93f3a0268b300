/*
 * Sweeps the area effector's force between minus and plus forzaMassima at velocita units per
 * second, reversing direction once a bound is passed.
 */
using UnityEngine;

public class LavaLamp : MonoBehaviour
{
    public AreaEffector2D areaEffector;

    public float forzaMassima;
    public float velocita;
    float modSu = 1;

    void Update()
    {
        areaEffector.forceMagnitude += Time.deltaTime * velocita * modSu;

        // The bound is checked after the step, so the force overshoots by up to one frame's change
        // before it turns.
        if (areaEffector.forceMagnitude > forzaMassima)
        {
            modSu = -1;
        }
        else if (areaEffector.forceMagnitude < -forzaMassima)
        {
            modSu = 1;
        }
    }
}
