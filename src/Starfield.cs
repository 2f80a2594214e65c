using UnityEngine;

/// <summary>
/// Writes a fixed set of white, same-size stars into the particle system once. Positions fall
/// inside a sphere of radius universeSize, up to 10 units out at the default.
/// </summary>
public class Starfield : MonoBehaviour
{
    //keeps a reference to the particleSyste
    private ParticleSystem.Particle[] points;
    private ParticleSystem _particleSystem;
    //number of stars in the starfield
    public int maxStars = 1000;
    //size of the universe that stars can appear in
    public int universeSize = 10;

    //Create initial set of starfield
    private void Create()
    {
        //init the particle object + array
        points = new ParticleSystem.Particle[maxStars];

        //loops through each point
        for (int i = 0; i < maxStars; i++)
        {
            //assigns random position within a sphere of size "universeSize"
            points[i].position = Random.insideUnitSphere * (float)universeSize;

            //assigns a size to that star
            points[i].startSize = Random.Range(0.05f, 0.05f);

            //gives the star the color white
            points[i].startColor = new Color(1f, 1f, 1f, 1f);

            //keeps the star alive so the particle system does not remove it
            points[i].remainingLifetime = Mathf.Infinity;
        }

        //instantiate the particle system object
        _particleSystem = gameObject.GetComponent<ParticleSystem>();
        // Infinite lifetime keeps these particles from expiring after being set.
        _particleSystem.SetParticles(points, points.Length);
    }
    
    void Start()
    {
        //Create our sample starfield
        Create();
    }


}
