/*
 * Keeps app-wide state that survives scene loads: it loads the saved player progress once when the
 * first instance wakes, holds the list of level assets, gives the mouse position in world space
 * and handles the screenshot and quit keys every frame. Progress is kept under one PlayerPrefs key
 * as JSON that is AES-encrypted and then Base64-encoded. PlayerDataManipulation handles Save, Load
 * and Delete, and AESEncryption is the one routine for both directions. The level list is
 * serialized and can also be rebuilt from Resources by CaptureLevels.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EvbeVan.GGJ2020_Repair
{
    public class GameController : GenericSingleton<GameController>
    {
        [SerializeField]
        Camera m_CameraComponent;

        /// <summary>
        /// Starts as a fresh PlayerData with CurrentLevel 0 and is replaced as a whole when a saved
        /// copy is loaded.
        /// </summary>
        PlayerData m_PlayerData = new PlayerData();

        public PlayerData PlayerData
        {
            get { return m_PlayerData; }
        }

        [SerializeField]
        List<SingleLevel> m_Levels = new List<SingleLevel>();
        public List<SingleLevel> Levels
        {
            get { return m_Levels; }
        }

        public Vector2 getMouseWorldPos
        {
            // Input.mousePosition has z 0, and the result is narrowed to a Vector2, so only x and
            // y of the world point are kept.
            get { return m_CameraComponent.ScreenToWorldPoint(Input.mousePosition); }
        }

        protected override void Awake()
        {
            // The event must be set before base.Awake, because the base class runs it and rejects
            // duplicates only when an event is present; so the frame rate cap and the save load
            // happen only for the first instance.
            SingletonEvent = delegate
            {
                Application.targetFrameRate = 60;
                PlayerDataManipulation(PlayerDataState.Load);
            };

            base.Awake();           
        }

        private void Update()
        {
            CaptureScreenshot();
            CheckQuit();
        }

        void CheckQuit()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }

        void CaptureScreenshot()
        {
            if (Input.GetKeyDown(KeyCode.F9))
            {
                int _screenshotIndex = 100;
                string getScreenshotString = "Screenshot{0}.png";

                // Starts at 100 and counts up past file names already present in the current
                // folder, where the relative name below is saved.
                while (File.Exists(string.Format(getScreenshotString, _screenshotIndex)))
                {
                    _screenshotIndex++;
                }

                Application.CaptureScreenshot(string.Format(getScreenshotString, _screenshotIndex));
            }
        }

        /// <summary>
        /// Level loader
        /// </summary>
        public void CaptureLevels()
        {
            m_Levels.Clear();

            // Level files are numbered from 1, so Levels[0] holds Level_1. Loading stops at the
            // first missing number: Level_1, Level_2 and Level_4 yield only two levels, and a
            // missing Level_1 leaves the list empty.
            int j = 1;
            while (true)
            {
                var getObj = Resources.Load<SingleLevel>("Levels/Level_" + j);
                if (getObj != null)
                {
                    m_Levels.Add(getObj);
                }
                else
                {
                    break;
                }

                j++;
            }

            Debug.LogWarning("Levels captured!");
        }

        public void PlayerDataManipulation(PlayerDataState _WhichState)
        {
            string getKey = "PlayerData";
            // Checked once up front; Load and Delete do nothing when no save exists, so Load then
            // keeps the current in-memory data.
            bool isKeyPresentInDataBase = PlayerPrefs.HasKey(getKey);

            switch (_WhichState)
            {
                case PlayerDataState.Save:
                    PlayerPrefs.SetString(getKey, AESEncryption(JsonMapper.ToJson(m_PlayerData), true));
                    break;
                case PlayerDataState.Load:
                    if (isKeyPresentInDataBase)
                    {
                        m_PlayerData = JsonMapper.ToObject<PlayerData>(AESEncryption(PlayerPrefs.GetString(getKey), false));
                    }   
                    break;
                case PlayerDataState.Delete:
                    // Delete removes only the stored copy; m_PlayerData in memory is left as it
                    // is.
                    if (isKeyPresentInDataBase)
                    {
                        PlayerPrefs.DeleteKey(getKey);
                    }
                    break;
            }
        }

        /// <summary>
        /// Encrypts when _ToEncrypt is true, turning UTF-8 text into Base64 text, and decrypts when
        /// false, turning Base64 back into UTF-8 text, so Load can pass in exactly what Save
        /// stored.
        /// </summary>
        public string AESEncryption(string _GetString, bool _ToEncrypt)
        {
            byte[] _Key = Encoding.UTF8.GetBytes("12345678901234567890123456789012");

            byte[] _Input = _ToEncrypt ? Encoding.UTF8.GetBytes(_GetString) : System.Convert.FromBase64String(_GetString);

            RijndaelManaged RMCrypto = new RijndaelManaged();
            RMCrypto.Key = _Key;
            // ECB uses no IV, so the Base64 text and the fixed key are all that decryption needs;
            // PKCS7 padding lets input of any length go through in one TransformFinalBlock call.
            RMCrypto.Mode = CipherMode.ECB;
            RMCrypto.Padding = PaddingMode.PKCS7;

            ICryptoTransform getTransformer = _ToEncrypt ? RMCrypto.CreateEncryptor() : RMCrypto.CreateDecryptor();

            byte[] _Results = getTransformer.TransformFinalBlock(_Input, 0, _Input.Length);

            return _ToEncrypt ? System.Convert.ToBase64String(_Results) : Encoding.UTF8.GetString(_Results);
        }

    }

    public class PlayerData
    {
        /// <summary>
        /// Zero-based index into GameController.Levels of the level being played.
        /// </summary>
        int m_currentLevel;

        public int CurrentLevel
        {
            get { return m_currentLevel; }
            set { m_currentLevel = value; }
        }
    }
}
