/*
 * Controls how a character looks. It tints its renderers with the CharacterData color and builds
 * faces by switching child parts on or off, using a face table parsed from one of two JSON assets
 * chosen by gender. Reaction faces return to the default face after two seconds. It also attaches
 * sound and face handler components to the Animator's object and tweens the character up and down
 * for a boost. InitializeAllData and Initialize must run before SetFace, since SetFace needs the
 * parsed tables and a filled `_faceObjects` list.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.Collections;
using DG.Tweening;

namespace Characters
{
    public class VisualCharacter : MonoBehaviour
    {
        public enum CharacterFidgets
        {
            FidgetWave = 0,
            FidgetTwirl,
            FidgetJump,
            None,
        }

        /// <summary>
        /// Name of the Animator trigger that ShowJumpIntro fires; it must match a parameter in the
        /// character's controller.
        /// </summary>
        private const string JUMP_INTRO_TRIGGER = "JumpIntro";
        [SerializeField]
        private SpriteRenderer _renderer;

        [SerializeField]
        private Renderer[] _materialRenderers;

        [SerializeField]
        private FaceGender _faceGender;

        [SerializeField]
        private TextAsset _femaleFacesDataSource;

        [SerializeField]
        private TextAsset _maleFacesDataSource;

        [SerializeField]
        private FaceType _defaultFace;

        [SerializeField]
        private FaceType _currentFace;

        /// <summary>
        /// Candidate face parts. SetFace turns on the ones named in the current face entry and
        /// turns off all others. InitializeData clears this serialized list and rebuilds it from
        /// named group objects.
        /// </summary>
        [SerializeField]
        private List<GameObject> _faceObjects;

        private List<GameObject> _faceItems = new List<GameObject>();

        private CharacterVisualDecoration[] _charactersDecoration;
        private GameObject _happyFace;
        private GameObject _sadFace;
        private Animator _animator;
        private Coroutine _returnToDefaultFaceRoutine;

        /// <summary>
        /// Added in front of each entry from the JSON face table before it is compared with object
        /// names. It is also the start of the names of four of the face group objects.
        /// </summary>
        private const string OBJECT_NAME_PREFIX = "cube_rig_36:faces_02:";

        /// <summary>
        /// Parsed face tables, cached here. The FaceData getter parses them again if either one is
        /// null.
        /// </summary>
        private JSONNode _femaleFacesData;
        private JSONNode _maleFacesData;

        private CharacterData _data;

        /// <summary>
        /// The order matters: parse the JSON, rebuild the face part list, then apply
        /// `_currentFace`. SetFace depends on both of the first two steps.
        /// </summary>
        public void InitializeAllData()
        {
            ReadData();
            InitializeData();
            SetFace(_currentFace);
        }

        public SpriteRenderer Renderer
        {
            get
            {
                return _renderer;
            }
        }

        /// <summary>
        /// Looked up once and then cached. The search includes inactive children and the
        /// character's own object, and takes the first Animator found.
        /// </summary>
        public Animator CharacterAnimator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = gameObject.GetComponentInChildren<Animator>(true);
                }

                return _animator;
            }
        }

        private void Start()
        {
            this.CheckVisualCharacterEnhancers();
        }

        /// <summary>
        /// Cached after the first lookup, so decoration components added later are not picked up by
        /// Start/StopVisualDecoration.
        /// </summary>
        private void AssignDecorations()
        {
            if (_charactersDecoration == null)
            {
                _charactersDecoration = GetComponentsInChildren<CharacterVisualDecoration>(true);
            }
        }

        public void StartVisualDecoration()
        {
            AssignDecorations();

            for (int i = 0; i < _charactersDecoration.Length; i++)
            {
                _charactersDecoration[i].StartDecoration();
            }
        }

        public void StopVisualDecoration()
        {
            AssignDecorations();

            for (int i = 0; i < _charactersDecoration.Length; i++)
            {
                _charactersDecoration[i].StopDecoration();
            }
        }

        private void OnEnable()
        {
            DisableAllFace();
        }

        /// <summary>
        /// Each helper is added only if it is missing, so the calls from Start and Initialize never
        /// create duplicates. The helpers go on the Animator's object, and VisualCharacterFaces
        /// finds this component through that object's parent.
        /// </summary>
        private void CheckVisualCharacterEnhancers()
        {
            if (CharacterAnimator != null && CharacterAnimator.gameObject.GetComponent<VisualCharacterSounds>() == null)
            {
                CharacterAnimator.gameObject.AddComponent<VisualCharacterSounds>();
            }

            if (this.CharacterAnimator != null && CharacterAnimator.gameObject.GetComponent<VisualCharacterFaces>() == null)
            {
                CharacterAnimator.gameObject.AddComponent<VisualCharacterFaces>();
            }
        }

        /// <summary>
        /// Only shows the scared face, which returns to the default face after two seconds. No
        /// other state changes.
        /// </summary>
        public void Die()
        {
            SetBlownUpFace();
        }

        public void Revive()
        {
            ResetCharacter();
        }

        /// <summary>
        /// Restores normal animation speed and the tint. Before Initialize has supplied data, the
        /// tint falls back to white.
        /// </summary>
        public void ResetCharacter()
        {
            CharacterAnimator.speed = 1f;
            if (_data != null)
            {
                _renderer.color = _data.color;
                SetCharacterColor(_data.color);
            }
            else
            {
                this._renderer.color = Color.white;
                this.SetCharacterColor(Color.white);
            }
        }

        /// <summary>
        /// Parses the face JSON again so that assets swapped by SetSourceData take effect. Fetches
        /// renderers again so children added since the last call get tinted. Unlike
        /// InitializeAllData, it keeps the existing `_faceObjects` list.
        /// </summary>
        public void Initialize(CharacterData pData)
        {
            ReadData();
            _data = pData;
            _renderer.color = _data.color;
            CharacterAnimator.speed = 1f;
            _materialRenderers = gameObject.GetComponentsInChildren<Renderer>(true);
            SetCharacterColor(_data.color);
            SetFace(_defaultFace);
            CheckVisualCharacterEnhancers();
        }

        /// <summary>
        /// AlwaysAnimate keeps the animator running even when the character is off screen. This
        /// setting is never reset afterwards.
        /// </summary>
        public void ShowJumpIntro()
        {
            CharacterAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            CharacterAnimator.SetTrigger(JUMP_INTRO_TRIGGER);
        }

        /// <summary>
        /// Reading `.material` gives each renderer its own material instance, so the tint does not
        /// change the shared asset. Null renderers are skipped.
        /// </summary>
        private void SetCharacterColor(Color pColor)
        {
            if (_materialRenderers.Length == 0)
            {
                _materialRenderers = gameObject.GetComponentsInChildren<Renderer>(true);
            }

            for (int i = 0; i < _materialRenderers.Length; i++)
            {
                if (_materialRenderers[i] != null && _materialRenderers[i].material != null )
                {
                    _materialRenderers[i].material.color = pColor;
                }
            }
        }

        private void DisableAllFace()
        {
        }

        private void EnableList(List<GameObject> pObjects, bool pValue)
        {
            for (int i = 0; i < pObjects.Count; i++)
            {
                pObjects[i].SetActive(pValue);
            }
        }

        /// <summary>
        /// Reads the comma-separated string stored under the face type's enum name and splits it
        /// without trimming. For example, "a,b" gives ["a","b"], so the entries must match object
        /// names exactly, with no spaces.
        /// </summary>
        private string[] GetFaceObjects(FaceType pType)
        {
            string allFaceObjects = FaceData["data"][pType.ToString()].Value;
            string[] faceObjects = allFaceObjects.Split(new string[] { "," }, System.StringSplitOptions.None);
            return faceObjects;
        }

        /// <summary>
        /// Default is replaced by `_defaultFace`. A part is active only if the prefix plus some
        /// entry equals its name exactly. For example, entry "x" turns on only the object named
        /// "cube_rig_36:faces_02:x", and every other part is turned off.
        /// </summary>
        public void SetFace(FaceType pType)
        {
            FaceType newFaceType = pType;

            if (pType == FaceType.Default)
            {
                newFaceType = _defaultFace;
            }

            string[] faceObjects = GetFaceObjects(newFaceType);
            for (int i = 0; i < _faceObjects.Count; i++)
            {
                bool found = false;

                for (int j = 0; j < faceObjects.Length; j++)
                {
                    if (OBJECT_NAME_PREFIX + faceObjects[j] == _faceObjects[i].name)
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    _faceObjects[i].SetActive(true);
                }
                else
                {
                    _faceObjects[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Collects descendants of eight group objects: four under the longer prefix and four under
        /// the plain rig prefix. Groups that are not found are skipped without error.
        /// </summary>
        private void InitializeData()
        {
            _faceObjects.Clear();

            AddFaceChilds(OBJECT_NAME_PREFIX + "eyes");
            AddFaceChilds(OBJECT_NAME_PREFIX + "female_eyebrows");
            AddFaceChilds(OBJECT_NAME_PREFIX + "male_eyebrows");
            AddFaceChilds(OBJECT_NAME_PREFIX + "mouths");

            AddFaceChilds("cube_rig_36:eyes");
            AddFaceChilds("cube_rig_36:female_eyebrows");
            AddFaceChilds("cube_rig_36:male_eyebrows");
            AddFaceChilds("cube_rig_36:mouths");
        }

        /// <summary>
        /// Both assets are parsed on every call, so both must be assigned.
        /// </summary>
        private void ReadData()
        {
            _femaleFacesData = JSON.Parse(_femaleFacesDataSource.text);
            _maleFacesData = JSON.Parse(_maleFacesDataSource.text);
        }

        /// <summary>
        /// GetComponentsInChildren includes the parent itself and all of its deeper descendants.
        /// The name check leaves out the parent and anything else that shares its name.
        /// </summary>
        private void AddFaceChilds(string pParent)
        {
            Transform parent = FindChildRecursive(this.gameObject.transform, pParent);

            if (parent != null)
            {
                Transform[] faceChilds = parent.GetComponentsInChildren<Transform>(true);
                for (int i = 0; i < faceChilds.Length; i++)
                {
                    if (faceChilds[i].name != pParent)
                    {
                        _faceObjects.Add(faceChilds[i].gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first match in GetComponentsInChildren order. That order includes `pParent`
        /// itself, so a root with that name is returned first.
        /// </summary>
        private Transform FindChildRecursive(Transform pParent, string pChildName)
        {
            Transform[] childs = pParent.GetComponentsInChildren<Transform>(true);

            for (int i = 0; i < childs.Length; i++)
            {
                if (childs[i].name == pChildName)
                {
                    return childs[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Any gender other than Male reads the female table.
        /// </summary>
        JSONNode FaceData
        {
            get
            {
                if (_maleFacesData == null || _femaleFacesData == null)
                {
                    ReadData();
                }

                if (this._faceGender == FaceGender.Male)
                {
                    return _maleFacesData;
                }
                else
                {
                    return _femaleFacesData;
                }
            }
        }

        /// <summary>
        /// Only swaps the assets. The cached parsed tables stay in use until ReadData runs again,
        /// for example through Initialize or InitializeAllData.
        /// </summary>
        public void SetSourceData(TextAsset pMaleData, TextAsset pFemaleData)
        {
            _maleFacesDataSource = pMaleData;
            _femaleFacesDataSource = pFemaleData;
        }

        /// <summary>
        /// Every renderer whose name matches any listed name gets the gender's material and stops
        /// casting shadows. Here any gender other than Female gets the male material, which is the
        /// reverse of the fallback in FaceData.
        /// </summary>
        public void SetCharacterMaterials(List<string> objectsNames, Material pMaleMaterial, Material pFemaleMaterial)
        {
            Renderer[] childs = gameObject.GetComponentsInChildren<Renderer>(true);

            for (int i = 0; i < childs.Length; i++)
            {
                for (int j = 0; j != objectsNames.Count; j++)
                {
                    if (childs[i].name == objectsNames[j])
                    {
                        if (_faceGender == FaceGender.Female)
                        {
                            childs[i].material = pFemaleMaterial;
                            childs[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                        }
                        else
                        {
                            childs[i].material = pMaleMaterial;
                            childs[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unity can only start a coroutine on an active object, hence the check. Stopping the
        /// pending revert first gives the new face a full two seconds before the default face
        /// returns.
        /// </summary>
        public void SetCloseOneFace()
        {
            if(this.gameObject.activeInHierarchy)
            { 
                SetFace(FaceType.Excited);
                if (_returnToDefaultFaceRoutine != null) StopCoroutine(_returnToDefaultFaceRoutine);
                _returnToDefaultFaceRoutine = StartCoroutine(ReturnToDefaultFace());
            }
        }

        public void SetSingedFace()
        {
            if (this.gameObject.activeInHierarchy)
            {
                SetFace(FaceType.HappyTongue);
                if (_returnToDefaultFaceRoutine != null) StopCoroutine(_returnToDefaultFaceRoutine);
                _returnToDefaultFaceRoutine = StartCoroutine(ReturnToDefaultFace());
            }
        }

        /// <summary>
        /// Only reacts in Classic mode. In other modes a multiplier reset leaves the face
        /// unchanged.
        /// </summary>
        public void SetMultiplierResetFace()
        {
            if (GameManager.currentGameMode == Rays.GameMode.Classic)
            {
                if (this.gameObject.activeInHierarchy)
                {
                    SetFace(FaceType.Mad);
                    if (_returnToDefaultFaceRoutine != null) StopCoroutine(_returnToDefaultFaceRoutine);
                    _returnToDefaultFaceRoutine = StartCoroutine(ReturnToDefaultFace());
                }
            }
        }

        public void SetBlownUpFace()
        {
            if (this.gameObject.activeInHierarchy)
            {
                SetFace(FaceType.Scared);
                if (_returnToDefaultFaceRoutine != null) StopCoroutine(_returnToDefaultFaceRoutine);
                _returnToDefaultFaceRoutine = StartCoroutine(ReturnToDefaultFace());
            }
        }

        /// <summary>
        /// Waits two seconds of scaled time, then applies Default, which SetFace maps to
        /// `_defaultFace`.
        /// </summary>
        private IEnumerator ReturnToDefaultFace()
        {
            yield return new WaitForSeconds(2f);
            SetFace(FaceType.Default);
        }

        /// <summary>
        /// Tweens local Y to 4 over two seconds with an OutQuint ease. MoveDownwardsForBoost tweens
        /// it back to 0 the same way.
        /// </summary>
        public void MoveUpwardsForBoost()
        {
            this.transform.DOLocalMoveY(4f, 2f).SetEase(Ease.OutQuint);
        }

        public void MoveDownwardsForBoost()
        {
            this.transform.DOLocalMoveY(0, 2f).SetEase(Ease.OutQuint);
        }
    }
}
