/*
 * Drives the player character. Update reads input, cancels pushes into walls, runs the jump, fall
 * and double-jump flags, and spawns bullets. FixedUpdate turns that state into Rigidbody2D
 * velocity. Update writes input and the jump flags and FixedUpdate only reads them, so a jump
 * starts in Update and takes effect on the next physics step. Ground and wall tests are short
 * raycasts placed around the collider from the sizes worked out in Awake. Other scripts call
 * BumpWithHead and PlaySound.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Animator))]
public class Player : MonoBehaviour
{
    private static readonly int anim_Jumping = Animator.StringToHash("isJumping");
    private static readonly int anim_hit = Animator.StringToHash("isHit");
    private static readonly int anim_isFalling = Animator.StringToHash("isFalling");
    private static readonly int anim_Speed = Animator.StringToHash("Speed");

    /// <summary>
    /// isJumping, isFalling and usedSecondJump, together with jumpDuration, form the jump state:
    /// grounded, then jumping for up to jumpDurationThreshold seconds, then falling until landing
    /// resets everything.
    /// </summary>
    public bool isJumping;

    public bool usedSecondJump;
    public bool isFalling;
    
    
    




    public LayerMask layerMask;

    private Vector2 input;
    private SpriteRenderer sprRend;
    private Rigidbody2D rb;
    private Animator animator;

    private float width;
    private float height;

    private float jumpDuration;

    /// <summary>
    /// While true, Update ignores all input and FixedUpdate zeroes the velocity on every physics
    /// step, which freezes the player in place.
    /// </summary>
    public bool movingIsNotAllowed;

    public AudioSource audioSource;

    [Header("Prefabs")]
    public GameObject bulletPrefab;
    public GameObject laningParticlesPrefab;

    public AudioClip boomClip;
    public AudioClip coinClip;
    public AudioClip shotClip;
    public AudioClip jumpClip;
    

    // Stats
    public float speed = 14f;
    public float acceleration = 6.0f;
    public float airAcceleration = 3.0f;
    public float jumpSpeed = 8.0f;
    public float jumpDurationThreshold = 0.25f;
    public float jump = 14.0f;

    /// <summary>
    /// Every probe ray is only this long, so a hit means a collider lies almost at the ray's start
    /// point.
    /// </summary>
    private float rayCastLengthCheck = 0.005f;


    private void Awake()
    {
        sprRend = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();

        // Rays start just outside the capsule. Example: extents (0.5, 1) give width 0.6 and height
        // 1.8, so the side rays sit 0.6 from centre and the foot rays start 1.8 below it.
        width = GetComponent<CapsuleCollider2D>().bounds.extents.x + 0.1f;
        height = GetComponent<CapsuleCollider2D>().bounds.extents.y + 0.8f;
    }


    private void Update()
    {
        if (!movingIsNotAllowed)
        {


            input.x = CrossPlatformInputManager.GetAxis("Horizontal");

            // Pressing into a wall cancels horizontal input; pressing away from it keeps it.
            if (input.x != 0f && IsWallToLeftOrRight())
            {
                if (GetWallDirection() == -1) // Going left but wall is left
                {
                    if (input.x < 0)
                    {
                        input.x = 0;
                    }
                }
                else if (GetWallDirection() == 1) // Going right but wall is right
                {
                    if (input.x > 0)
                    {
                        input.x = 0;
                    }
                }
            }

            // input.y is written only on the press frame and keeps its value until the fall state
            // clears it, so FixedUpdate can still see the jump after this frame.
            if (CrossPlatformInputManager.GetButtonDown("Jump"))
            {
                input.y = CrossPlatformInputManager.GetAxis("Jump");
            }

            // The animator gets the input magnitude, not the actual body speed.
            animator.SetFloat(anim_Speed, Mathf.Abs(input.x));

            if (input.x > 0f)
            {
                sprRend.flipX = false;
            }
            else if (input.x < 0f)
            {
                sprRend.flipX = true;
            }

            // If Player is jumping keep him on the air until 'jumpThreshold' has been reached (aka stop jumping)

            if (input.y >= 1f && !PlayerIsOnGround()) // air jumping (jump higher)
            {
                jumpDuration += Time.deltaTime;
                animator.SetBool(anim_Jumping, true);
            }
            else if (input.y < 1f && !PlayerIsOnGround())
            {
                jumpDuration += Time.deltaTime;
                animator.SetBool(anim_Jumping, true);
            }
            else if (PlayerIsOnGround() && isJumping)
            {
                jumpDuration += Time.deltaTime;
                animator.SetBool(anim_Jumping, true);
            }
            else if (PlayerIsOnGround())
            {
                // Particles and the full reset happen only when landing from a fall, not when
                // standing still.
                if (isFalling)
                {
                    isFalling = false;
                    isJumping = false;
                    jumpDuration = 0f;
                    animator.SetBool(anim_isFalling, false);
                    animator.SetBool(anim_Jumping, false);
                    GameObject particles = Instantiate(laningParticlesPrefab, this.transform);
                    particles.transform.SetParent(null);
                }


                jumpDuration = 0f;
                animator.SetBool(anim_Jumping, false);

                // Any grounded frame that is not mid-jump restores the double jump.
                isJumping = false;
                usedSecondJump = false;
            }


            // A second press in the air restarts the jump timer and sets isJumping, so FixedUpdate
            // pushes upward again for another full threshold period. It works from either the
            // jumping or the falling state.
            if (!usedSecondJump && !PlayerIsOnGround())
            {
                if (isJumping || isFalling)
                {
                    if (CrossPlatformInputManager.GetButtonDown("Jump"))
                    {
                        usedSecondJump = true;
                        isFalling = false;
                        isJumping = true;
                        jumpDuration = 0f;
                        animator.SetBool(anim_isFalling, false);

                        GameObject particles = Instantiate(laningParticlesPrefab, this.transform);
                        particles.transform.SetParent(null);

                        PlaySound("jump");
                    }
                }


            }

            // Ground state can change to JUMPSTATE
            if (PlayerIsOnGround() && !isJumping && input.y >= 1f)
            {

                isJumping = true;
                PlaySound("jump");
                animator.SetBool(anim_Jumping, true);

                
            }
            // Jumping state can change to FALLSTATE
            if (jumpDuration > jumpDurationThreshold && isJumping)
            {
                isJumping = false;
                isFalling = true;
                input.y = 0f;
                animator.SetBool(anim_isFalling, true);
            }

            if (CrossPlatformInputManager.GetButtonDown("Fire1"))
            {
                // The bullet spawns at the player and is unparented at once. Its velocity is set
                // before its own Start runs, and Start reads it to launch.
                GameObject bullet = Instantiate(bulletPrefab, this.transform);
                bullet.transform.SetParent(null);
                if (sprRend.flipX)
                {
                    var bulletCode = bullet.GetComponent<PlayerBullet>();
                    bulletCode.velocity = Vector2.left;
                    // Left shots also flip on Y, on top of the X flip that PlayerBullet adds
                    // itself for left velocity.
                    bulletCode.sprRend.flipY = true;
                }
                else
                {
                    var bulletCode = bullet.GetComponent<PlayerBullet>();
                    bulletCode.velocity = Vector2.right;
                }

                PlaySound("shot");
            }
        }
    }


    private void FixedUpdate()
    {
        if (!movingIsNotAllowed)
        {

            float realAcceleration;

            // Decide realAcceleration depending on the PlayerState
            if (PlayerIsOnGround())
            {
                realAcceleration = acceleration;
            }
            else
            {
                realAcceleration = airAcceleration;
            }


            // Handle PlayerX movements
            float playerX;

            // Both branches keep the current x velocity; horizontal change comes only from the
            // AddForce below.
            if (PlayerIsOnGround() && input.x == 0f)
            {
                playerX = rb.velocity.x;
            }
            else
            {
                playerX = rb.velocity.x;
            }

            // Handle PlayerY(Jump) movements
            float playerY;

            // The launch speed applies only when input.y is exactly 1 and the feet rays touch
            // ground. From then on, the jumpSpeed override below holds the upward speed.
            if (PlayerIsOnGround() && input.y == 1f)
            {
                playerY = jump;
            }
            else
            {
                playerY = rb.velocity.y;
            }

            // Do Added Force to make Target position player

            rb.AddForce(new Vector2((input.x * speed - rb.velocity.x) * realAcceleration, 0));
            rb.velocity = new Vector2(playerX, playerY);

            // Don't keep adding the Y force for the whole Jump animation. Only until the jumpDurationThreshold
            if (isJumping && jumpDuration < jumpDurationThreshold)
            {
                rb.velocity = new Vector2(rb.velocity.x, jumpSpeed);
            }
        } else
        {
            rb.velocity = new Vector2(0, 0);
        }
    }


    public bool IsWallToLeftOrRight()
    {
        
        
        // Side rays go out at mid height and at height - 0.5 above and below centre. With height
        // 1.8 that is y and y ± 1.3. Only layers in layerMask count.
        bool leftMiddle = Physics2D.Raycast(new Vector2(transform.position.x - width, transform.position.y), -Vector2.right, rayCastLengthCheck, layerMask);
        bool leftTop = Physics2D.Raycast(new Vector2(transform.position.x - width, transform.position.y + (height - 0.5f)), -Vector2.right, rayCastLengthCheck, layerMask);
        bool leftBottom = Physics2D.Raycast(new Vector2(transform.position.x - width, transform.position.y - (height - 0.5f)), -Vector2.right, rayCastLengthCheck, layerMask);

        bool rightMiddle = Physics2D.Raycast(new Vector2(transform.position.x + width, transform.position.y), Vector2.right, rayCastLengthCheck, layerMask);
        bool rightTop = Physics2D.Raycast(new Vector2(transform.position.x + width, transform.position.y + (height - 0.5f)), Vector2.right, rayCastLengthCheck, layerMask);
        bool rightBottom = Physics2D.Raycast(new Vector2(transform.position.x + width, transform.position.y - (height - 0.5f)), Vector2.right, rayCastLengthCheck, layerMask);

        if (leftMiddle || leftTop || leftBottom || rightMiddle || rightTop || rightBottom)
        {
            return true;
        }
        else
        {
            return false;
        }

    }


    public bool PlayerIsOnGround()
    {

        // The middle foot ray has no layer mask, so any collider counts there; the two outer rays
        // sit 0.2 inside the side offsets and use layerMask.
        bool middle = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y - height), -Vector2.up, rayCastLengthCheck);
        bool right = Physics2D.Raycast(new Vector2(transform.position.x + (width - 0.2f), transform.position.y - height), -Vector2.up, rayCastLengthCheck, layerMask);
        bool left = Physics2D.Raycast(new Vector2(transform.position.x - (width - 0.2f), transform.position.y - height), -Vector2.up, rayCastLengthCheck, layerMask);


        if (middle || right || left)
        {
            return true;
        }
        else
        {
            return false;
        }
             
    }

    public bool PlayerIsTouchingWallOrGround()
    {
        if (PlayerIsOnGround() || IsWallToLeftOrRight())
        {
            return true;
        } else
        {
            return false;
        }
    }

    public int GetWallDirection()
    {
        bool leftMiddle = Physics2D.Raycast(new Vector2(transform.position.x - width, transform.position.y), -Vector2.right, rayCastLengthCheck, layerMask);
        bool leftTop = Physics2D.Raycast(new Vector2(transform.position.x - width, transform.position.y + (height - 0.5f)), -Vector2.right, rayCastLengthCheck, layerMask);
        bool leftBottom = Physics2D.Raycast(new Vector2(transform.position.x - width, transform.position.y - (height - 0.5f)), -Vector2.right, rayCastLengthCheck, layerMask);

        bool rightMiddle = Physics2D.Raycast(new Vector2(transform.position.x + width, transform.position.y), Vector2.right, rayCastLengthCheck, layerMask);
        bool rightTop = Physics2D.Raycast(new Vector2(transform.position.x + width, transform.position.y + (height - 0.5f)), Vector2.right, rayCastLengthCheck, layerMask);
        bool rightBottom = Physics2D.Raycast(new Vector2(transform.position.x + width, transform.position.y - (height - 0.5f)), Vector2.right, rayCastLengthCheck, layerMask);

        // Left is tested first, so when both sides touch a wall this returns -1.
        if (leftMiddle || leftTop || leftBottom)
        {
            return -1; // First object to the left
        }
        else if (rightMiddle || rightTop || rightBottom)
        {
            return 1; // First object to the right
        } else
        {
            return 0; 
        }
    }

    public void BumpWithHead()
    {
        // Setting the timer to the threshold ends FixedUpdate's upward push at once. The next
        // Update adds frame time, passes the strict threshold and switches to falling. It also
        // uses up the double jump.
        jumpDuration = jumpDurationThreshold;
        usedSecondJump = true;
    }

    public void PlaySound (string clip)
    {
        // An unknown name leaves the current clip in place, and it is played again.
        switch (clip)
        {
            case "jump":
                audioSource.clip = jumpClip;
                break;
            case "coin":
                audioSource.clip = coinClip;
                break;
            case "boom":
                audioSource.clip = boomClip;
                break;
            case "shot":
                audioSource.clip = shotClip;
                break;
            default:
                break;
        }

        audioSource.Play();
    }
}
