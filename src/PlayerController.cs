/*
 * Moves the local player's character from input and keeps its animator flags in step, while every
 * client's copy takes a PlayerInfo slot when it starts and frees it when it stops. The slot with
 * ID 2 gets inverted gravity and a vertically mirrored body, so its ground check, jump and
 * animation tests all run in the opposite vertical direction.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public class PlayerController : NetworkBehaviour
{
	[UnityEngine.SerializeField]
	private float speed;

	[UnityEngine.SerializeField]
	private float jumpForce;

	private Rigidbody2D rigidbody2D;

	private Animator animator;

	private CapsuleCollider2D collider;

	private PlayersManager.PlayerInfo playerInfo;

	private bool canJump = true;

	public int id;

	private void Awake()
	{
		this.rigidbody2D = base.GetComponent<Rigidbody2D>();
		this.animator = base.GetComponent<Animator>();
		this.collider = base.GetComponent<CapsuleCollider2D>();
	}

	public override void OnStartClient()
	{
		// Runs on each client for each player object; the slot decides the animator, the spawn
		// point and whether the body is inverted.
		this.playerInfo = UnityEngine.Object.FindObjectOfType<PlayersManager>().AddPlayer(this);
		this.animator.runtimeAnimatorController = this.playerInfo.animator;
		base.GetComponent<NetworkAnimator>().SetAnimator(this.animator);
		if (this.playerInfo.ID == 2)
		{
			this.rigidbody2D.gravityScale = -this.rigidbody2D.gravityScale;
			base.transform.localScale = new Vector3(base.transform.localScale.x, -base.transform.localScale.y, base.transform.localScale.z);
		}
		this.id = this.playerInfo.ID;
	}

	public override void OnStopClient()
	{
		UnityEngine.Object.FindObjectOfType<PlayersManager>().RemovePlayer(this.playerInfo.ID);
	}

	private void Update()
	{
		if (!base.isLocalPlayer)
		{
			return;
		}
		if (this.collider.IsTouchingLayers(LayerMask.GetMask("Danger")))
		{
			// Touching any collider on the Danger layer sends the player back to its slot's spawn
			// point.
			base.transform.position = this.playerInfo.spawnPoint.position;
		}
		if (!this.canJump)
		{
			// A circle of radius 0.25 is cast 0.55 units toward the feet, and any Ground hit
			// restores jumping.
			RaycastHit2D raycastHit2D = default;
			if (this.playerInfo.ID == 1)
			{
				raycastHit2D = Physics2D.CircleCast(base.transform.position, 0.25f, Vector2.down, 0.55f, LayerMask.GetMask("Ground"));
			}
			else if (this.playerInfo.ID == 2)
			{
				raycastHit2D = Physics2D.CircleCast(base.transform.position, 0.25f, Vector2.up, 0.55f, LayerMask.GetMask("Ground"));
			}
			if (raycastHit2D.collider != null)
			{
				this.canJump = true;
			}
			// For ID 1, rising means jumping and dropping means falling; ID 2 swaps the signs
			// because its gravity points up.
			if (this.playerInfo.ID == 1)
			{
				if (this.rigidbody2D.velocity.y > 0f)
				{
					this.animator.SetBool("isJumping", true);
				}
				else if (this.rigidbody2D.velocity.y < 0f)
				{
					this.animator.SetBool("isJumping", false);
					this.animator.SetBool("isFalling", true);
				}
			}
			else if (this.playerInfo.ID == 2)
			{
				if (this.rigidbody2D.velocity.y < 0f)
				{
					this.animator.SetBool("isJumping", true);
				}
				else if (this.rigidbody2D.velocity.y > 0f)
				{
					this.animator.SetBool("isJumping", false);
					this.animator.SetBool("isFalling", true);
				}
			}
		}
		if (this.canJump)
		{
			this.animator.SetBool("isJumping", false);
			this.animator.SetBool("isFalling", false);
			// Moving away from the ground faster than 0.1, as when walking off a ledge, ends the
			// grounded state without a jump.
			if (this.playerInfo.ID == 1 && this.rigidbody2D.velocity.y < -0.1)
			{
				this.canJump = false;
			}
			else if (this.playerInfo.ID == 2 && this.rigidbody2D.velocity.y > 0.1)
			{
				this.canJump = false;
			}
			if (Input.GetButtonDown("Jump"))
			{
				this.rigidbody2D.AddForce(((this.playerInfo.ID == 1) ? Vector2.up : Vector2.down) * this.jumpForce, ForceMode2D.Impulse);
				this.canJump = false;
			}
		}
	}

	private void FixedUpdate()
	{
		if (!base.isLocalPlayer)
		{
			return;
		}
		float axis = Input.GetAxis("Horizontal");
		// Time.deltaTime returns the fixed step here, so speed 500 with a 0.02 step and axis 1
		// gives 10 units per second.
		this.rigidbody2D.velocity = new Vector2(axis * this.speed * Time.deltaTime, this.rigidbody2D.velocity.y);
		this.animator.SetBool("isRunning", false);
		if (axis != 0f)
		{
			this.animator.SetBool("isRunning", true);
			// The scale is multiplied by plus or minus one so that x ends positive when moving
			// right and negative when moving left; for example, x = -1 with axis 0.5 gives -1 × -1
			// = 1.
			if (axis > 0f)
			{
				axis = 1f;
				if (base.transform.localScale.x < 0f)
				{
					axis = -1f;
				}
			}
			else if (axis < 0f)
			{
				axis = -1f;
				if (base.transform.localScale.x < 0f)
				{
					axis = 1f;
				}
			}
			base.transform.localScale = new Vector3(axis * base.transform.localScale.x, base.transform.localScale.y, base.transform.localScale.z);
		}
	}

	private void MirrorProcessed()
	{
	}
}
