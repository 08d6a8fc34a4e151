// Stand-in for the camera's digital-glitch image effect (renderer work, not rebuilt here): it keeps
// the intensity and prints it when it changes.
using UnityEngine;

public class DigitalGlitch : MonoBehaviour
{
    float m_intensity;

    public float intensity
    {
        get { return m_intensity; }
        set
        {
            if (m_intensity != value)
            {
                System.Console.WriteLine("glitch: " + value);
            }
            m_intensity = value;
        }
    }
}
