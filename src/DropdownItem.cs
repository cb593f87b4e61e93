/*
 * Marks a dropdown entry selected or not by swapping its text between two set colors and toggling
 * its outline.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropdownItem : MonoBehaviour
{
    public Text text;
    public Outline outline;
    public Color colorNormal, colorPressed;

    public void DropdownItemSelected (bool selected)
    {
        if (selected)
        {
            text.color = colorPressed;
            outline.enabled = true;
        }
        else
        {
            text.color = colorNormal;
            outline.enabled = false;
        }
    } 
}
