/*
 * Exposes the laser's animation event delegate and starts the laser animation by firing the
 * Animator's "Shoot" trigger.
 */
using UnityEngine;

public class LaserShooterScript : MonoBehaviour
{
    [SerializeField]
    private Animator _laserAnimator;

    [SerializeField]
    private AnimationEventDelegate _laserShotEventDelegate;

    public AnimationEventDelegate LaserShotEventDelegate
    {
        get
        {
            return _laserShotEventDelegate;
        }
    }

    // Use this for initialization
    void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShootAnimation()
    {
        _laserAnimator.SetTrigger("Shoot");
    }
}
