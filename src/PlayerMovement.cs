/*
 * A side-scrolling controller: Update reads input, starts jumps and flips the sprite, while
 * FixedUpdate applies horizontal speed from PlayerStat and feeds the animator. Grounding is an
 * overlap box at groundCheck against groundLayer, also drawn as a gizmo.
 */
using UnityEngine;
public class PlayerMovement : MonoBehaviour
{
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Transform groundCheck;
    [SerializeField] private LayerMask groundLayer;

    private float horizontal;
    public PlayerStat playerStat;


    public bool isFacingRight;
    private bool m_Started;
    public Vector2 groundCheckHitBox;
    public Animator animator;

    // Update is called once per frame
    void Update()
    {
        // The raw axis has no smoothing, so keys give -1, 0 or 1.
        horizontal = Input.GetAxisRaw("Horizontal");
        if (Input.GetButtonDown("Jump") && IsGrounded())
        {
            rb.velocity = new Vector2(rb.velocity.x, playerStat.jumpPower);
        }

        // Releasing jump while still rising halves vertical speed for a shorter hop, e.g. 8
        // becomes 4.
        if (Input.GetButtonUp("Jump") && rb.velocity.y > 0f)
        {
            rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y * 0.5f);
        }

        Flip();
    }


    private void FixedUpdate()
    {
        // Only x is replaced, so gravity and jumps keep control of y.
        rb.velocity = new Vector2(horizontal * playerStat.speed, rb.velocity.y);

        animator.SetFloat("Running", Mathf.Abs(rb.velocity.x));

        animator.SetFloat("Jump", rb.velocity.y);

        if(IsGrounded())
        {
           animator.SetBool("Grounded",true); 
        }
        else
        {
            animator.SetBool("Grounded",false);
        }
        
    }
    private bool IsGrounded()
    {
        // The returned collider converts to true when anything on groundLayer overlaps the box.
        return Physics2D.OverlapBox(groundCheck.position, groundCheckHitBox, 0, groundLayer);
    }

    private void Flip()

    {
        // && binds before ||, so this flips only when input points against the current facing.
        // Zero input keeps the facing.
        if (isFacingRight && horizontal < 0f || !isFacingRight && horizontal > 0f)
        {
            isFacingRight = !isFacingRight;
            Vector3 localScale = transform.localScale;
            localScale.x *= -1f;
            transform.localScale = localScale;
        }
    }

    void Start()
    {
        //Use this to ensure that the Gizmos are being drawn when in Play Mode.
        m_Started = true;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        if (m_Started)
            Gizmos.DrawWireCube(groundCheck.transform.position, groundCheckHitBox);
    }

}
