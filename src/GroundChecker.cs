/*
 * When the ball lands after a shot, clears the shot flag and plays the ground-hit particle under
 * the ball.
 */
using UnityEngine;

public class GroundChecker : MonoBehaviour {

    public TouchManager touchManager;

    public ParticleSystem groundHitParticle;

    /// <summary>
    /// Keeps the particle's starting y and z; only x follows the ball.
    /// </summary>
    private Vector3 particlePos;

    void Start()
    {
        particlePos = groundHitParticle.transform.position;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.CompareTag("Ball")&& touchManager.isShoot)
        {
            touchManager.isShoot = false;
            particlePos.x = col.transform.position.x;
            groundHitParticle.transform.position = particlePos;
            groundHitParticle.Play(true);
        }
    }
}
