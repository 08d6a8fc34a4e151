/*
 * Passes an intensity straight on to the DigitalGlitch component held in its serialized field,
 * which Build assigns by reflection.
 */
using UnityEngine;

namespace EvbeVan.GGJ2020_Repair
{
    /// <summary>
    /// Drives the camera's image effects
    /// </summary>
    public class EffectsController : GenericSingleton<EffectsController>
    {
        [SerializeField]
        DigitalGlitch m_DigitalGlitch;

        public void setDigitalGlitch(float _Intensity)
        {
            m_DigitalGlitch.intensity = _Intensity;
        }
    }
}
