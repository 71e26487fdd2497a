using UnityEngine;

/**
 *	@class LocalGladiatorInput
 *	@brief This handles player input using mouse and keyboard devices
 */
public class LocalGladiatorInput : MonoBehaviour
{
	/// <summary>
	/// Pushes the mouse-down time far into the future so IsDragging stays false until the first
	/// real press.
	/// </summary>
	const float ALot = 1e9f;

	public enum FiringSolution
	{
		RunningDirection,
		Location
	}

	public FiringSolution mode;
	public Renderer floorReticleRenderer;

	Gladiator mGladiator;
	Transform mRoot;
	bool mIsMouseInReticle = false;
	float mMouseDownTime;
	bool mWasDragging = false;

	public float baseY = 0.02f;
	public float reticleEnterRadius = 45;
	public float reticleExitRadius = 50;
	public float speedThreshold = 0.25f;
	public float dragTime = 0.15f;

	float mReticleAlpha = 1;

	/// <summary>
	/// A drag counts only after the button has been held longer than dragTime while charging;
	/// shorter presses are treated as clicks.
	/// </summary>
	public bool IsDragging {
		get { return	mGladiator.IsCharging && Input.GetMouseButton(0) &&
			(Time.realtimeSinceStartup - mMouseDownTime > dragTime); }
	}

	/**
	 *	@brief This gives the screen-space project of the player's projected reticle
	 */
	public Vector3 ReticlePosition {
		
		get {
			Vector3 p = mGladiator.Root.position;
			p.y = 0;	//transform floor reticle back to world ground height :: cheap method
			
			return Camera.main.WorldToScreenPoint(p);
		}
	}

	public float PreciseDegreesForDirection(Vector3 d)
	{
		// The sign of z is forced to the gladiator's side, so a drag backward and a drag forward
		// give the same throwing angle.
		return Mathf.Rad2Deg * Mathf.Atan2(
			(mGladiator.side == DDGame.Side.Forward ? 1 : -1) * Mathf.Abs(d.z),
			d.x
		);
	}

	void Start()
	{
		// Copies the material so that alpha changes here do not alter the shared asset or other
		// reticles.
		floorReticleRenderer.sharedMaterial = new Material(floorReticleRenderer.sharedMaterial);

		mRoot = transform;

		mGladiator = mRoot.root.GetComponent<Gladiator>();

		EnableRotorReticle(false);

		mMouseDownTime = Time.realtimeSinceStartup + ALot;
	}

