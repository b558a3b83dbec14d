/*
 * Orbits the camera around lookTarget while cameraButton is held: drag deltas, scaled to screen
 * size, turn yaw and pitch, ClampAngle limits pitch, and rotationTarget follows the yaw only.
 * Outside code must call AtLateUpdate each frame; it pulls the camera in when a line to the target
 * hits a collider and eases it back toward distanceMax otherwise. The editor uses mouse button 0
 * in place of touch.
 */
using Common.GameUI;
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour
{
    
    public Transform lookTarget;
    public Transform rotationTarget;
    public SimpleRepeatButton cameraButton;
    protected struct CurrentInputInfo {
        public TouchPhase phase;
        public Vector3 position;
    }
    
    public Vector3 lastTouch;
    
    public float distance = 3.0f;
    public float xSpeed = 120.0f;
    public float ySpeed = 120.0f;
    
    public Vector3 offset = new Vector3(0f, 2f, 0f);
    
    public float xMinLimit = -20f;
    public float xMaxLimit = 80f;
    public float distanceMin = 1f;
    public float distanceMax = 3f;
    
    private Rigidbody targetRigidbody;
    private bool active = true;
    
    float x = 0.0f;
    float y = 0.0f;

    // Use this for initialization
    void Start ()
    {
        var angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
 
        targetRigidbody = GetComponent<Rigidbody>(); 
 
        if (targetRigidbody != null) {
            targetRigidbody.freezeRotation = true;
        }
    }
    
    public void SetActive(bool active)
    {
	    this.active = active;
    }

    public void SetMiddleOrSetRot(Vector3? rot = null)
    {
	    if (rot != null)
		    transform.rotation = Quaternion.Euler((Vector3)rot);
	    else
		    transform.rotation = Quaternion.Euler((xMaxLimit + xMinLimit) / 2, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
    }
    
    public void AtLateUpdate()
    {
	    if ( lookTarget )
	    {
		    if ( cameraButton.pressed 
		         && active
		         )
		    {
			    var touchDiff = GetTouchDiff();
			    // Yaw also scales with distance, so the same drag turns faster when the camera is
			    // farther out.
			    x -= touchDiff.x * xSpeed * distance;
			    y += touchDiff.y * ySpeed;
			    
		    }
            y = ClampAngle(y, xMinLimit, xMaxLimit);
		    var rotation = Quaternion.Euler( y, x, 0.0f );
		    rotationTarget.eulerAngles = new Vector3(0, rotation.eulerAngles.y, 0);
		    
		    float distanceDelta;
		    if (Physics.Linecast( lookTarget.position, transform.position, out var hit ))
		    {
			    // This works out to 0.05 * hit.distance, so a hit 2 units away shrinks the
			    // distance by 0.1 per call.
			    distanceDelta = distance - Mathf.Lerp( distance - hit.distance, distance, 0.95f ); 
		    }
		    else
		    {
			    // Negative, so distance grows by 5% of the gap to distanceMax per call: at 2 with
			    // a maximum of 3 it adds 0.05.
			    distanceDelta = distance - Mathf.Lerp( distance, distanceMax, 0.05f ); 
			    
			    // Anything within 3 units behind the camera stops that growth for this call.
			    if (Physics.Raycast(transform.position, transform.forward*-1, 3))
			    {
				    distanceDelta = 0;
			    }
			}

		    distance -= distanceDelta;
		    distance = Mathf.Clamp(distance, distanceMin, distanceMax);
             
		    Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
		    Vector3 position = rotation * negDistance + lookTarget.position;
		    
		    transform.rotation = rotation;
		    transform.position = position + offset;
	    }
    }
    
    public static float ClampAngle (float angle, float min, float max) {
	    // All three values are wrapped into [0, 360), so a limit of -20 becomes 340 before
	    // comparing.
	    angle = Mathf.Repeat(angle, 360);
	    min = Mathf.Repeat(min, 360);
	    max = Mathf.Repeat(max, 360);
	    bool inverse = false;
	    float tmin = min;
	    float tangle = angle;
    
	    if (min > 180)
	    {
		    inverse = !inverse;
		    tmin -= 180;
	    }

	    if (angle > 180)
	    {
		    inverse = !inverse;
		    tangle -= 180;
	    }
	    
	    // Values past 180 drop by 180 and flip the test; with min 340 an angle of 300 gives 120 >
	    // 160, false, so it snaps to 340, while 10 gives 10 < 160, true, and stays.
	    bool result = !inverse ? tangle > tmin : tangle < tmin;	    
	    if (!result)
		    angle = min;	    

	    inverse = false;
	    tangle = angle;

	    float tmax = max;
	    
	    if (angle > 180)
	    {
		    inverse = !inverse;
		    tangle -= 180;
	    }
	    
	    if (max > 180)
	    {
		    inverse = !inverse;
		    tmax -= 180;
	    }

	    // Same test against max: angle 100 with max 80 gives 100 < 80, false, so it becomes 80.
	    result = !inverse ? tangle < tmax : tangle > tmax;		
 
	    if (!result)
		    angle = max;
	    
	    
	    return angle;
    }

    protected CurrentInputInfo ConstructInputInfo() {
	    if (Application.isEditor) {
		    return ConstructInputInfoEditor();
	    } else {
		    return ConstructInputInfoReal();
	    }
    }

    protected Vector2 GetTouchDiff() {
	    var currentTouch = ConstructInputInfo();
	    if (currentTouch.phase == TouchPhase.Began) {
		    // Began only records the start point; Moved returns the change since the last call as
		    // a fraction of the screen, positive x when dragging left.
		    lastTouch = currentTouch.position;
	    }

	    if (currentTouch.phase == TouchPhase.Moved) {
		    var currentPosition = currentTouch.position;
		    float dx = (lastTouch.x - currentPosition.x);
		    float dy = (lastTouch.y - currentPosition.y);
		    lastTouch = currentTouch.position;
		    return new Vector2(dx / Screen.width, dy / Screen.height);
	    }

	    return Vector2.zero;
    }

    protected CurrentInputInfo ConstructInputInfoReal() {
	    var inputInfo = new CurrentInputInfo();
	    var currentTouch = FindCurrentTouch();
	    // With no matching touch the default struct comes back, whose phase is Began at position
	    // zero, so lastTouch is reset.
	    if (currentTouch != null) {
		    inputInfo.phase = currentTouch.Value.phase;
		    inputInfo.position = currentTouch.Value.position;
	    }
	    return inputInfo;
    }

    protected CurrentInputInfo ConstructInputInfoEditor() {
	    var inputInfo = new CurrentInputInfo();
	    if (Input.GetMouseButtonDown(0)) {
		    inputInfo.phase = TouchPhase.Began;
	    } else if (Input.GetMouseButton(0)) {
		    inputInfo.phase = TouchPhase.Moved;
	    }
	    inputInfo.position = Input.mousePosition;
	    return inputInfo;
    }

    protected Touch? FindCurrentTouch() {
	    for (int i = 0; i < Input.touchCount; i++) {
		    Touch touch = Input.GetTouch(i);
		    // A fingerId of -1 on the button accepts the first touch found.
		    if (touch.fingerId == cameraButton.fingerId
		        || cameraButton.fingerId == -1) {
			    return touch;
		    }
	    }
	    return null;
    }
}
