/*
 * Shows the sword charge on a slider fixed at 0 to 5; MaxSword empties it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwordBar : MonoBehaviour
{
    public Slider slider;

    public void MaxSword()
    {
        slider.maxValue = 5;
        slider.value = 0;
    }

    public void SetSword(int sword)
    {
        slider.value = sword;
    }
}
