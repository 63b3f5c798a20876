using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spins the wheel along an animation curve. It ends on a chosen quarter sector and fires
/// OnRouletteFinish.
/// </summary>
public class RouletteScript : MonoBehaviour
{
    public delegate void EventFired();

    //Different rotation speeds
    public enum SpinSpeed
    {
        SlowSpin = 0,
        MediumSpin = 1,
        FastSpin = 2,
    }

    //Different directions in which the roulette can stop
    public enum Sector
    {
        TopRight = 0,
        BottomRight = 1,
        BottomLeft = 2,
        TopLeft = 3
    }

    //Roulette Booleans
    private bool _spinning;
    private bool _executingSpeedUp;

    //Roulette Values
    public bool spinClockwise; //set clockwise spinning, inverted in floors.
    [SerializeField]
    private AnimationCurve _spinningCurve;
    private Sector _currentDestinationSector = Sector.TopLeft;
    private Sector _destinationSector;
    private float _secondsToSpin;
    private float _destinationAngle;
    private float _angle;
    private float _timer;
    private bool _restoring;

    //Menu Event
    public event EventFired OnRouletteFinish;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (_spinning)
        {
            _timer += Time.deltaTime;
            // The curve is assumed to map 0..1 to 0..1. The stop check needs it to reach exactly 1
            // at the end, or the spin never ends.
            _angle = _spinningCurve.Evaluate(_timer / _secondsToSpin) * _destinationAngle;
        }

        if (_spinning && _angle == _destinationAngle)
        {
            // The angle is normalized only after the spin is over, so the curve can run through
            // many full turns first.
            NormalizeAngle();
            _spinning = false;

            //Roulette Finished!
            OnRouletteFinish();
        }
        UpdateAngle();
    }

    //Sets the direction in which the spinning will end
    public void SetDestinationSector(Sector pDestinationSector)
    {
        _currentDestinationSector = pDestinationSector;
    }

    //Spins the roulette
    public void SpinRoulette(SpinSpeed pSpeed)
    {
        SpinRoulette(_currentDestinationSector, pSpeed);
    }

    /// <summary>
    /// Restarts the spin from angle 0 and timer 0 even if a spin is already running.
    /// </summary>
    public void SpinRoulette(Sector pDestinationSector, SpinSpeed pSpeed)
    {
        _spinning = true;
        _angle = 0;
        _timer = 0;

        //Assign speed
        float _timeSpeed = 2;
        int _speedDelta = 1;
        switch (pSpeed)
        {
            case SpinSpeed.SlowSpin:
                _timeSpeed = 2f;
                _speedDelta = 1;
                break;
            case SpinSpeed.MediumSpin:
                _timeSpeed = 3f;
                _speedDelta = 3;
                break;
            case SpinSpeed.FastSpin:
                _timeSpeed = 5f;
                _speedDelta = 5;
                break;
        }

        //Set the time it will take to spin
        _secondsToSpin = _timeSpeed;

        //Set the destination angle
        _destinationSector = pDestinationSector;
        if (!spinClockwise)
        {
            // Turns equal seconds times the speed factor. For example, Medium is 3s times 3, which
            // is 9 full turns (3240°), plus the sector offset.
            _destinationAngle = _secondsToSpin * 360f * _speedDelta + SetRandomAngle(_destinationSector);
        }
        else
        {
            _destinationAngle = _secondsToSpin * -360f * _speedDelta + SetRandomAngle(_destinationSector);
        }
    }
    
    //<summary>
    //Setea angulo de rotacion en 0
    //</summary>
    public void ResetAngle()
    {
        _angle = 0;
    }

    //<summary>
    //Actualiza el angulo de rotacion de la ruleta
    //</summary>
    private void UpdateAngle()
    {
        gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x, gameObject.transform.eulerAngles.y, _angle);
    }

    //<summary>
    //Mantiene el angulo de la ruleta sin números mayores a 360
    //</summary>
    private void NormalizeAngle()
    {
        _angle = _angle % 360;
    }

    //<summary>
    //Setea el angulo al que va la ruleta dependiendo de un random para que no sea siempre el mismo y randomice el sector en el que la ruleta se frena
    //</summary>
    private float SetRandomAngle(Sector pSector)
    {
        float randomNumber = 0;
        if (!spinClockwise)
        {
            // The int Range excludes its upper end, so the offset is 0..89 inside the sector. For
            // example, BottomLeft (2) gives 180..269.
            randomNumber = Random.Range(0, 90);
            randomNumber = randomNumber + ((int)pSector) * 90;
        }
        else
        {
            randomNumber = Random.Range(0, -90);
            // When spinning clockwise the sectors run the other way: TopRight (0) maps to -270 and
            // TopLeft (3) maps to 0, each plus 0..-89.
            randomNumber = randomNumber + (Mathf.Abs(((int)pSector - 3)	)) * -90;
        }

        return randomNumber;
    }

    //<summary>
    //Retorna el valor necesario de angulo de rotacion para que quede en la posicion 0 grados
    //</summary>
    private float GetRestoreAngle()
    {
        NormalizeAngle();
        return 360f - _angle;
    }
}
