/*
 * Plays music and sound effects for the scenes. Music runs on one AudioSource and can be paused
 * and resumed. Each effect method fires its own clip as a one-shot on the second source, so
 * effects overlap rather than cutting each other off. SceneKit.Audio fills every public AudioClip
 * field by reflection, so a new clip field gets a clip without further wiring.
 */
using UnityEngine;

/// <summary>The music on one AudioSource and every sound effect, each its own clip, on another.</summary>
public class AudioClipManager : MonoBehaviour
{
    public static AudioClipManager instance;
    public AudioSource music;
    public AudioSource sound;

    public AudioClip bounce, bounceHit, burst, deathActive, deathHit, dragon1, dragon2, explosion, fire,
        lanternTap, metaPop, pop, shoot, spikePop, sun, unLockEnd, vine, water;

    void Awake()
    {
        // The instance set by the most recent Awake is the one other code reaches.
        instance = this;
    }

    public void Play() { music.Play(); }
    public void Pause() { music.Pause(); }

    public void Bounce() { sound.PlayOneShot(bounce); }
    public void BounceHit() { sound.PlayOneShot(bounceHit); }
    public void Burst() { sound.PlayOneShot(burst); }
    public void DeathActive() { sound.PlayOneShot(deathActive); }
    public void DeathHit() { sound.PlayOneShot(deathHit); }
    public void Dragon1() { sound.PlayOneShot(dragon1); }
    public void Dragon2() { sound.PlayOneShot(dragon2); }
    public void Explosion() { sound.PlayOneShot(explosion); }
    public void Fire() { sound.PlayOneShot(fire); }
    public void LanternTap() { sound.PlayOneShot(lanternTap); }
    public void MetaPop() { sound.PlayOneShot(metaPop); }
    public void Pop() { sound.PlayOneShot(pop); }
    public void Shoot() { sound.PlayOneShot(shoot); }
    public void SpikePop() { sound.PlayOneShot(spikePop); }
    public void Sun() { sound.PlayOneShot(sun); }
    public void UnLockEnd() { sound.PlayOneShot(unLockEnd); }
    public void Vine() { sound.PlayOneShot(vine); }
    public void Water() { sound.PlayOneShot(water); }
}
