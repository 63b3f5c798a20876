/*
 * On start, sets the particle system's simulation speed from speed and, if _destroyable is set,
 * destroys the object after lifeTime seconds.
 */
using UnityEngine;

public class ParticleEffect : MonoBehaviour
{
    public float speed = 1f;
    public bool _destroyable = true;
    public float lifeTime = 10;

    // Start is called before the first frame update
    void Start()
    {
        ParticleSystem.MainModule particle = gameObject.GetComponent<ParticleSystem>().main;
        particle.simulationSpeed = speed;
        
        if(_destroyable)
        {
            Destroy(gameObject, lifeTime);
        }
    }
}
