/*
 * Starts the attached particle system a set delay after each enable. Awake, OnEnable and OnDisable
 * stop and clear it, so no particles carry over from an earlier use.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleHelper : MonoBehaviour
{
    /// <summary>
    /// Delay in seconds, limited to the range 0 to 1 in the Inspector.
    /// </summary>
    [SerializeField, Range(0, 1)]
    private float delayPlayTime = 0.3f;
    private ParticleSystem mParticleSystem;
    private float timer;


    private ParticleSystem ParticleSystem => mParticleSystem ??= GetComponent<ParticleSystem>();

    private void Awake()
    {
        ParticleSystem.Stop();
        ParticleSystem.Clear();
    }

    private void OnEnable()
    {
        ParticleSystem.Stop();
        ParticleSystem.Clear();
        // Resetting the timer restarts the delay countdown for this enable.
        timer = 0;
    }

    private void Update()
    {
        // Play is called once, on the frame the delay runs out; the timer stops after it.
        if (timer > delayPlayTime)
            return;
        timer += Time.deltaTime;
        if (timer >= delayPlayTime)
        {
            ParticleSystem.Play();
        }
    }

    private void OnDisable()
    {
        ParticleSystem.Stop();
        ParticleSystem.Clear();
        timer = 0;
    }
}
