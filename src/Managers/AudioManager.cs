/*
 * Plays music and sound effects by clip name, from a static table filled with the AudioClips under
 * Resources/Sounds. The private Instance property finds or creates the component and runs Init,
 * which adds one looping music source and a pool of eight 2D effect sources. Each public static
 * method goes through Instance first. Effects play on a free pooled source, at a world point, or
 * on a new source that is removed after the clip ends or after a set time. Unknown names only log
 * an error.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Managers
{
    public class AudioManager : MonoBehaviour
    {
        static AudioManager instance;
        const int MaxAudioSources = 8;

        AudioSource musicSource;
        AudioSource[] audioSources;

        /// <summary>
        /// Static, so it is loaded only once. Keys are clip names, and a later clip with the same
        /// name replaces an earlier one.
        /// </summary>
        static Dictionary<string, AudioClip> audioClips;

        static AudioManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // An AudioManager already placed in a scene is reused as found.
                    instance = FindObjectOfType<AudioManager>();

                    if (instance == null)
                    {
                        instance = new GameObject("AudioManager").AddComponent<AudioManager>();
                    }

                    // Init runs for a found or created instance, so the sources and clip table
                    // exist before the first play call returns.
                    instance.Init();
                }

                return instance;
            }
        }

        /// <summary>
        /// Adds new sources on every call, so only the Instance getter calls it, once for each
        /// newly cached instance.
        /// </summary>
        void Init()
        {
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.playOnAwake = false;
            musicSource.loop = true;
            musicSource.spatialBlend = 0.0f; // 2D

            audioSources = new AudioSource[MaxAudioSources];

            for (int i = 0; i < audioSources.Length; i++)
            {
                audioSources[i] = gameObject.AddComponent<AudioSource>();
                audioSources[i].playOnAwake = false;
                audioSources[i].loop = false;
                audioSources[i].spatialBlend = 0.0f; // 2D
            }

            if (audioClips == null)
            {
                audioClips = new Dictionary<string, AudioClip>();
                AudioClip[] sounds = Resources.LoadAll<AudioClip>("Sounds/");

                foreach (AudioClip clip in sounds) audioClips[clip.name] = clip;
            }
        }

        /// <summary>
        /// Returns the first pooled source whose isPlaying is false, or null when all eight report
        /// playing. The caller then skips the sound instead of cutting off another one.
        /// </summary>
        AudioSource GetFree2DAudioSource()
        {
            foreach (AudioSource source in audioSources) if (!source.isPlaying) return source;

            return null;
        }

        public static void PlayMusic(string fileName, float volume = 0.5f)
        {
            if (Instance == null) return;

            if (audioClips.ContainsKey(fileName))
            {
                AudioClip clip = audioClips[fileName];

                // Restarts only when the clip changes or the same clip has stopped, so asking
                // again for the playing track keeps its position and only updates the volume.
                if ((Instance.musicSource.clip != clip) || ((Instance.musicSource.clip == clip) && !Instance.musicSource.isPlaying))
                {
                    Instance.musicSource.clip = clip;
                    Instance.musicSource.Play();
                }

                Instance.musicSource.volume = volume;
            }
            else
            {
                Debug.LogError($"Не загружен аудио клип \"{fileName}\"");
            }
        }

        public static void StopMusic()
        {
            Instance.musicSource.Stop();
        }

        public static void PlaySound(string fileName, float volume = 1.0f)
        {
            if (Instance == null) return;

            if (audioClips.ContainsKey(fileName))
            {
                AudioSource source = Instance.GetFree2DAudioSource();
                // PlayOneShot leaves the source's clip field untouched, so any pooled source can
                // serve any name.
                if (source != null) source.PlayOneShot(audioClips[fileName], volume);
            }
            else
            {
                Debug.LogError($"Не загружен аудио клип \"{fileName}\"");
            }
        }

        public static void PlaySound(string fileName, Vector3 position, float volume = 1.0f)
        {
            if (Instance == null) return;

            // Uses no pooled source, since PlayClipAtPoint makes its own temporary object.
            if (audioClips.ContainsKey(fileName))
                AudioSource.PlayClipAtPoint(audioClips[fileName], position, volume);
            else
                Debug.LogError($"Не загружен аудио клип \"{fileName}\"");
        }

        /// <summary>
        /// With go set, the source is added to go as fully 3D sound; with go null, a new 2D object
        /// is made. Duration 0 plays once and is removed after the clip length. Any other value
        /// loops the clip until that many seconds pass; for example, 3.5 repeats a 1 s clip for 3.5
        /// s.
        /// </summary>
        public static AudioSource PlaySound(string fileName, GameObject go, float duration, float volume = 1.0f, float minDistance = 5.0f, float maxDistance = 50.0f)
        {
            if (Instance == null) return null;

            if (audioClips.ContainsKey(fileName))
            {
                AudioSource source = go == null ? new GameObject("TempAudioSource").AddComponent<AudioSource>() : go.AddComponent<AudioSource>();

                source.volume = volume;
                source.spatialBlend = go == null ? 0.0f : 1.0f;
                source.loop = duration != 0;
                source.clip = audioClips[fileName];
                source.minDistance = minDistance;
                source.maxDistance = maxDistance;
                source.Play();

                // On a caller's object only the component is destroyed, so go itself stays. The
                // temporary object is removed whole.
                if (go == null)
                    Destroy(source.gameObject, duration == 0 ? audioClips[fileName].length : duration);
                else
                    Destroy(source, duration == 0 ? audioClips[fileName].length : duration);

                return source;
            }
            else
            {
                Debug.LogError($"Не загружен аудио клип \"{fileName}\"");
                return null;
            }
        }
    }
}
