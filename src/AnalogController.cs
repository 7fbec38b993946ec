/*
 * Turns touches into an on-screen analog stick and broadcasts its position every frame.
 * OnBeginDrag binds the stick to one finger's fingerId and records the stick's scaled screen
 * position as the origin. OnDrag moves the stick to the finger's offset from that origin, clamped
 * to a circle of radius MAX_DISTANCE. Update turns the local position into axes from -1 to 1,
 * raises the static event, and releases the stick through Deactivate if the bound finger has gone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
public enum AnalogType { VerticalAnalog, TurnAnalog, HorizontalAnalog, MovementAnalog }
public class AnalogController : MonoBehaviour, IPointerEnterHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
    /// <summary>
    /// Listeners receive the stick kind set in the Inspector together with the shared analogData
    /// instance.
    /// </summary>
    public delegate void AnalogStickAction(AnalogType type, AnalogData data);
    public static event AnalogStickAction OnAnalogstickValueChange;
    public AnalogData analogData;
    [SerializeField] private Image jsBackground;
    [SerializeField] private Image analogstick;
    [SerializeField] private AnalogType analogType;

    private int MAX_DISTANCE;
    private int restrictValue = 0;
    private Vector2 firstTouchPos;
    private float currDistance;
    private Vector3 jsPos;
    private int fingerId;
    /// <summary>
    /// Holds the previous isActive value so that Update can send one last event after release.
    /// </summary>
    private bool prevStatus;

    /// <summary>
    /// Index of the bound finger within Input.touches, or -1 when free; OnDrag looks it up again
    /// because indices shift as other fingers lift.
    /// </summary>
    int currPointerId = -1;
    protected bool isFingerOnScreen;
    readonly Vector2 v2_zero = Vector2.zero;

    void Start() {
        // Radius in canvas units: half the background width less restrictValue, so a 200-wide
        // background gives 100.
        MAX_DISTANCE = (int)((jsBackground.rectTransform.rect.width - restrictValue) / 2);
    }

    void OnEnable() {
        transform.localPosition = Vector3.zero;
        analogData = new AnalogData(v2_zero, v2_zero, false);
    }

    protected Vector2 curPos;
    protected void Update() {
        // Dividing by the radius maps the clamped position to axes; a position of -60,-80 with a
        // radius of 100 gives -0.6,-0.8.
        curPos = new Vector2(transform.localPosition.x / MAX_DISTANCE, transform.localPosition.y / MAX_DISTANCE);

        if (analogData.axes != curPos) {
            analogData.deltaPosition = curPos - analogData.axes;
            analogData.axes = curPos;
        } else {
            analogData.deltaPosition = v2_zero;
        }

        if (OnAnalogstickValueChange != null) {
            // After release isActive is false but prevStatus is still true, so one event with
            // isActive false goes out; prevStatus is then cleared and events stop.
            if (analogData.isActive || prevStatus)
            {
                if (!analogData.isActive)
                {
                    prevStatus = analogData.isActive;
                }
                OnAnalogstickValueChange(analogType, analogData);
            }
        }

        if (analogData.isActive) {
            isFingerOnScreen = false;
            foreach (var touch in Input.touches) {
                if (touch.fingerId == fingerId) {
                    isFingerOnScreen = true;
                    break;
                }
            }

            // Covers a finger lifted without an end-drag reaching this component.
            if (!isFingerOnScreen) {
                Deactivate();
            }
        }
    }

    protected void Deactivate() {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        
        currPointerId = -1;

        prevStatus = analogData.isActive;
        analogData.isActive = false;
    }

	public void OnBeginDrag (PointerEventData eventData)
	{
        // pointerId is a touch's fingerId, so the touch with that fingerId is looked up in
        // Input.touches. Anything else, such as a mouse pointer, is refused.
        int touchIndex = System.Array.FindIndex(Input.touches, touch => touch.fingerId == eventData.pointerId);
        if (touchIndex > -1)
        {
            // A second finger is refused while another finger holds the stick.
            if (analogData.isActive && eventData.pointerId != fingerId)
            {
                eventData.pointerDrag = null;
            }
            else
            {
                eventData.pointerDrag = gameObject;

                prevStatus = analogData.isActive;
                analogData.isActive = true;
                fingerId = eventData.pointerId;
                currPointerId = touchIndex;
                // Scaled by the same factor as the touch positions in OnDrag, so the two can be
                // subtracted.
                firstTouchPos = analogstick.rectTransform.position * Values.Instance.CanvasScale;
            }
        }
        else
        {
            eventData.pointerDrag = null;
        }
	}

	public void OnDrag (PointerEventData eventData)
	{
        if (Input.touchCount > 0)
        {
            //Check current touch count does not match with the current pointer ID.
            for (int tIndex = 0; tIndex < Input.touchCount; ++tIndex)
            {
                if (fingerId == Input.GetTouch(tIndex).fingerId)
                {
                    currPointerId = tIndex;
                    break;
                }
            }
        }

        if (analogData.isActive && currPointerId > -1 && Input.touchCount > currPointerId) {
            jsPos = Input.GetTouch(currPointerId).position * Values.Instance.CanvasScale - firstTouchPos;

            currDistance = Vector3.Distance(jsPos, Vector3.zero);

            if (currDistance <= MAX_DISTANCE)
            {
                transform.localPosition = jsPos;
            }
            else
            {
                // Past the rim the direction is kept and the length is cut to the radius. Atan
                // only returns angles in the right half-plane, so for negative x both terms are
                // negated. With radius 100, jsPos -120,-160 gives atan(1.333), about 0.927, and
                // the negated branch yields -60,-80.
                float angle = Mathf.Atan(jsPos.y / jsPos.x);

                if (jsPos.x < 0)
                {
                    transform.localPosition = new Vector3(MAX_DISTANCE * -Mathf.Cos(angle), MAX_DISTANCE * -Mathf.Sin(angle), 0);
                }
                else
                {
                    transform.localPosition = new Vector3(MAX_DISTANCE * Mathf.Cos(angle), MAX_DISTANCE * Mathf.Sin(angle), 0);
                }
            }

            transform.localScale = new Vector3(1.25f, 1.25f, 1);
        }
    }
	
    public void OnEndDrag (PointerEventData eventData)
	{
        if (analogData.isActive){
            Deactivate();
            eventData.pointerDrag = null;
        }
	}

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Starts a drag when a touch slides onto the stick while nothing is being dragged, as
        // AnalogField forwards it.
        if (eventData.pointerId > -1 && eventData.pointerDrag == null && eventData.pointerEnter == gameObject)
        {
            OnBeginDrag(eventData);
        }
    }
}