	void Update()
	{
		if (Application.isEditor && Input.GetKeyDown(KeyCode.K)) {
			MatchMgr.Inst.Remote.gladiator.DrainEnergy(100); 
		}

		if (mGladiator.IsStunned) {
			mIsMouseInReticle = false;

			floorReticleRenderer.enabled = false;
			mWasDragging = false;					
			
		} else {

			if (Input.GetMouseButtonUp(0)) {
				mGladiator.Throw(true);
			}
			
			if (mGladiator.IsGrounded) {
				floorReticleRenderer.enabled = true;
				Plane ground = new Plane(Vector3.up, Vector3.zero);
				Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

				float distance;
				Vector3 mouse = Vector3.zero;
				// If the mouse ray misses the ground, mouse stays at the origin and the run
				// direction points toward it.
				bool isIntersection = ground.Raycast(mouseRay, out distance);
				if (isIntersection) {
					mouse = mouseRay.GetPoint(distance);
				}
					
				Vector3 p = mGladiator.Position;
				p.y = 0; // floor :: cheap method

				Vector3 toMouse = mouse - p;
				toMouse.y = 0; // floor :: cheap method
				
				Vector3 screenP = Camera.main.WorldToScreenPoint(p);
				Vector3 diff = screenP - Input.mousePosition;



				float dSqr = diff.sqrMagnitude;

				// Hysteresis: entering needs 45 px and leaving needs 50 px, so the cursor does not
				// flicker on the boundary.
				mIsMouseInReticle = mIsMouseInReticle ?
					(dSqr < reticleExitRadius * reticleExitRadius) :
					(dSqr < reticleEnterRadius * reticleEnterRadius);

				//lack of speed
				bool stopped = mGladiator.Body.velocity.sqrMagnitude < speedThreshold * speedThreshold;

				if (IsDragging) { //precise dragging - dragged back in player's plane

					if (!mWasDragging) {
						mWasDragging = true;
					}

					mGladiator.ChargeInDirection(PreciseDegreesForDirection(toMouse));
					mGladiator.StopRunning();

					EnableRotorReticle(true);
				} else { //either MID-LOCK or simple mode

					mWasDragging = false;
					if (mode == FiringSolution.RunningDirection) {

						if (mIsMouseInReticle) {

							if (mGladiator.IsCharging || stopped) {
								//for precision we have to convert the charge direction into
								//running space before accepting direction given, we then
								//execute it per-charge-function
								float projectionGain = Vector3.Dot(diff, Vector3.right);

								Geom.Line mouseScreenLine = new Geom.Line(Input.mousePosition, Input.mousePosition + Vector3.right);
								Geom.Circle reticleCircle = new Geom.Circle(reticleExitRadius, screenP);

								float solutionOne;
								float solutionTwo;
								// The horizontal line through the mouse meets the exit circle; the
								// gain relative to the far intersection gives a normalized charge
								// direction.
								if (Geom.Intersection(mouseScreenLine, reticleCircle, out solutionOne, out solutionTwo) > 0) {

									float furthestIntersection = Mathf.Max(solutionOne, solutionTwo);
									Vector3 dx = mouseScreenLine.Compute(furthestIntersection) - reticleCircle.p;
									float projectionMagnitude = Vector3.Dot(dx, Vector3.right);

									//quick normalized solution using right vector magnitude as unit norm
									//could try to compute in more detail whilst keeping it very quick
									mGladiator.ChargeInDirectionNorm(
										projectionMagnitude > 0.001f ? projectionGain / projectionMagnitude : 0
									);
								}
							} else { //is not charging
								mGladiator.ChargeInDirection(mGladiator.Body.velocity);
							}

							mGladiator.StopRunning();
							EnableRotorReticle(stopped);
						} else { //not at target
							mGladiator.ChargeInDirection(
								toMouse.normalized
							);

							EnableRotorReticle(false);
							mGladiator.RunInDirection(toMouse);
						}

					} else { //disc direction based on disc region
						mGladiator.ChargeInDirectionBasedOnPosition();
						
						EnableRotorReticle(false);
						if (mIsMouseInReticle) {
							mGladiator.StopRunning();
						} else {
							mGladiator.RunInDirection(toMouse);
						}
					}
				}
			} else {
				mIsMouseInReticle = false;
				floorReticleRenderer.enabled = false;
			}
					
			// This runs after the throw check in the same frame, so a release throws before the
			// next press is timed.
			if (Input.GetMouseButtonDown(0)) {
				if (mGladiator.IsDiscInHand) {
					mMouseDownTime = Time.realtimeSinceStartup;
				} else {
					mGladiator.Jump();
				}
			}
			
			if (Input.GetKeyDown(KeyCode.Space)) {	
				mGladiator.Jump();
			}
		}
	}

	void LateUpdate()
	{
		Vector3 p = mGladiator.Root.position;
		p.y = baseY;
		mRoot.position = p;
	}

	void EnableRotorReticle(bool visible)
	{
		floorReticleRenderer.enabled = visible;
		if (visible) {
			// Ease runs toward full alpha while the reticle is shown and snaps to 0 when it is
			// hidden, so each reappearance fades in again.
			mReticleAlpha = Ease.Towards(mReticleAlpha, 1, 0.99999f);
			Color c = floorReticleRenderer.sharedMaterial.color;
			c.a = mReticleAlpha;
			floorReticleRenderer.sharedMaterial.color = c;
		} else { mReticleAlpha = 0; }
	}
}
