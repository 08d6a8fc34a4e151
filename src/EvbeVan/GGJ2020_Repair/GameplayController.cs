/*
 * Runs the baby-dragging game through three states: Menu, Gameplay and End. NormalizeGameplay
 * resets the scene for the current state and, in Gameplay, starts LevelFlowSequence, which walks a
 * baby along the current level's points and turns a black screen on at cut points. Each frame a
 * second baby follows the mouse while dragged and is compared with the walking one; holding it
 * close enough fills the satisfaction bar. A full bar ends the round through setSuccess or
 * MenuSuccess, which play a transition, move or reset the saved level and set the next state. The
 * states cycle from Menu to Gameplay to End and back to Menu with credits.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace EvbeVan.GGJ2020_Repair
{
    public class GameplayController : GenericSingleton<GameplayController>
    {
        /// <summary>
        /// Selects how NormalizeGameplay sets up the scene and which rule
        /// CheckBabyDistanceWithBlackScreen applies; it changes only at the end of a round.
        /// </summary>
        GameStates m_currentState;

        [SerializeField]
        TextMeshProUGUI m_sceneText;

        [SerializeField]
        TextMeshProUGUI m_vhsDateTxt;

        [SerializeField]
        CreditsController m_CreditsObj;

        /// <summary>
        /// Level asset taken from GameController.Levels when a Gameplay round is set up; its Points
        /// give the walking baby's path.
        /// </summary>
        SingleLevel m_CurrentLevel;

        /// <summary>
        /// Difficulty values recomputed by NormalizeGameplay from how far the player is through the
        /// levels; see there for worked numbers.
        /// </summary>
        float m_correctDistance;
        float m_correctFillRate;
        float m_incorrectDrainRate;
        float m_babyMoveSpeed;

        /// <summary>
        /// Index of the path point the walking baby last reached.
        /// </summary>
        int m_currentPoint;

        /// <summary>
        /// Set when the bar fills. It stops the distance check, stops black-screen changes along
        /// the path and makes LevelFlowSequence take its success branch; only NormalizeGameplay
        /// clears it.
        /// </summary>
        bool m_isComplete;

        /// <summary>
        /// Toggling the objects back and forth to prevent appearing on screen
        /// </summary>
        [SerializeField]   
        GameObject[] m_toggleObjects;

        /// <summary>
        /// Marker placed where the walking baby stood at a cut point, so the player can see where
        /// it was hidden.
        /// </summary>
        [SerializeField]
        Transform m_BabyPointTransform;

        [Space]
        [SerializeField]
        Image m_SatisfactionBar;

        [Space]
        [SerializeField]
        GameObject m_BlackScreen;

        [SerializeField]
        GameObject m_vhsBackgroundObj;

        /// <summary>
        /// Baby that walks the level path on its own.
        /// </summary>
        [SerializeField]
        Transform m_BabyTransform;

        /// <summary>
        /// Baby the player drags; its distance to m_BabyTransform is what fills the bar.
        /// </summary>
        [SerializeField]
        Transform m_BabyDragTransform;

        /// <summary>
        /// Offset from the mouse to the dragged baby at grab time, so the baby does not jump to sit
        /// centred on the cursor.
        /// </summary>
        Vector2 m_BabyDragOffset;
        bool m_isBabyDragging;

        void Start()
        {
            m_CreditsObj.gameObject.SetActive(false);
            NormalizeGameplay();
        }
        
        void Update()
        {
            // Dragging runs first, so the distance check uses this frame's dragged position.
            DragAndDropBaby();
            CheckBabyDistanceWithBlackScreen();
        }
        
        void setToggleObjectsActive(bool _isNotComplete)
        {
            // Even and odd slots always get opposite states: with _isNotComplete true, four
            // objects end up off, on, off, on, and false swaps them.
            for (int j = 0; j < m_toggleObjects.Length; j++)
            {
                //To toggle objects back and forth
                if (j % 2 == 0)
                {
                    m_toggleObjects[j].SetActive(!_isNotComplete);
                }
                else
                {
                    m_toggleObjects[j].SetActive(_isNotComplete);
                }
            }
        }

        //When player achieves the swap animations
        IEnumerator PlayerFinishLevelAnimSequence()
        {
            // Hides the walking baby and spawns a feather effect from the pool where it stood.
            m_BabyTransform.gameObject.SetActive(false);
            ObjectPooler.instance.instance_create(PooledObjectsEnum.FeathersPar, m_BabyTransform.position, Quaternion.identity);      

            if (m_currentState == GameStates.End)
            {
                AudioController.instance.StopMusic();
            }

            yield return new WaitForSeconds(1.5f);


            // In the End state the music was stopped above, and this extra wait makes the pause 4
            // seconds in total instead of 1.5.
            if (m_currentState == GameStates.End)
            {
                yield return new WaitForSeconds(2.5f);
            }

            AudioController.instance.PlaySound(AudioEnum.sceneNext, 1f);
            // A strong glitch for half a second, then back to the low resting level of 0.015 that
            // other routines also use.
            EffectsController.instance.setDigitalGlitch(0.85f);
            yield return new WaitForSeconds(0.5f);
            EffectsController.instance.setDigitalGlitch(0.015f);
        }

        public void NormalizeGameplay()
        {
            // Progress runs from 0 on the first level toward 1. With 4 levels and CurrentLevel 2
            // it is 0.5, giving a match distance of 0.95, fill and drain rates of 0.3375 each and
            // a move speed of 3.25, so later levels need a closer match against a stronger drain
            // and a faster baby.
            float getProgress = GameController.instance.PlayerData.CurrentLevel / ((float)GameController.instance.Levels.Count);

            m_correctDistance = Mathf.Lerp(1.3f, 0.6f, getProgress);
            m_correctFillRate = Mathf.Lerp(0.225f, 0.45f, getProgress);
            m_incorrectDrainRate = Mathf.Lerp(0.175f, 0.5f, getProgress);
            m_babyMoveSpeed = Mathf.Lerp(2.5f, 4f, getProgress);
            // Must be cleared before the Gameplay case starts LevelFlowSequence, which reads it at
            // its start to choose between a normal round and the success branch.
            m_isComplete = false;
            AudioController.instance.PlayMusic(AudioEnum.GameMusic);

            m_vhsDateTxt.gameObject.SetActive(false);     

            m_BabyPointTransform.gameObject.SetActive(false);

            m_vhsBackgroundObj.SetActive(false);
            m_BabyTransform.gameObject.SetActive(true);
            m_BabyDragTransform.gameObject.SetActive(true);
            // Default spot for the dragged baby; Menu and End override it below, and Gameplay
            // keeps it at the origin.
            m_BabyDragTransform.position = Vector2.zero;

            int getCurrentLevel = GameController.instance.PlayerData.CurrentLevel;
            switch (m_currentState)
            {
                // In Menu and End the two babies are placed 4 units apart vertically, swapped
                // between the two states, and no LevelFlowSequence is started for them.
                case GameStates.Menu:
                    AudioController.instance.setMusicPitch = 0.75f;
                    m_sceneText.text = "Drag the baby to its real body.";

                    m_vhsBackgroundObj.SetActive(true);
                    m_BabyTransform.position = new Vector2(0, 2f);
                    m_BabyDragTransform.position = new Vector2(0, -2f);
                    break;
                case GameStates.Gameplay:
                    AudioController.instance.setMusicPitch = 1f;
                    m_CurrentLevel = GameController.instance.Levels[getCurrentLevel];
                    // Started by name, so that setSuccess can stop and restart it by the same
                    // name.
                    StartCoroutine("LevelFlowSequence");

                    // Shown one-based, so CurrentLevel 0 reads Scene 1.
                    m_sceneText.text = "Scene " + (getCurrentLevel + 1).ToString();
                    break;
                case GameStates.End:
                    m_vhsDateTxt.gameObject.SetActive(true);
                    m_vhsDateTxt.text = System.DateTime.Now.ToString();

                    m_sceneText.text = "Last Scene";
                    AudioController.instance.setMusicPitch = 0.5f;
                    m_vhsBackgroundObj.SetActive(true);
                    m_BabyTransform.position = new Vector2(0, -2f);
                    m_BabyDragTransform.position = new Vector2(0, 2f);
                    break;
            }
                    
            // Resets the toggled objects and empties the bar for the new round.
            setToggleObjectsActive(true);
            m_SatisfactionBar.fillAmount = 0;
        }
        IEnumerator LevelFlowSequence()
        {
            // Set when the last level is finished, so that the run ends by switching to the End
            // state.
            bool _isEnd = false;
            System.Action _playNoiseAction = delegate
            {
                AudioController.instance.PlayRandomSound(
                new[] { AudioEnum.videoCut1, AudioEnum.videoCut2, AudioEnum.videoCut3 }, 1f);
            };

            //To increment the player total level 
            if (m_isComplete)
            {
                // Below the last level, the level advances and is saved. On the last level, index
                // Count - 1, it wraps to 0 and the save is deleted, so a later session starts from
                // the first level; with 3 levels, finishing index 2 takes this branch.
                if (GameController.instance.PlayerData.CurrentLevel < GameController.instance.Levels.Count - 1)
                {
                    GameController.instance.PlayerData.CurrentLevel++;
                    GameController.instance.PlayerDataManipulation(PlayerDataState.Save);
                }
                else
                {
                    GameController.instance.PlayerData.CurrentLevel = 0;
                    GameController.instance.PlayerDataManipulation(PlayerDataState.Delete);
                    _isEnd = true;
                }

                AudioController.instance.PlaySound(AudioEnum.sceneSuccess, 1f);

                yield return StartCoroutine(TransitionToCloudsSequence());
            }
         
            // In the success branch this is still the level just finished, so its path is replayed
            // once with the black screen off before the next level is set up.
            PointStruct[] _getPoints = m_CurrentLevel.Points;

            // Replays the whole path until a success restart sets m_isComplete; a normal round
            // never leaves this loop on its own.
            while (true)
            {
                m_currentPoint = 0;
                m_BabyTransform.position = _getPoints[m_currentPoint].PointPos;
                yield return new WaitForSeconds(0.5f);

                // Walks point to point; a level with a single point stands still and only waits
                // between replays.
                while (m_currentPoint < _getPoints.Length - 1)
                {                      
                    Vector2 _expectedPos = _getPoints[m_currentPoint + 1].PointPos;
                    // Vector2.MoveTowards lands exactly on the target without overshooting, so
                    // this equality test does end. The step per frame is speed times frame time:
                    // at 2.5 units per second and 60 fps it is about 0.04 units.
                    while ((Vector2)m_BabyTransform.position != _expectedPos)
                    {                  
                        yield return new WaitForEndOfFrame();
                        m_BabyTransform.position = Vector2.MoveTowards(m_BabyTransform.position, _expectedPos, Time.deltaTime * m_babyMoveSpeed);
                    }

                    m_currentPoint++;

                    // Cuts are only acted on in an unfinished round; during the success replay the
                    // black screen stays off, as TransitionToCloudsSequence left it.
                    if (!m_isComplete)
                    {
                        // The black screen follows the IsCut flag of the point just reached, and
                        // in Gameplay the distance check only runs while it is on.
                        m_BlackScreen.SetActive(_getPoints[m_currentPoint].IsCut);
                        if (m_BlackScreen.activeSelf)
                        {
                            //Whenever player is facing the black screen, which will playing the noises
                            _playNoiseAction.Invoke();
                            m_BabyPointTransform.position = m_BabyTransform.position;
                            m_BabyPointTransform.gameObject.SetActive(true);

                        }
                        else
                        {
                            // An active marker means the previous point was a cut, so this point
                            // ends a cut and also gets a noise.
                            if (m_BabyPointTransform.gameObject.activeSelf)
                            {
                                _playNoiseAction.Invoke();
                            }

                            m_BabyPointTransform.gameObject.SetActive(false);
                        }
                    }
                }

                if (m_isComplete)
                {
                    break;
                }

                //To reset the level again
                yield return new WaitForSeconds(0.5f);
            }
           

            // After the success replay comes a pause and the finish animation, then
            // NormalizeGameplay sets up the next level, or the End scene if the last level was
            // done.
            yield return new WaitForSeconds(1f);

            yield return StartCoroutine(PlayerFinishLevelAnimSequence());

            if (_isEnd)
            {
                m_currentState = GameStates.End;
            }

            NormalizeGameplay();
        }

        IEnumerator TransitionToCloudsSequence()
        {
            // Hides the marker and the dragged baby so that only the walking baby stays visible
            // during the transition.
            m_BabyPointTransform.gameObject.SetActive(false);
            m_BabyDragTransform.gameObject.SetActive(false);
         
            EffectsController.instance.setDigitalGlitch(0.75f);
            yield return new WaitForSeconds(1f);
            m_BlackScreen.SetActive(false);
            EffectsController.instance.setDigitalGlitch(0.015f);
           
            m_vhsBackgroundObj.SetActive(false);
      
            // Flips the toggled objects to the opposite set from the one NormalizeGameplay shows.
            setToggleObjectsActive(false);   
        }

        /// <summary>
        /// Common routine for MENU and CREDITS
        /// </summary>
        IEnumerator MenuSuccess()
        {
            // Set on the first frame, before any yield, so the distance check stops at once and
            // does not start this routine again while the bar stays full.
            m_isComplete = true;
           
            m_sceneText.text = string.Empty;
            AudioController.instance.PlaySound(AudioEnum.sceneSuccess, 1f);
            yield return StartCoroutine(TransitionToCloudsSequence());
           
            yield return new WaitForSeconds(1f);

            yield return StartCoroutine(PlayerFinishLevelAnimSequence());
            // From Menu the game enters Gameplay. From End it returns to Menu and shows the
            // credits without calling NormalizeGameplay, so m_isComplete stays true and the
            // distance check stays off.
            switch (m_currentState)
            {
                case GameStates.Menu:
                    m_currentState = GameStates.Gameplay;
                    NormalizeGameplay();
                    break;
                case GameStates.End:
                    m_currentState = GameStates.Menu;
                    m_CreditsObj.gameObject.SetActive(true);
                    m_CreditsObj.InitCredits();
                    break;
            }
        }

        /// <summary>
        /// The checker for the baby and the black screen
        /// The clamp for threshold is required
        /// For game feel
        /// </summary>
        void CheckBabyDistanceWithBlackScreen()
        {
            // Once the round is complete the bar is left as it is until NormalizeGameplay resets
            // it.
            if (m_isComplete)
            {
                return;
            }

            bool isCorrect = false;

            switch (m_currentState)
            {
                case GameStates.Menu:
                    // Menu: within 0.3 units the bar fills at 0.5 per second, so 2 seconds of
                    // holding fills it, and away from it the bar drains at 0.65 per second.
                    // MoveTowards reaches exactly 1, so the equality test below does fire.
                    isCorrect = Vector2.Distance(m_BabyDragTransform.position, m_BabyTransform.position) < 0.3f;
                    m_SatisfactionBar.fillAmount = Mathf.MoveTowards(m_SatisfactionBar.fillAmount, isCorrect ? 1f : 0f,
                    Time.deltaTime * (isCorrect ? 0.5f : 0.65f));
                    if (m_SatisfactionBar.fillAmount == 1f)
                    {
                        StartCoroutine("MenuSuccess");
                    }
                    break;

                case GameStates.Gameplay:
                    // In Gameplay the bar only changes while the black screen is on; between cuts
                    // it keeps its value.
                    if (m_BlackScreen.activeSelf)
                    {
                        // Uses the difficulty values from NormalizeGameplay: on the first level
                        // the match distance is 1.3 and the bar fills at 0.225 per second, so
                        // about 4.4 seconds of continuous holding fills it.
                        isCorrect = Vector2.Distance(m_BabyDragTransform.position, m_BabyTransform.position) < m_correctDistance;
                        m_SatisfactionBar.fillAmount = Mathf.MoveTowards(m_SatisfactionBar.fillAmount, isCorrect ? 1f : 0f,
                        Time.deltaTime * (isCorrect ? m_correctFillRate : m_incorrectDrainRate));

                        if (m_SatisfactionBar.fillAmount == 1f)
                        {
                            setSuccess();
                        }
                    }  
                    break;

                case GameStates.End:
                    // End uses the same 0.3 units as Menu but slower rates, so filling takes about
                    // 2.9 seconds.
                    isCorrect = Vector2.Distance(m_BabyDragTransform.position, m_BabyTransform.position) < 0.3f;
                    m_SatisfactionBar.fillAmount = Mathf.MoveTowards(m_SatisfactionBar.fillAmount, isCorrect ? 1f : 0f,
                    Time.deltaTime * (isCorrect ? 0.35f : 0.45f));
                    if (m_SatisfactionBar.fillAmount == 1f)
                    {
                        StartCoroutine("MenuSuccess");
                    }
                    break;
            }
        }

        void setSuccess()
        {
            // Stopping the looping run and starting a fresh one makes LevelFlowSequence take its
            // success branch from the top.
            m_isComplete = true;
            StopCoroutine("LevelFlowSequence");
            StartCoroutine("LevelFlowSequence");
        }

        void DragAndDropBaby()
        {
            if (m_isBabyDragging)
            {
                // Follows the mouse while keeping the grab offset, then is held inside the play
                // area: x from -8.6 to 8.6 and y from -3.4 to 4.
                m_BabyDragTransform.position = GameController.instance.getMouseWorldPos + m_BabyDragOffset;

                m_BabyDragTransform.position = new Vector2(Mathf.Clamp(m_BabyDragTransform.position.x, -8.6f, 8.6f),
                    Mathf.Clamp(m_BabyDragTransform.position.y, -3.4f, 4f));
            }

            if (Input.GetMouseButtonDown(0) && !m_isBabyDragging)
            {
                Vector2 getMousePos = GameController.instance.getMouseWorldPos;
                // A zero-direction ray acts as a point test at the mouse position and returns the
                // collider under the cursor, if any.
                RaycastHit2D getRayHit = Physics2D.Raycast(getMousePos, Vector2.zero);
                if (getRayHit.collider != null)
                {
                    //Clicked on the baby
                    if (getRayHit.collider.CompareTag("Baby"))
                    {
                        // The offset is taken from the dragged baby's transform, whichever object
                        // carries the Baby tag.
                        m_BabyDragOffset = (Vector2)m_BabyDragTransform.position - getMousePos;
                        m_isBabyDragging = true;
                    }
                }
            }
            else if (!Input.GetMouseButton(0) && m_isBabyDragging)
            {
                // The drag ends on the first frame the button is no longer held.
                m_isBabyDragging = false;
            }
        }
    }
}
