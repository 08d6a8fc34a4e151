using UnityEngine;

namespace EvbeVan.GGJ2020_Repair
{
    /// <summary>
    /// Plays the music on one source and the sounds on another
    /// </summary>
    public class AudioController : GenericSingleton<AudioController>
    {
        [SerializeField]
        AudioSource m_MusicSource;

        [SerializeField]
        AudioSource m_SoundSource;

        /// <summary>
        /// One clip for each AudioEnum value, in the enum's order
        /// </summary>
        [SerializeField]
        AudioClip[] m_AudioClips;

        public float setMusicPitch
        {
            set { m_MusicSource.pitch = value; }
        }

        public void PlayMusic(AudioEnum _Music)
        {
            m_MusicSource.clip = m_AudioClips[(int)_Music];
            m_MusicSource.Play();
        }

        public void StopMusic()
        {
            m_MusicSource.Stop();
        }

        public void PlaySound(AudioEnum _Sound, float _Volume)
        {
            m_SoundSource.PlayOneShot(m_AudioClips[(int)_Sound], _Volume);
        }

        public void PlayRandomSound(AudioEnum[] _Sounds, float _Volume)
        {
            PlaySound(_Sounds[Random.Range(0, _Sounds.Length)], _Volume);
        }
    }
}
