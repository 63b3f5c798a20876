/*
 * Fades a vignette image toward a target color over 0.3 seconds and is reached through a static
 * instance. The public methods only record the starting color and the target and reset the timer.
 * Update then interpolates each frame until the image color equals the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class VignetteScript : MonoBehaviour
{
    private const string TURN_INVISIBLE = "TurnInvisible";
    private const string TURN_VISIBLE = "TurnVisible";
    private const string RESET = "Reset";

    [SerializeField]
    private Animator _vignetteAnimator;

    [SerializeField]
    private Image _vignetteImage;

    private static VignetteScript _instance;
    public static VignetteScript Instance { get { return _instance; } }

    private void Start()
    {
        // A second copy destroys its own object in Start, so the first copy stays as Instance.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            _instance = this;
        }
    }

    public void TurnVisible(Color pColor)
    {
        AnimateToColor(pColor);
    }

    public void TurnInvisible()
    {
        AnimateToColor(Color.black);
    }

    public void Reset()
    {
        AnimateToColor(Color.black);
    }

    private Color _targetColor;
    private Color _originalColor;
    private float _currentTime;
    private const float TRANSITION_TIME = 0.3f;
    void AnimateToColor(Color pColor)
    {
        _currentTime = 0;
        _originalColor = _vignetteImage.color;
        _targetColor = pColor;
    }

    public void Update()
    {
        // Stops once Lerp reaches the target, which happens when the elapsed time reaches
        // TRANSITION_TIME.
        if(_vignetteImage.color != _targetColor)
        {
            _currentTime += Time.deltaTime;
            _vignetteImage.color = Color.Lerp(_originalColor, _targetColor, _currentTime / TRANSITION_TIME);
        }
    }

}
