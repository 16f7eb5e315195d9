/*
 * Turns the hex colour string set in the inspector into an opaque Color. It paints the Image on
 * the same GameObject with that colour at Start and again when the inspector button calls
 * ApplyColor.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HexToColorConverter : MonoBehaviour
{
    [SerializeField] private string hexString;
    private Image blankImage;

    [InspectorButton("ApplyColor")]
    public bool ApplyTheColor;
    
    private void Config()
    {
        blankImage = GetComponent<Image>();
        Color col = ConvertToColor(hexString);
        blankImage.color = col;
    }

    private void Start()
    {
        Config();
    }

    private Color ConvertToColor(string hex)
    {
        // An empty string throws here. After the optional '#' is removed, fewer than six digits
        // also throw, and any characters past the sixth, such as an alpha pair, are ignored.
        if (hex[0] == '#')
        {
            hex = hex.Substring(1);
        }
        string r = "" + hex[0] + hex[1];
        string g = "" + hex[2] + hex[3];
        string b = "" + hex[4] + hex[5];
        float rVal = Convert.ToInt32(r, 16);
        float gVal = Convert.ToInt32(g, 16);
        float bVal = Convert.ToInt32(b, 16);
        Vector4 colVec = new Vector4(rVal, gVal, bVal, 1f);
        colVec /= 255f;
        // Dividing the whole vector also scales w to 1/255, so alpha is set back to 1. For
        // example, "#FF8000" gives (1, 0.502, 0, 1).
        colVec.w = 1f;
        Color col = colVec;
        return col;
    }

    private void ApplyColor()
    {
        Config();
    }
}
