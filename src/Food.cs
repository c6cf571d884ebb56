/*
 * When food touches a snake body segment, it asks GameManager for a replacement at a random cell
 * and then destroys itself.
 */
using UnityEngine;

public class Food : MonoBehaviour
{
    private GameManager gameManager;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name.StartsWith("SnakeBody"))
        {
            gameManager.SpawnFood();
            Destroy(gameObject);
        }

    }
}
