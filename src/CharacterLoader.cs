/*
 * Shows one character model at a time in menu scenes and switches on the camera layout that goes
 * with it. A character with an empty prefab reference is shown by tinting the built-in default
 * object. Any other character is instantiated from Resources once, placed beside the default
 * object with the same local transform, and stored in a dictionary by id, so later requests only
 * reactivate it. LoadCharacter does this synchronously; LoadCharacterAsync does it in a coroutine
 * that a newer request can replace. Both paths record the shown id in _loadedCharacter, skip
 * reloading when the id matches, and refresh the face and layout on every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Characters;
using UnityEngine;

public class CharacterLoader : MonoBehaviour
{
    public enum CameraLayout
    {
        MainMenu,
        CharacterSelect,
        ScoreCard,
        CharacterUnlocked
    }

    /// <summary>
    /// Each entry pairs a layout enum value with the object enabled for it; LoadLayout scans the
    /// whole array.
    /// </summary>
    [SerializeField] private CameraConfiguration[] _layouts;
    [SerializeField] private GameObject _defaultCharacter;
    [SerializeField] private Transform _pivot;
    [SerializeField] private TapAnimateCharacter _tapAnimaterCharacter;

    private MenuCharacter _characterAnimationController;
    /// <summary>
    /// Id of the character last requested; a match lets a load go straight to face and layout. It
    /// is set before loading starts, so a cancelled async load has to clear it.
    /// </summary>
    private string _loadedCharacter;
    private VisualCharacterSounds _characterSounds;
    private VisualCharacter _visualCharacter;
    private Action<bool> _onCharacterLoaded;
    /// <summary>
    /// Last async request; the same-id branch of the coroutine checks it so that it does not report
    /// completion while a load is still running.
    /// </summary>
    ResourceRequest asyncLoad;
    private Coroutine _loadCoroutine;
    /// <summary>
    /// True from the start of a Resources load until the instance is cached; it tells
    /// LoadCharacterAsync whether a stopped coroutine left no object behind for _loadedCharacter.
    /// </summary>
    private bool _asyncLoadPending;
    /// <summary>
    /// Cache of instantiated models by character id; ResetCharacters deactivates entries but does
    /// not destroy them.
    /// </summary>
    private Dictionary<string, GameObject> _loadedCharacters = new Dictionary<string, GameObject>();

    public Transform Pivot
    {
        get { return _pivot; }
    }

    public MenuCharacter CharacterAnimationController
    {
        get { return _characterAnimationController; }
    }

    public void ChangeFace(FaceType pFace)
    {
        _visualCharacter.SetFace(pFace);
    }

    public void LoadCharacter(string pCharacterId, CameraLayout pCameraLayout, FaceType pFace = FaceType.Default)
    {
        LoadCharacter(CharactersDataSet.Instance.GetCharacter(pCharacterId), pCameraLayout, pFace);
    }

    public void LoadCharacter(CharacterData pData, CameraLayout pCameraLayout, FaceType pFace = FaceType.Default)
    {
        // Hiding every cached model before loading leaves only the requested one active.
        if (_loadedCharacter != pData.id)
        {
            _loadedCharacter = pData.id;
            ResetCharacters();
            // An empty prefab reference selects the default object, tinted with the character's
            // color.
            if (pData.prefabReference != string.Empty)
            {
                _defaultCharacter.gameObject.SetActive(false);
                if (!LoadFromCache(pData, pFace))
                {
                    GameObject _visualObject = GeneralFunctions.InstantiateFromResources(pData.GetMenuPrefabReference());
                    _visualObject.transform.SetParent(_defaultCharacter.transform.parent);
                    _visualObject.transform.localPosition = _defaultCharacter.transform.localPosition;
                    _visualObject.transform.localScale = _defaultCharacter.transform.localScale;
                    _visualObject.transform.localRotation = _defaultCharacter.transform.localRotation;
                    // The id was not in the cache (LoadFromCache returned false), so Add cannot
                    // meet a duplicate key here.
                    _loadedCharacters.Add(pData.id, _visualObject);
                    _visualCharacter = _visualObject.GetComponent<VisualCharacter>();
                    _visualCharacter.SetFace(pFace);
                    // Menu animation and sound components are added only when the animator object
                    // has no MenuCharacter; a prefab that already carries one keeps it, and the
                    // controller field is left unchanged.
                    if (_visualCharacter != null && _visualCharacter.CharacterAnimator.gameObject.GetComponent<MenuCharacter>() == null)
                    {
                        _characterAnimationController =
                            _visualCharacter.CharacterAnimator.gameObject.AddComponent<MenuCharacter>();
                        if (_tapAnimaterCharacter != null)
                        {
                            _tapAnimaterCharacter.AssignMenuCharacter(_characterAnimationController);
                        }
                        _characterSounds =
                            _visualCharacter.CharacterAnimator.gameObject.AddComponent<VisualCharacterSounds>();
                    }
                    // Prefabs whose reference contains "default" are tinted the same way as the
                    // fallback object.
                    if (pData.prefabReference.Contains("default"))
                    {
                        LoadColor(_visualObject, pData);
                    }
                }
            }
            else
            {
                _defaultCharacter.gameObject.SetActive(true);
                LoadColor(_defaultCharacter, pData);
            }
        }
        // Runs on every call, repeats of the same id included, so the face can change without a
        // reload.
        if (_visualCharacter != null)
        {
            _visualCharacter.SetFace(pFace);
        }
        LoadLayout(pCameraLayout);
    }

    public void LoadCharacterAsync(string pCharacterId, CameraLayout pCameraLayout, Action<bool> pCallback = null, FaceType pFace = FaceType.Default)
    {
        _onCharacterLoaded = pCallback;
        LoadCharacterAsync(CharactersDataSet.Instance.GetCharacter(pCharacterId), pCameraLayout, pCallback, pFace);
    }

    public void LoadCharacterAsync(CharacterData pData, CameraLayout pCameraLayout, Action<bool> pCallback = null, FaceType pFace = FaceType.Default)
    {
        _onCharacterLoaded = pCallback;
        // A running load is stopped first. If it was mid-load, nothing was cached, so clearing
        // _loadedCharacter makes the new request load again even for the same id.
        if (_loadCoroutine != null)
        {
            StopCoroutine(_loadCoroutine);
            if (_asyncLoadPending)
            {
                _loadedCharacter = null;
            }
        }
        _loadCoroutine = StartCoroutine(LoadCharacterAsyncCoroutine(pData, pCameraLayout, pFace));
    }

    public void ShowJumpIntro()
    {
        _visualCharacter.ShowJumpIntro();
    }

    private IEnumerator LoadCharacterAsyncCoroutine(CharacterData pData, CameraLayout pCameraLayout, FaceType pFace = FaceType.Default)
    {
        if (_loadedCharacter != pData.id)
        {
            _loadedCharacter = pData.id;
            ResetCharacters();
            if (pData.prefabReference != string.Empty)
            {
                _defaultCharacter.gameObject.SetActive(false);
                if (!LoadFromCache(pData, pFace))
                {

                    string path = pData.GetMenuPrefabReference();

                    _asyncLoadPending = true;
                    asyncLoad = Resources.LoadAsync<GameObject>(path);
                    asyncLoad.priority = 0;
                    // Polls once per frame end until Resources finishes; the coroutine can be
                    // stopped at any of these yields.
                    while (!asyncLoad.isDone)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    // When the load fails, the coroutine ends without calling the callback or
                    // switching the layout.
                    if (asyncLoad.asset == null)
                    {
                        Debug.LogError("Couldnt load prefab in an async manner.");
                        yield break;
                    }

                    GameObject _visualObject = Instantiate((GameObject)asyncLoad.asset);
                    _visualObject.transform.SetParent(_defaultCharacter.transform.parent);
                    _visualObject.transform.localPosition = _defaultCharacter.transform.localPosition;
                    _visualObject.transform.localScale = _defaultCharacter.transform.localScale;
                    _visualObject.transform.localRotation = _defaultCharacter.transform.localRotation;
                    _loadedCharacters.Add(pData.id, _visualObject);
                    _asyncLoadPending = false;
                    _visualCharacter = _visualObject.GetComponent<VisualCharacter>();
                    _visualCharacter.SetFace(pFace);
                    if (_visualCharacter != null && _visualCharacter.CharacterAnimator.gameObject.GetComponent<MenuCharacter>() == null)
                    {
                        _characterAnimationController = 
                            _visualCharacter.CharacterAnimator.gameObject.AddComponent<MenuCharacter>();
                        if (_tapAnimaterCharacter != null)
                        {
                            _tapAnimaterCharacter.AssignMenuCharacter(_characterAnimationController);
                        }
                        _characterSounds =
                            _visualCharacter.CharacterAnimator.gameObject.AddComponent<VisualCharacterSounds>();
                    }

                    if (pData.prefabReference.Contains("default"))
                    {
                        LoadColor(_visualObject, pData);
                    }
                    // A fresh load calls the callback before switching the layout, while the
                    // cached and default branches switch the layout first.
                    if (_onCharacterLoaded != null)
                    {
                        _onCharacterLoaded(true);
                    }
                    LoadLayout(pCameraLayout);
                }
                else
                {
                    LoadLayout(pCameraLayout);
                    if (_onCharacterLoaded != null)
                    {
                        _onCharacterLoaded(true);
                    }  
                }
            }
            else
            {
                _defaultCharacter.gameObject.SetActive(true);
                LoadColor(_defaultCharacter, pData);
                LoadLayout(pCameraLayout);
                if (_visualCharacter != null)
                {
                    _visualCharacter.SetFace(pFace);
                }
                if (_onCharacterLoaded != null)
                {
                    _onCharacterLoaded(true);
                }
            }
        }
        else
        {
            LoadLayout(pCameraLayout);
            if (_visualCharacter != null)
            {
                _visualCharacter.SetFace(pFace);
            }
            // The callback is held back while an earlier async request has not finished.
            if (_onCharacterLoaded != null && (asyncLoad == null || asyncLoad.isDone))
            {
                _onCharacterLoaded(true);
            }
        }
    }

    public VisualCharacter GetVisualCharacter()
    {
        return _visualCharacter;
    }

    private void OnDisable()
    {
        if (_characterSounds != null)
        {
            _characterSounds.StopAllSounds();
        }
    }

    /// <summary>
    /// Renderer.material gives each renderer its own material instance, so the tint does not change
    /// the shared asset.
    /// </summary>
    private void LoadColor(GameObject pObject, CharacterData pData)
    {
        Renderer[] _renderers = pObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].material.color = pData.color;
        }
    }

    public void ResetCharacters()
    {
        foreach (KeyValuePair<string, GameObject> o in _loadedCharacters)
        {
            o.Value.SetActive(false);
        }
    }

    /// <summary>
    /// Scans the cache linearly. On a hit it makes the cached model current, reads its existing
    /// MenuCharacter and reactivates it; it returns false when the id was never instantiated.
    /// </summary>
    private bool LoadFromCache(CharacterData pData, FaceType pFace)
    {
        foreach (KeyValuePair<string, GameObject> o in _loadedCharacters)
        {
            if (o.Key == pData.id)
            {
                _visualCharacter = o.Value.GetComponent<VisualCharacter>();
                _visualCharacter.SetFace(pFace);
                _characterAnimationController = _visualCharacter.CharacterAnimator.gameObject.GetComponent<MenuCharacter>();
                if (_tapAnimaterCharacter != null)
                {
                    _tapAnimaterCharacter.AssignMenuCharacter(_characterAnimationController);
                }
                o.Value.SetActive(true);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Enables each entry whose scheme matches and disables every other; if none match, all layouts
    /// end up disabled.
    /// </summary>
    private void LoadLayout(CameraLayout pLayout)
    {
        for (var i = 0; i < _layouts.Length; i++)
        {
            if (_layouts[i].scheme == pLayout)
            {
                _layouts[i].layoutObject.SetActive(true);
            }
            else
            {
                _layouts[i].layoutObject.SetActive(false);
            }
        }
    }
}

[Serializable]
public class CameraConfiguration
{
    public CharacterLoader.CameraLayout scheme;
    public GameObject layoutObject;
}
