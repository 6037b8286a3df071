/*
 * Drives one fighter. Update reads that player's keys into horizontalInput and animator triggers,
 * and FixedUpdate turns horizontalInput into velocity and facing. Animator state behaviours write
 * currentState, which decides attacking and invulnerability. Hit colliders call hurt and charge,
 * and BattleController calls setPlayer1 or setPlayer2 before Start, then win, defeat and paused.
 * gameOver or paused stops both input and movement.
 */
using UnityEngine;
using UnityEngine.UI;

public enum FighterStates {IDLE, WALK, JUMP, DUCK, ATTACK, BLOCK, TAKE_HIT, TAKE_HIT_DEFEND, VICTORY, DEFEAT};

public class Fighter : MonoBehaviour
{
    public bool isPlayer1;
    /// <summary>
    /// MAX_HEALTH is static and writable, so its value when a fighter is created sets that
    /// fighter's starting health.
    /// </summary>
    public static float MAX_HEALTH = 100f;
    public static float  MAX_COUNTER = 100f;
    public float horizontal_speed;
    public float jump_velocity;
    public string fighterName;
    public float health = MAX_HEALTH;
    public float counter;
    public bool gameOver;
    public Fighter opponent;
    public FighterStates currentState;

    protected Animator animator;
    private Rigidbody myBody;
    private bool flipped;
    private float horizontalInput;
    private float verticalInput;
    private float block;
    public bool paused;
    private AudioSource audioPlayer;

    // Use this for initialization
    void Start()
    {
        myBody = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        audioPlayer = GetComponent<AudioSource>();
        gameOver = false;
        paused = false;
        // Player 2 starts mirrored to face player 1, and flipped records this so HandleMovement
        // flips back only when it moves right.
        if (!isPlayer1) {
            flip();
            flipped = true;
        }
        
    }

    void Update() {
        if (!gameOver && !paused)
        {
            if (isPlayer1)
            {
                HandleInputP1();
            }
            else
            {
                HandleInputP2();
            }
        }
    }

    void FixedUpdate() {
        if (!gameOver && !paused)
        {
            HandleMovement();
        }
    }
    /***
     * audio functions
     */

    public void playSound(AudioClip sound) {
        GameUtils.playSound(sound, this.audioPlayer);
    }

    /***
     * Input Handling and Movement Functions
     */

    public void HandleInputP1()
    {
        horizontalInput = Input.GetAxis("HorizontalP1");
        if (Input.GetKeyDown(KeyCode.W))//Jump
        {
            animator.SetTrigger("Jump");
            // This replaces the whole velocity, so horizontal motion is zero until the next
            // FixedUpdate rewrites x.
            myBody.velocity = new Vector3(0, jump_velocity, 0);
        }
        if (Input.GetKeyDown(KeyCode.F)) //attack A
        {
            animator.SetTrigger("AttackA");
        }
        if (Input.GetKeyDown(KeyCode.G)) //attack B
        {
            animator.SetTrigger("AttackB");
        }
        // The ultra needs the counter exactly at MAX_COUNTER, which the clamp in charge makes
        // reachable.
        if (Input.GetKeyDown(KeyCode.H) && counter == MAX_COUNTER) //Special Attack
        {
            animator.SetTrigger("Ultra");
        }
        if (Input.GetKeyDown(KeyCode.C)) //block
        {
            animator.SetTrigger("Block");
        }
    }

    public void HandleInputP2()
    {
        horizontalInput = Input.GetAxis("Horizontal");
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            animator.SetTrigger("Jump");
            myBody.velocity = new Vector3(0, jump_velocity, 0);
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            animator.SetTrigger("AttackA");
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            animator.SetTrigger("AttackB");
        }
        if (Input.GetKeyDown(KeyCode.Semicolon) && counter == MAX_COUNTER)
        {
            animator.SetTrigger("Ultra");
        }
        if (Input.GetKeyDown(KeyCode.Comma))
        {
            animator.SetTrigger("Block");
        }
    }

    private void HandleMovement() {
        // The ±0.1 dead zone keeps small axis noise from starting a walk or turning the model.
        if (horizontalInput > 0.1)
        {
            animator.SetBool("Walk", true);
            if (flipped)
            {
                flip();
                flipped = false;
            }
        }
        else if (horizontalInput < -0.1)
        {
            animator.SetBool("Walk", true);
            if (!flipped)
            {
                flip();
                flipped = true;
            }
        }
        else
        {
            animator.SetBool("Walk", false);
        }
        Vector3 newMovement = myBody.velocity;
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so input 1, speed 100 and a 0.02 s
        // step give 2 units per second; y is kept so jumps and gravity carry on.
        newMovement.x = horizontalInput * horizontal_speed * Time.deltaTime;
        myBody.velocity = newMovement;
    }


    private void flip()
    {
        Vector3 newScale = transform.localScale;
        // Facing is mirrored on the local z axis instead of by rotating.
        newScale.z *= -1;
        transform.localScale = newScale;
    }

    /***
     * combat helper functions
     */


    public float getHealthPercent
    {
        // For example, 75 health gives 0.75.
        get { return health / MAX_HEALTH; }
    }

    public void hurt(float damage)
    {
        // Hits that land while taking a hit, blocking or defeated leave health unchanged and fire
        // no Hit animation.
        if (!invulnerable)
        {
            health -= damage;
            animator.SetTrigger("Hit");
        }
            
    }

    public void defeat() {
        gameOver = true;
        animator.SetTrigger("Defeat");
    }

    public void win() {
        gameOver = true;
        animator.SetTrigger("Victory");
    }

    public Rigidbody getBody {
        get { return myBody; }
    }

    public void setPlayer1() {
        isPlayer1 = true;
    }

    public void setPlayer2() {
        isPlayer1 = false;
    }

    public bool isAttacking()
    {
        // This relies on FighterStateBehavior having set currentState when the attack animation
        // state was entered.
        return currentState == FighterStates.ATTACK;
    }

    /// <summary>
    /// The counter grows only while below the cap and is then clamped, so 90 plus 25 becomes 100.
    /// </summary>
    public void charge(float amount) {
        if (counter < MAX_COUNTER) { 
            counter += amount;
            if (counter > MAX_COUNTER) {
                counter = MAX_COUNTER;
            }
        }
            
    }

    public bool invulnerable
    {
        get { return currentState == FighterStates.TAKE_HIT 
                || currentState == FighterStates.BLOCK 
                || currentState == FighterStates.DEFEAT; }
    }
}
