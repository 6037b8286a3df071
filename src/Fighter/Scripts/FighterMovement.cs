/*
 * Maps the shared horizontal axis and the jump and attack keys to animator parameters only: right
 * sets Walk, left sets Moon_Walk, and W or Up Arrow, F and G fire Jump, AttackA and AttackB. It
 * never moves the Rigidbody itself.
 */
using UnityEngine;

public class FighterMovement : MonoBehaviour
{
    public string fighterName;
    protected Animator animator;
    private Rigidbody myBody;

    // Start is called before the first frame update
    void Start()
    {
        myBody = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        HandleInput();
    }

    public void HandleInput()
    {
        // Both bools are recomputed every frame, so at most one is true and both clear when the
        // axis is centred.
        if (Input.GetAxis("Horizontal") > 0.1)
        {
            animator.SetBool("Walk", true);
        }
        else
        {
            animator.SetBool("Walk", false);
        }
        if (Input.GetAxis("Horizontal") < -0.1)
        {
            animator.SetBool("Moon_Walk", true);
        }
        else
        {
            animator.SetBool("Moon_Walk", false);
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
        {
            animator.SetTrigger("Jump");
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            animator.SetTrigger("AttackA");
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            animator.SetTrigger("AttackB");
        }
    }


    private void FlipCharacter()
    {

    }

    /// <summary>
    /// This is null until Start has cached the Rigidbody.
    /// </summary>
    public Rigidbody getBody
    {
        get { return myBody; }
    }


}
