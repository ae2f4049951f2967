/*
 * Moves the ball toward negative z at a fixed speed while the game state is GAME. It reports a
 * miss to LevelManager past z = -3, and a catch on entering a trigger tagged "score".
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public Rigidbody _rigidbody;

    float BALL_SPEED = 5f;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        if (GameController.instance.gameState == GameState.GAME)
        {
            _rigidbody.velocity = new Vector3(0, 0, -BALL_SPEED);
            // Reported again on each physics step the ball stays past -3 while still in GAME.
            if (transform.position.z < -3)
            {
                LevelManager.instance.aBallMissed(this);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "score" && GameController.instance.gameState == GameState.GAME)
        {
            LevelManager.instance.aBallCollected(this);
        }
    }
}
