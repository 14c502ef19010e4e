/*
 * Animates one memory card and reports its flips to the controller. Each frame, Update applies the
 * texture once its load is done, advances a 180-degree flip or the end-of-game spin, and eases
 * position and scale toward the targets set by zoomCard, layBack or kill. A click starts a flip
 * only when the controller allows it.
 */
using UnityEngine;

public class MemoryCard : MonoBehaviour {

	public MemoryController memoryController;
	public byte cardId;
	public bool pairFound;
	public bool wasVisible;
	public Material material;
	public bool isTurning;
	public Vector3 destination;

	public MemoryRequest memoryRequest;

	private float turnedSoFar;
	public static float width = 8f;
	public static float height = 8f;
	private float turnedSoFarGameFinished;
	private bool isDestinationReached;
	private bool isDestinationScaleReached;
	private bool killed;
	
	private float turnSpeed = 360f;
	private float moveSpeed = 80f;
	private float scaleSpeed = 8f;
	private float destinationScale = 1f;
	private Vector3 previousPosition;

	void Awake () {
		material = transform.GetChild(0).GetComponent<MeshRenderer>().material;
	}
	
	void Update () {
		if (this.material.mainTexture == null && memoryRequest != null && memoryRequest.textureRequest != null && memoryRequest.textureRequest.isDone) {
			this.material.mainTexture = memoryRequest.textureRequest.asset as Texture2D;
		}

		if (isTurning) {
			float deltaAngle = Time.deltaTime * turnSpeed;
			// Clamps the last step so a flip stops at exactly 180 degrees; for example, at 170
			// degrees with a 12-degree step, only 10 degrees is applied.
			if (turnedSoFar + deltaAngle > 180f) {
				deltaAngle = 180f - turnedSoFar;
			}
			transform.Rotate(0f, deltaAngle, 0f);
			turnedSoFar += deltaAngle;
			if (turnedSoFar >= 180f) {
				isTurning = false;
				if (!killed) {
					// Cards are created at a yaw of 180, so a flip that ends near 0 has just
					// revealed the card and the controller records it. A flip that ends back at
					// 180 is a turn-back, and it lowers the controller's turning count.
					if (transform.eulerAngles.y < 90f) {
						memoryController.cardTurned(this);
					}else{
						memoryController.cardTurningFinished();
					}
				}
			}
		} else if (turnedSoFarGameFinished > 0f) {
			float deltaAngle = Time.deltaTime * turnSpeed;
			if (turnedSoFarGameFinished - deltaAngle < 0) {
				deltaAngle = turnedSoFarGameFinished;
			}
			transform.Rotate(0f , 0f, -deltaAngle);
			turnedSoFarGameFinished -= deltaAngle;
		}

		if (!isDestinationReached) {
			float distToDestination = Vector3.Distance(this.destination, transform.position);
			float moveBy = moveSpeed * Time.deltaTime;
			// Snaps to the target once one frame's step would reach it; a killed card destroys
			// itself on arrival.
			if (moveBy >= distToDestination) {
				transform.position = destination;
				isDestinationReached = true;
				if (killed) {
					Destroy(gameObject);
				}
			}else{
				transform.position = Vector3.MoveTowards(transform.position, destination, moveBy);
			}
		}

		if (!isDestinationScaleReached) {
			float currentScale = transform.localScale.x;
			float deltaScale = destinationScale - currentScale;
			// Mathf.Sign gives the step direction. For example, growing from 1 to 4 adds 8 per
			// second until one step covers the remaining gap, then the scale snaps to 4. Z scale
			// stays at 1.
			float zoomBy = scaleSpeed * Time.deltaTime * Mathf.Sign(deltaScale);
			if ((currentScale < destinationScale && zoomBy - deltaScale >= 0) || (currentScale > destinationScale && zoomBy - deltaScale <= 0)) {
				transform.localScale = new Vector3(destinationScale, destinationScale, 1f);
				isDestinationScaleReached = true;
			}else{
				transform.localScale += new Vector3(zoomBy, zoomBy, 0f);
			}
		}
	}
	
	void OnMouseDown () {
		// isTurning is tested first, so a click on a flipping card never reaches isTurningAllowed,
		// which can itself turn the previous pair back or lay it down.
		if (isTurning || !memoryController.isTurningAllowed(this) || pairFound || !isDestinationReached) {
			return;
		}
		memoryController.cardTurningStarted();
		turnAround();
	}

	public void turnAround () {
		wasVisible = true;
		isTurning = true;
		turnedSoFar = 0f;
	}

	public void startGameFinishedRotation () {
		turnedSoFarGameFinished = 360;
		turnedSoFar = 0;
	}

	public void zoomCard () {
		previousPosition = transform.position;
		destination = new Vector3(0f, 0f, -1f);
		this.destinationScale = 4f;
		this.isDestinationReached = false;
		this.isDestinationScaleReached = false;
	}

	public void layBack () {
		destination = previousPosition;
		this.destinationScale = 1f;
		this.isDestinationReached = false;
		this.isDestinationScaleReached = false;
	}

	public void kill() {
		destination = new Vector3(42f, 32f, 0f);
		isDestinationReached = false;
		if (transform.localScale.x != 1f) {
			destinationScale = 1f;
			isDestinationScaleReached = false;
		}
		killed = true;
	}
}
