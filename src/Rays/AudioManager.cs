/*
 * Persistent audio hub with three kinds of output: one AudioSource per configured AudioElement for
 * sound effects, an extra shared source for raw clips, and a music player whose clip depends on
 * the screen or game mode. Instance finds the object tagged AudioManager or instantiates the
 * Resources prefab. Awake keeps the first instance across scenes and destroys any duplicates.
 * Volumes live in _sfxVolume and _musicVolume and are saved to PlayerPrefs by the setters. Every
 * assignment that checks _muted uses 0 instead of the stored volume. SetAudioPitchState routes the
 * music and effect sources through one of two mixer groups, chosen by the selected character.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Rays
{
    public class AudioManager : MonoBehaviour
    {
        // Constants
        private const string MUSIC_VOLUME_KEY = "Music_Volume";
        /// <summary>
        /// PlayerPrefs keys for the two volumes, written by the setters and read by
        /// RestoreAndSetSettings.
        /// </summary>
        private const string SFX_VOLUME_KEY = "Sfx_Volume";

        [SerializeField]
        protected List<AudioElement> _audioElements;

        /// <summary>
        /// Shared by every PlayAudio(AudioClip) call; each call replaces its clip and restarts it.
        /// </summary>
        private AudioSource _externalAudioSource;

        // Singleton Instance
        private static AudioManager _instance;
        private const string AUDIO_MANAGER_TAG = "AudioManager";
        private const string AUDIO_MANAGER_PATH = "Utils/AudioManager";

        [Space(30f)]
        public AudioClip _mainMenuMusic;
        public AudioClip _endlessMusic;
        public AudioClip _commonMissionMusic;
        public AudioClip _rareMissionMusic;
        public AudioClip _legendaryEpicMissionMusic;
        public AudioClip _missionLostMusic;
        public AudioClip _missionWonMusic;

        public static AudioManager Instance
        {
            get
            {
                // The lookup order is the cached instance, then a scene object with the tag, then
                // the prefab. If none exists, the property returns null.
                if (!_instance)
                {
                    GameObject temp = GameObject.FindGameObjectWithTag(AUDIO_MANAGER_TAG);
                    if (!temp)
                    {
                        GameObject prefab = (GameObject)Resources.Load(AUDIO_MANAGER_PATH);
                        if (prefab)
                        {
                            // If the prefab is active, its Awake runs during Instantiate and
                            // already sets _instance. The assignment below then stores the same
                            // component.
                            temp = Instantiate(prefab);
                        }
                    }

                    if (temp)
                    {
                        _instance = temp.GetComponent<AudioManager>();
                    }
                }

                return _instance;
            }
        }

        // Variables
        private float _musicVolume = .9f;
        private float _sfxVolume = 1f;
        private bool _pitchModifierActive;
        /// <summary>
        /// When set, the music and effect volume assignments below that check it use 0 in place of
        /// the stored volume.
        /// </summary>
        private bool _muted;

        [SerializeField]
        private AudioMixerGroup _pitchMixer;
        [SerializeField]
        private AudioMixerGroup _ampMixer;

        [SerializeField]
        private AudioSource _musicPlayer;

        [SerializeField]
        protected Animator _gridAnimator;

        private const string PLAY_BOOL = "Playing";

        // Core Methods
        private void Awake()
        {
            
            // _instance can already equal this when Instance found this object before its Awake
            // ran.
            if (_instance == null || _instance == this)
            {
                DontDestroyOnLoad(gameObject);
                _instance = this;

                // Sources exist only for elements that are in the list at Awake, and the other
                // methods read audioSource from these elements.
                for (int i = 0; i != _audioElements.Count; i++)
                {
                    AudioSource temp = gameObject.AddComponent<AudioSource>();
                    temp.playOnAwake = false;
                    _audioElements[i].audioSource = temp;
                }

                _externalAudioSource = gameObject.AddComponent<AudioSource>();
            }
            else
            {
                // DestroyImmediate removes the duplicate at once rather than at the end of the
                // frame.
                DestroyImmediate(gameObject);
            }
        }

        /// <summary>
        /// Faster routes to _pitchMixer and Amp routes to _ampMixer. Any other type, or turning the
        /// modifier off, sets no group, which sends output straight to the listener. The external
        /// source is left unchanged.
        /// </summary>
        public void SetAudioPitchState(bool pIsOn)
        {
            _pitchModifierActive = pIsOn;

            if (pIsOn)
            {
                // Reads the selected character from GameData.currentGameData, so that must be set
                // whenever the modifier is turned on.
                if (GameData.currentGameData.SelectedCharacter.pitchType == PitchType.Faster)
                {
                    _musicPlayer.outputAudioMixerGroup = _pitchMixer;
                }
                else if (GameData.currentGameData.SelectedCharacter.pitchType == PitchType.Amp)
                {
                    _musicPlayer.outputAudioMixerGroup = _ampMixer;
                }
                else
                {
                    _musicPlayer.outputAudioMixerGroup = null;
                }
            }
            else
            {
                _musicPlayer.outputAudioMixerGroup = null;

            }


            for (int i = 0; i != _audioElements.Count; i++)
            {
                if (_audioElements[i].audioSource != null)
                {
                    if (pIsOn)
                    {
                        if (GameData.currentGameData.SelectedCharacter.pitchType == PitchType.Faster)
                        {
                            _audioElements[i].audioSource.outputAudioMixerGroup = _pitchMixer;
                        }
                        else if (GameData.currentGameData.SelectedCharacter.pitchType == PitchType.Amp)
                        {
                            _audioElements[i].audioSource.outputAudioMixerGroup = _ampMixer;
                        }
                        else
                        {
                            _audioElements[i].audioSource.outputAudioMixerGroup = null;
                        }
                    }
                    else
                    {
                        _audioElements[i].audioSource.outputAudioMixerGroup = null;

                    }

                }
            }
        }


        /// <summary>
        /// Plays the clip on the shared external source at the SFX volume, or silently when muted.
        /// Starting a new clip cuts off the previous one.
        /// </summary>
        public void PlayAudio(AudioClip pTrack, bool pLoop = false, bool pSingle = false, float pVolume = 1f)
        {
            _externalAudioSource.clip = pTrack;
            _externalAudioSource.volume = _muted ? 0f : _sfxVolume;
            _externalAudioSource.Play();
        }

        /// <summary>
        /// Linear search that returns the first element whose type matches, or null when none does.
        /// </summary>
        private AudioElement GetAudioElement(AudioTracks pTrack)
        {
            AudioElement result = null;

            for (int i = 0; i < _audioElements.Count; i++)
            {
                if (_audioElements[i].type == pTrack)
                {
                    result = _audioElements[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// pLoop = false | pSingle = false
        /// </summary>
        public void PlayAudio(AudioTracks pTrack, bool pLoop = false, bool pSingle = false, float pVolume = 1f, float pPitch = 1f)
        {
            // Unknown tracks only log a warning below.
            AudioElement targetTrack = GetAudioElement(pTrack);

            if (targetTrack != null)
            {
                AudioSource mySource = targetTrack.audioSource;
                // Pitch is set before the single check, so a skipped single request still changes
                // the pitch of the sound already playing.
                mySource.pitch = pPitch;


                // Single mode starts the clip only when the source is idle. A request made while
                // it plays is dropped rather than restarting it.
                if (pSingle)
                {
                    if (!mySource.isPlaying)
                    {
                        mySource.clip = targetTrack.GetAudioClip();
                        mySource.loop = pLoop;
                        mySource.Play();
                        mySource.volume = _muted ? 0f : _sfxVolume;
                    }
                    return;
                }
                else
                {
                    mySource.loop = pLoop;
                    mySource.volume = _muted ? 0f : _sfxVolume;

                    mySource.clip = targetTrack.GetAudioClip();
                    // Looping clips replace whatever the source is playing, while one-shots layer
                    // over it, so rapid calls can overlap on one source.
                    if (pLoop)
                    {
                        mySource.Play();
                    }
                    else
                    {
                        mySource.PlayOneShot(mySource.clip);
                    }
                }
            }
            else
            {
                Debug.LogWarning("The selected audio is not included on the audio manager");
            }
        }

        public void StopAudio(AudioTracks pTrack)
        {
            AudioElement audioTrack = GetAudioElement(pTrack);

            if (audioTrack != null)
            {
                // Unknown tracks are ignored here, with no warning.
                audioTrack.audioSource.Stop();
            }
        }

        /// <summary>
        /// Saves and applies the volume directly, without the mute check. Mute(false) calls this to
        /// bring the music back.
        /// </summary>
        public void SetMusicVolume(float pVolume)
        {
            _musicVolume = pVolume;
            PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, _musicVolume);

            if (_musicPlayer)
            {
                _musicPlayer.volume = _musicVolume;
            }
        }

        public void SetSFXVolume(float pVolume)
        {
            _sfxVolume = pVolume;
            PlayerPrefs.SetFloat(SFX_VOLUME_KEY, _sfxVolume);

            // Resets every element source but not the external source, which picks up _sfxVolume
            // on its next PlayAudio.
            for (int i = 0; i < _audioElements.Count; i++)
            {
                _audioElements[i].audioSource.volume = _sfxVolume;
            }
        }

        public float GetSFXVolume()
        {
            return _sfxVolume;
        }

        public float GetMusicVolume()
        {
            return _musicVolume;
        }

        /// <summary>
        /// Unmuting goes through the setters, so it also writes both stored volumes back to
        /// PlayerPrefs.
        /// </summary>
        public void Mute(bool pMute)
        {
            _muted = pMute;
            if (pMute)
            {
                // Only the element sources and the music player are zeroed now. The external
                // source goes silent at its next PlayAudio.
                for (int i = 0; i < _audioElements.Count; i++)
                {
                    _audioElements[i].audioSource.volume = 0;
                }

                if (_musicPlayer)
                {
                    _musicPlayer.volume = 0;
                }
            }
            else
            {
                SetSFXVolume(_sfxVolume);
                SetMusicVolume(_musicVolume);
            }
        }

        /// <summary>
        /// A player that is already running is not restarted, so calling this twice keeps the
        /// current position.
        /// </summary>
        public void PlayMusic()
        {
            if (_musicPlayer)
            {
                if (!_musicPlayer.isPlaying)
                {
                    _musicPlayer.Play();
                }
            }
        }

        public void StopMusic()
        {
            if (_musicPlayer)
            {
                _musicPlayer.Stop();
            }
        }

        /// <summary>
        /// OTHER MUSIC TRACKS
        /// </summary>
        public void StartMainMenuMusic()
        {
            _musicPlayer.clip = _mainMenuMusic;

            _musicPlayer.volume = _muted ? 0f : _musicVolume;
            PlayMusic();
        }

        public void StartEndlessMusic()
        {
            _musicPlayer.clip = _endlessMusic;

            _musicPlayer.volume = _muted ? 0f : _musicVolume;

            PlayMusic();
        }

        public void StartMissonLostMusic()
        {
            _musicPlayer.clip = _missionLostMusic;

            _musicPlayer.volume = _muted ? 0f : _musicVolume;

            PlayMusic();
        }

        public void StartMissonWonMusic()
        {
            _musicPlayer.clip = _missionWonMusic;

            _musicPlayer.volume = _muted ? 0f : _musicVolume;

            PlayMusic();
        }

        /// <summary>
        /// Common mission music is the fallback. With a GameManager present, MissionStarter picks
        /// endless music, Easy picks common, Medium picks rare and Hard picks the legendary track.
        /// Other modes keep the fallback.
        /// </summary>
        public void StartMissonMusic()
        {
            _musicPlayer.clip = _commonMissionMusic;

            if (GameManager.Instance != null)
            {
                if (GameManager.currentGameMode == GameMode.MissionStarter)
                {
                    _musicPlayer.clip = _endlessMusic;
                }

                if (GameManager.currentGameMode == GameMode.MissionEasy)
                {
                    _musicPlayer.clip = _commonMissionMusic;
                }else if (GameManager.currentGameMode == GameMode.MissionMedium)
                {
                    _musicPlayer.clip = _rareMissionMusic;
                }
                else if (GameManager.currentGameMode == GameMode.MissionHard)
                {
                    _musicPlayer.clip = _legendaryEpicMissionMusic;
                }
            }

            _musicPlayer.volume = _muted ? 0f : _musicVolume;
            PlayMusic();
        }

        private void Delay()
        {
            _gridAnimator.SetBool(PLAY_BOOL, true);
        }

        /// <summary>
        /// Clears the grid animator's Playing bool and stops every coroutine started on this
        /// component.
        /// </summary>
        public void GameOver()
        {
            _gridAnimator.SetBool(PLAY_BOOL, false);
            StopAllCoroutines();
        }

        /// <summary>
        /// With nothing saved, music starts at 1 and SFX at 0.7, and the setters write these
        /// defaults back to PlayerPrefs.
        /// </summary>
        public void RestoreAndSetSettings()
        {
            SetMusicVolume(PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1f));
            SetSFXVolume(PlayerPrefs.GetFloat(SFX_VOLUME_KEY, 0.7f));
        }
    }
}
