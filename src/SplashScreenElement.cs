/*
 * One splash step: it fades a CanvasGroup in, holds it, fades it out, then calls a finish callback
 * and can load a scene. A private Phase walks Inactive, Entering, Stay, Exiting and back, and each
 * start method only runs from the phase before it, so repeated triggers are ignored. DOTween fades
 * call the finish methods when they complete. The hold ends after a timer or when the VideoPlayer
 * reaches its end, depending on the tracking flags.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using System;
using UnityEngine.SceneManagement;

public class SplashScreenElement : MonoBehaviour
{
    private enum Phase
    {
        Inactive,
        Entering,
        Stay,
        Exiting
    }

    [Header("Fades")]
    [SerializeField] protected bool _fadeIn = true;
    [SerializeField] protected float _fadeInTime = 1;
    [SerializeField] protected bool _fadeOut = true;
    [SerializeField] protected float _fadeOutTime = 1;
    [SerializeField] protected bool _skipFadeOut;
    [Header("Fully Visible")]
    [SerializeField] protected bool _trackFullyVisibleState;
    [SerializeField] protected float _fullVisibleTime = 1.0f;
    [Header("Video Options")]
    [SerializeField] protected bool _startVideoOnStartFinish;
    [SerializeField] protected bool _trackVideoEnding;
    [SerializeField] protected VideoPlayer _videoPlayer;
    [Header("Finish to Scene")]
    [SerializeField] protected bool _finishToScene;
    [SerializeField] protected string _sceneName = "Menus";

    private CanvasGroup _canvasGroup;

    private Action OnElementFinished;

    private Phase _currentPhase;
    private bool _evaluateLoadedScene;

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        // The end-of-video hook is only registered when video ending is tracked and a player is
        // assigned.
        if (_trackVideoEnding && _videoPlayer != null)
        {
			_videoPlayer.loopPointReached += VideoEnded;	
		}

        _currentPhase = Phase.Inactive;
        // The element starts hidden; this call and every fade need a CanvasGroup on the same
        // GameObject.
        SetFullyInvisible();

    }

    private void Update()
	{
		// Development-build shortcuts: A starts this element with a logging callback, and B clears
		// the video texture.
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.A))
		{
			StartElement(TEMPVIDEOENDED);
		}	
		
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.B))
		{
			CleanRenderTexture();
		}
	}

	private void TEMPVIDEOENDED ()
	{
		Debug.Log("TEMPVIDEOENDED!!");
	}

    public void StartElement(Action pOnElementFinished)
    {
        OnElementFinished = pOnElementFinished;
        OnEnterStart();
    }

	private void CleanRenderTexture()
	{
		// The previously active render texture is saved and restored, so only the video's target
		// is cleared, to transparent colour and depth.
		var activeRenderTexture = RenderTexture.active;
		RenderTexture.active = _videoPlayer.targetTexture;
		GL.Clear(true, true, Color.clear);
		RenderTexture.active = activeRenderTexture;
	}

    protected virtual void OnEnterStart()
    {
        if (_currentPhase == Phase.Inactive)
        {
            _currentPhase = Phase.Entering;
			
			if (_videoPlayer != null)
			{
				// Cleared before fading in, so whatever the texture last held isn't shown.
				CleanRenderTexture();
			}

            if (_fadeIn)
            {
                FadeIn(OnEnterFinish);
            }
            else
            {
                SetFullyVisible();
                OnEnterFinish();
            }
        }
    }

    protected virtual void OnEnterFinish()
    {
        if (_startVideoOnStartFinish)
        {
            _videoPlayer.Play();
        }

        // When video ending is tracked, VideoEnded starts the hold instead; with neither flag set,
        // neither path calls OnEndStart.
        if (_trackFullyVisibleState && !_trackVideoEnding)
        {
            StartCoroutine(WaitWhileVisible());
        }

        // Setting the phase after starting the coroutine works because the coroutine resumes no
        // earlier than the next frame. By then the phase is Stay, which OnEndStart checks.
        _currentPhase = Phase.Stay;
    }

    private IEnumerator WaitWhileVisible()
    {
		yield return new WaitForSeconds(_fullVisibleTime);

        OnEndStart();
    }

    protected virtual void OnEndStart()
    {
        if (_currentPhase == Phase.Stay)
        {
            _currentPhase = Phase.Exiting;

            // _skipFadeOut finishes at once and leaves alpha as it is, while _fadeOut false snaps
            // the element to invisible first.
            if (!_skipFadeOut)
            {
                if (_fadeOut)
                {
                    FadeOut(OnEndFinish);
                }
                else
                {
                    SetFullyInvisible();
                    OnEndFinish();
                }
            }
            else
            {
                OnEndFinish();
            }
        }
    }

    protected virtual void OnEndFinish()
    {
        if (OnElementFinished != null)
        {
            // The callback runs before the scene load is requested and before the phase returns to
            // Inactive.
            OnElementFinished();
        }

        if (_finishToScene)
        {
            SceneManager.LoadScene(_sceneName);
        }

        _currentPhase = Phase.Inactive;
    }

    private void SetFullyInvisible()
    {
        _canvasGroup.alpha = 0;
    }

    private void SetFullyVisible()
    {
        _canvasGroup.alpha = 1;
    }

    private void FadeIn(Action onFadeFinish)
    {
        SetFullyInvisible();

        _canvasGroup.DOFade(1.0f, _fadeInTime).OnComplete(OnEnterFinish);
    }

    private void FadeOut(Action onFadeFinish)
    {
        SetFullyVisible();

        _canvasGroup.DOFade(0.0f, _fadeOutTime).OnComplete(OnEndFinish);
    }

    private void VideoEnded(VideoPlayer pVideoPlayer)
    {
    	// With both flags set, the element still holds for _fullVisibleTime after the video ends;
    	// otherwise the exit starts right away.
    	if (_trackFullyVisibleState && _trackVideoEnding)
        {
            StartCoroutine(WaitWhileVisible());
        }
        else
        {
        	OnEndStart();
        }        
    }

}
