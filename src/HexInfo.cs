/*
 * Stores a hex tile's code, dog and node types. While a pattern is playing, each frame animates
 * the alpha of its child Icon by that pattern; otherwise it keeps the icon opaque.
 */
using UnityEngine;

public class HexInfo : MonoBehaviour 
{
    public string CodeType;
    public string DogType;
    public string NodeType;
    public string _patternType;
    public bool patternPlaying = true;

    public string PatternType
    {
        get
        {
            return _patternType;
        }
        // Only Light codes keep a pattern. Other codes get an empty string, which matches no case
        // in Update and so leaves the alpha unchanged.
        set
        {
            if(CodeType == "Light")
                _patternType = value;
            else
                _patternType = "";
        }
    }

    void Update()
    {
        tk2dSprite icon = transform.Find("Icon").GetComponent<tk2dSprite>();
        if(patternPlaying == true)
        {
            switch(PatternType)
            {
                case "On":
                    icon.color = icon.color.SetAlpha(1);
                    break;
                case "Blink":
                    // The sign of sin(10t) flips every pi/10 seconds, so the icon blinks fully on
                    // and off about 1.6 times per second.
                    float sin = Mathf.Sin(Time.time * 10);
                    if (sin > 0)
                        icon.color = icon.color.SetAlpha(1);
                    else
                        icon.color = icon.color.SetAlpha(0);
                    break;
                case "Pulse":
                    // Maps sin(5t) from -1..1 onto 0..1; for example, a sine of 0 gives an alpha
                    // of 0.5.
                    float pulse = (Mathf.Sin(Time.time * 5) + 1) * 0.5f;
                    icon.color = icon.color.SetAlpha(pulse);
                    break;

            }
        }
        else
        {
            icon.color = icon.color.SetAlpha(1);
        }
    }
}
