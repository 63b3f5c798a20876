/*
 * Drives a menu character's Animator and keeps it cycling through idle variations. OnEnable starts
 * AlternateIdle, which every 6 to 8 seconds sets the SelelectedIdle integer and fires the
 * IdleVariation trigger; OnDisable stops every coroutine. PlayAnimation fires a trigger named
 * after an enum value, and while the object is inactive it holds the trigger for the first Update
 * after activation. ManuallyPlayNextAnimation plays the next idle at once and pauses the cycle for
 * five seconds.
 */
using UnityEngine;
using System.Collections;

public class MenuCharacter : MonoBehaviour
{
    #region ENUMS

    /// <summary>
    /// Each value's name is used directly as an Animator trigger, so renaming a value needs a
    /// matching trigger in the controller.
    /// </summary>
    public enum CharacterAnimation
    {
        IdleVariation,
        NewScore,
        Selected,
        Unlocked,
        Defeated,
        JumpIntro,
    }

    #endregion ENUMS

    #region FIELDS

    private Animator _animator;
    private const string RESET_TRIGGER = "ResetTrigger";

    /// <summary>
    /// These counts wrap the rotating integer parameters: idles run 0..5 and selection variants
    /// 0..2.
    /// </summary>
    const int NUMBER_OF_IDLES = 6;
    const int NUMBER_OF_ACTIVATE_ANIMATIONS = 3;
    const float IDLE_MIN_WAIT_TIME = 6.0f;
    const float IDLE_MAX_WAIT_TIME = 8.0f;
    /// <summary>
    /// Animator integer parameter names; the strings have to match the controller exactly.
    /// </summary>
    const string SELECTED_IDLE = "SelelectedIdle";
    const string SELECTED_SELECTION = "SelectedSelection";

    /// <summary>
    /// Static, so every MenuCharacter shares the rotation: successive Selected plays use variants
    /// 0, 1, 2, 0, and so on, whichever character plays them.
    /// </summary>
    static int _currentActivate = 0;
    bool _objectEnable = false;
    Coroutine _idleChangerCoroutine;

    /// <summary>
    /// Holds only one deferred animation, so a second call while inactive overwrites the first.
    /// </summary>
    bool _isAnimationPending = false;
    CharacterAnimation _pendingAnimation;

    int _currentIdle = 0;

    Coroutine _resumeIdleChangerCoroutine;
    const float TIME_TO_RESUME_IDLE_CHANGER = 5.0f;
    #endregion FIELDS

    #region PROPERTIES

    public Animator MenuAnimator
    {
        get
        {
            return _animator;
        }
    }

    #endregion PROPERTIES

    #region CONSTRUCTORS

    private void Awake()
    {
        _animator = this.gameObject.GetComponent<Animator>();
    }

    #endregion CONSTRUCTORS

    public void ResetCharacter()
    {
        _animator.SetTrigger(RESET_TRIGGER);
    }

    public void PlayAnimation(CharacterAnimation pAnimation)
    {
        // Fetched again in case this is called before Awake has run.
        if(_animator == null)
        {
            _animator = gameObject.GetComponent<Animator>();
        }

        if(!_animator.isInitialized)
        {
            _animator.Rebind();
        }

        if(!gameObject.activeInHierarchy)
        {
            _isAnimationPending = true;
            _pendingAnimation = pAnimation;
        }
        else
        {
            if(pAnimation == CharacterAnimation.Selected)
            {
                // For example, _currentActivate 4 selects variant 4 % 3 = 1 and then becomes 5.
                _animator.SetInteger(SELECTED_SELECTION, _currentActivate % NUMBER_OF_ACTIVATE_ANIMATIONS);
                ++_currentActivate;
            }

            _animator.SetTrigger(pAnimation.ToString());
        }
        
    }

    public void EnterToScoreCard() {
        _animator.SetTrigger("Enter");
    }

    public void ChangeSpinningStatus(bool pValue) {
        _animator.SetBool("Spinning", pValue);
    }

    public void ChangeSpeed(float pSpeed) {
        _animator.speed = pSpeed;
    }
    /// <summary>
    /// Update runs only while the object is active, so the deferred trigger fires on the first
    /// frame after activation.
    /// </summary>
    private void Update()
    {
        if (_isAnimationPending)
        {
            _animator.SetTrigger(_pendingAnimation.ToString());
            _isAnimationPending = false;
        }
    }

    public void ManuallyPlayNextAnimation()
    {
        // Both coroutines are stopped so that no automatic idle fires during the five-second
        // pause, and a repeated call restarts the wait.
        if(_idleChangerCoroutine != null)
        {
            StopCoroutine(_idleChangerCoroutine);
        }

        if(_resumeIdleChangerCoroutine != null)
        {
            StopCoroutine(_resumeIdleChangerCoroutine);
        }

        // For example, _currentIdle 7 selects idle 7 % 6 = 1.
        _animator.SetInteger(SELECTED_IDLE, _currentIdle % NUMBER_OF_IDLES);
        _animator.SetTrigger(CharacterAnimation.IdleVariation.ToString());

        ++_currentIdle;
        _resumeIdleChangerCoroutine = StartCoroutine(ResumeAlternateIdle());
    }

    /// <summary>
    /// Waits TIME_TO_RESUME_IDLE_CHANGER seconds, then restarts the cycle without randomizing, so
    /// it continues from the current _currentIdle.
    /// </summary>
    IEnumerator ResumeAlternateIdle()
    {
        yield return new WaitForSeconds(TIME_TO_RESUME_IDLE_CHANGER);
        // The new coroutine handle is stored in _idleChangerCoroutine, so a later manual call
        // stops it. OnDisable's StopAllCoroutines still ends it.
        _idleChangerCoroutine = StartCoroutine(AlternateIdle(false));
    }

    IEnumerator AlternateIdle(bool pRandomizeStart)
    {
        if (pRandomizeStart)
        {
            // The integer Random.Range excludes the upper bound, so the start is 0..5.
            _currentIdle = Random.Range(0, NUMBER_OF_IDLES);
        }

        while (_objectEnable)
        {
            // The float Random.Range gives a wait between 6 and 8 seconds; the loop ends on its
            // next check after _objectEnable turns false.
            yield return new WaitForSeconds(Random.Range(IDLE_MIN_WAIT_TIME, IDLE_MAX_WAIT_TIME));

            _animator.SetInteger(SELECTED_IDLE, _currentIdle % NUMBER_OF_IDLES);
            _animator.SetTrigger(CharacterAnimation.IdleVariation.ToString());
            ++_currentIdle;
        }
    }

    private void OnEnable()
    {
        _objectEnable = true;
        _idleChangerCoroutine = StartCoroutine(AlternateIdle(true));
    }

    private void OnDisable()
    {
        _objectEnable = false;
        // Ends both the idle and the resume coroutines; OnEnable starts a fresh cycle with a
        // random start.
        StopAllCoroutines();
    }
}
