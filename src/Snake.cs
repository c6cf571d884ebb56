/*
 * Moves the snake's head in one-unit steps and pulls its body segments along behind it. A
 * coroutine chain sets the timing: RepeatMove waits speed seconds and calls Move, and Move starts
 * RepeatMove again, so one step is pending at a time. Each frame, Update reads input into dir,
 * picks the speed from Shift, and wraps or clamps the head at the edges according to coll. Food
 * contacts grow the snake, body contacts end the game, and time scale 0 freezes both the steps and
 * the board.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class Snake : MonoBehaviour
{
    private float normalSpeed = .25f;
    private float speed;
    private float maxSpeed;
    private float moveDistance = 1;
    private Vector2 dir = new(1, 0);
    /// <summary>
    /// dir is the requested direction and dirApply is the direction of the last step. GetInput
    /// tests against dirApply, so turns made between steps cannot reverse the snake.
    /// </summary>
    private Vector2 dirApply = new(1, 0);
    private int startLength = 3;
    public List<GameObject> bodyParts;
    private bool ateFood = false;
    public GameObject snakeBody;

    public GameManager gameManager;
    private AudioManager audioManager;

    private Animator animator;

    private int score;

    private bool wallCollision;

    private void Start()
    {
        // Time scale persists across scene loads, so without this reset a restart after Die or a
        // pause would start frozen.
        Time.timeScale = 1;

        animator = GetComponent<Animator>();

        speed = normalSpeed;
        // With normalSpeed 0.25, this gives 0.1 seconds per step while Shift is held, 2.5 times as
        // fast.
        maxSpeed = normalSpeed / 2.5f;

        wallCollision = PlayerPrefs.GetInt("coll") != 0;


        StartInsert();
        StartCoroutine(RepeatMove());
    }

    private bool gameOver;
    private bool paused;

    private void Update()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        GetInput();
        UIStuff();

        if (wallCollision)
        {
            WallCollisions();
        } else {
            WallMovement();
        }


        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            speed = maxSpeed;
        }
        else
        {
            speed = normalSpeed;
        }

        if (!gameOver)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                paused = !paused;
                Pause();
            }
        } else
        {
            gameManager.pauseUI.SetActive(false);
        }
    }

    private void Pause()
    {
        if (paused)
        {
            Time.timeScale = 0;
            gameManager.pauseUI.SetActive(true);

        }
        else
        {
            Time.timeScale = 1;
            gameManager.pauseUI.SetActive(false);
        }
    }

    private void UIStuff()
    {
        gameManager.scoreText.text = score.ToString();
    }

    IEnumerator RepeatMove()
    {
        // The wait runs on scaled time, so a pause stalls it. Speed is read only when the wait
        // starts, so a Shift change applies from the next step.
        yield return new WaitForSeconds(speed);

        Move();
    }

    private void WallMovement()
    {
        // Limits are one cell past the outermost food cell, e.g. x beyond 15.5 wraps to -15.5.
        if (transform.position.x > gameManager.xBounds + 0.5f)
        {
            transform.position = new Vector2(-gameManager.xBounds - 0.5f, transform.position.y);
        }
        if (transform.position.x < -gameManager.xBounds - 0.5f)
        {
            transform.position = new Vector2(gameManager.xBounds + 0.5f, transform.position.y);
        }
        if (transform.position.y > gameManager.yBounds + 0.5f)
        {
            transform.position = new Vector2(transform.position.x, -gameManager.yBounds - 0.5f);
        }
        if (transform.position.y < -gameManager.yBounds - 0.5f)
        {
            transform.position = new Vector2(transform.position.x, gameManager.yBounds + 0.5f);
        }
    }

    /// <summary>
    /// Unlike WallMovement, this pins the head on the edge line instead of moving it to the
    /// opposite side.
    /// </summary>
    private void WallCollisions()
    {
        if (transform.position.x > gameManager.xBounds + 0.5f)
        {
            transform.position = new Vector2(gameManager.xBounds + 0.5f, transform.position.y);
        }
        if (transform.position.x < -gameManager.xBounds - 0.5f)
        {
            transform.position = new Vector2(-gameManager.xBounds - 0.5f, transform.position.y); 
        }
        if (transform.position.y > gameManager.yBounds + 0.5f)
        {
            transform.position = new Vector2(transform.position.x, gameManager.yBounds + 0.5f);
        }
        if (transform.position.y < -gameManager.yBounds - 0.5f)
        {
            transform.position = new Vector2(transform.position.x, -gameManager.yBounds - 0.5f);
        }
    }



    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Food")
        {
            Destroy(col.gameObject);
            // Growth happens on the next Move. The missing Food(Clone) then makes GameManager
            // spawn new food after a second.
            ateFood = true;

            animator.SetTrigger("eat");
            audioManager.PlaySound(1);

            score++;
        }

        if (col.name.StartsWith("SnakeBody"))
        {
            Die();
        }

    }

    private void StartInsert()
    {
        for (int i = 1; i < startLength; i++)
        {
            // With startLength 3, segments go at x-1 and x-2, with the one nearest the head first
            // in the list.
            Vector2 pos = new(transform.position.x - i, transform.position.y);

            GameObject bodyPart = Instantiate(snakeBody, pos, Quaternion.identity);
            bodyParts.Insert(i - 1, bodyPart);
        }
    }

    private void Move()
    {
        Vector2 oldPosition = transform.position;

        dirApply = dir;

        transform.Translate(dirApply);

        if (ateFood)
        {

            GameObject bodyPart = Instantiate(snakeBody, oldPosition, Quaternion.identity);
            bodyParts.Insert(0, bodyPart);

            ateFood = false;
        } else if (bodyParts.Count > 0)
        {
            // Moving the tail into the head's old cell and rotating it to index 0 shifts the whole
            // body by one cell. For example, with [A, B] and the head leaving (0,0), B moves to
            // (0,0) and the list becomes [B, A].
            bodyParts.Last().transform.position = oldPosition;

            bodyParts.Insert(0, bodyParts.Last());

            bodyParts.RemoveAt(bodyParts.Count - 1);
        }

        StartCoroutine(RepeatMove());
    }

    private void GetInput()
    {
        // Each axis changes dir only when the last step had no movement on that axis. While moving
        // right, a left press is ignored, but up or down is accepted.
        if (Input.GetAxisRaw("Horizontal") > 0 && dirApply.x == 0)
        {
            dir = new Vector2(moveDistance, 0);
        } 
        else if (Input.GetAxisRaw("Horizontal") < 0 && dirApply.x == 0)
        {
            dir = new Vector2(-moveDistance, 0);
        }

        if (Input.GetAxisRaw("Vertical") > 0 && dirApply.y == 0)
        {
            dir = new Vector2(0, moveDistance);
        }
        else if (Input.GetAxisRaw("Vertical") < 0 && dirApply.y == 0)
        {
            dir = new Vector2(0, -moveDistance);
        }

    }


    private void Die()
    {
        gameOver = true;

        audioManager.PlaySound();
        animator.SetTrigger("die");

        gameManager.gameOverUI.SetActive(true);

        // Stopping time also stalls the pending RepeatMove wait, so the snake stays where it died.
        Time.timeScale = 0;
    }
}
