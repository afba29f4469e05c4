using UnityEngine;

public enum Team
		{
				eNone,
				ePlayer,
				eMonster
		}

[RequireComponent(typeof(CharacterController))]
public class PlayerMove : MonoBehaviour
{
				public float gravity = 5.0f;
				public float movementSpeed = 5.0f;
				public float rotationSpeed = 1.0f;
				public float jumpSpeed = 5.0f;
				public GameObject playerModel;
				
				float airVelocity = 0.0f;
				/// <summary>
				/// Defaults to facing +x so a throw before any input still has a direction.
				/// </summary>
				Vector3 lastInputDir = new Vector3 (1, 0, 0);
				
				CharacterController charController;
				PlayerAnimation playerAnims;
				
				void Start ()
				{
						charController = (CharacterController)GetComponent (typeof(CharacterController));
						playerAnims = (PlayerAnimation)GetComponent (typeof(PlayerAnimation));
				}
				
				void Update ()
				{
						HandleMoveInput ();
						
						// Rotate the player's model
						Vector3 targetDir = Vector3.zero;
						// Sideways or backward input turns the model partly toward -z, e.g. input
						// (1,0,0) faces (1,0,-1).
						if (Mathf.Abs (lastInputDir.x) > 0 && !(lastInputDir.z > 0))
								targetDir = new Vector3 (lastInputDir.x, 0, -1);
						else
								targetDir = lastInputDir;
				
						playerModel.transform.rotation = Quaternion.Slerp (playerModel.transform.rotation, Quaternion.LookRotation (targetDir, Vector3.up), Time.deltaTime * rotationSpeed);
				}
				
				public void HandleMoveInput ()
				{
						// Get inputs
						float movX = Input.GetAxisRaw ("Horizontal");
						float movZY = Input.GetAxisRaw ("Vertical");
						bool jump = Input.GetButtonDown ("Jump");
				
						// Create vector for movement direction
						Vector3 movementDir = new Vector3 (movX, 0, movZY);
				
						// Do we actually have an input? If we do set the direction of animation,
						// If not set animation to Idle
						if (movementDir.magnitude > 0) {
								playerAnims.isRunning = true;
								// Stored unnormalized and kept when input stops, so the player
								// still faces and throws the last way.
								lastInputDir = movementDir;
						} else
								playerAnims.isRunning = false;
				
						// Normalize the movement vector
						movementDir = movementDir.normalized;
				
						// Shorthand for the vector we are going to move the player with
						Vector3 velocity = movementDir * movementSpeed;
				
						// Falling
						if (charController.isGrounded) {
								// -1 marks grounded, so DidLand fires only on the first grounded
								// frame after being airborne.
								if (airVelocity != -1)
										playerAnims.DidLand ();
				
								// A small downward speed keeps the controller pressed to the
								// ground so isGrounded stays true.
								airVelocity = -1;
				
								if (jump) {
										airVelocity = jumpSpeed;
										playerAnims.StartCoroutine(playerAnims.DidJump ());
								}
						} else {
								airVelocity -= gravity * Time.deltaTime;
						}
				
						velocity.y = airVelocity;
				
						// Framerate please
						velocity *= Time.deltaTime;
				
						// Move that little bastard!
						charController.Move (velocity);
				}

				public Vector3 LastInputDir ()
				{
						return lastInputDir;
				}

}
