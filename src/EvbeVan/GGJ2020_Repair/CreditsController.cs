using System.Collections;
using UnityEngine;

namespace EvbeVan.GGJ2020_Repair
{
    /// <summary>
    /// Rolls the credits after the last scene, then opens the menu
    /// </summary>
    public class CreditsController : MonoBehaviour
    {
        [SerializeField]
        Transform m_CreditsTransform;

        public void InitCredits()
        {
            StartCoroutine(RollCreditsSequence());
        }

        IEnumerator RollCreditsSequence()
        {
            // From below the screen to above it (y -5 to 5) in 6 seconds.
            Vector2 _endPos = new Vector2(0, 6f);
            m_CreditsTransform.position = new Vector2(0, -6f);
            while ((Vector2)m_CreditsTransform.position != _endPos)
            {
                yield return new WaitForEndOfFrame();
                m_CreditsTransform.position = Vector2.MoveTowards(m_CreditsTransform.position, _endPos, Time.deltaTime * 2f);
            }

            gameObject.SetActive(false);
            GameplayController.instance.NormalizeGameplay();
        }
    }
}
