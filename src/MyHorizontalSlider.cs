/*
 * Horizontal slider with a value from 0 to 1. While a drag is active, each physics step moves the
 * handle to the pointer's x, clamped between the Min and Max markers, and turns that position back
 * into a value. Setting the value scales the fill on x and raises OnValueChanged. StartMove and
 * StopMove bracket the drag.
 */
using UnityEngine;

public class MyHorizontalSlider : MonoBehaviour
{
    public Camera Cam;
    public RectTransform Handler;
    public RectTransform Min;
    public RectTransform Max;
    public RectTransform BGFill;

    /// <summary>
    /// Starts with an empty handler, so raising the event never meets a null delegate.
    /// </summary>
    public event System.Action<float> OnValueChanged = (a) => { };

	private bool isMoveing;
	private Vector3 HandlerPoint;
	private Vector3 MinPoint;
	private Vector3 MaxPoint;

	private float sliderValue;
	public float SliderValue
	{
		get
		{
			return sliderValue;
		}
		set
		{
			// Acts only on a change, and updates the fill and listeners before the stored value
			// changes. Values from dragging stay within 0 to 1 through InverseLerp.
			if(sliderValue != value)
			{
				MoveBGByValue(value);
				OnValueChanged(value);
				sliderValue = value;
			}
		}
	}

	void Awake()
	{
		if(Cam == null)
			Cam = Camera.main;
	}

	void Start()
	{
		// The handle's screen y and depth are kept, so ScreenToWorldPoint maps the pointer onto
		// the handle's own row.
		HandlerPoint = Cam.WorldToScreenPoint(Handler.transform.position);
		MinPoint = Min.transform.position;
		MaxPoint = Max.transform.position;

		MoveHandlerByValue ();
	}

	void FixedUpdate()
	{
		if(isMoveing)
		{
			MinPoint = Min.transform.position;
			MaxPoint = Max.transform.position;

			Vector3 screenCoordinates = new Vector3(Input.mousePosition.x, HandlerPoint.y, HandlerPoint.z);

			Vector3 worldCoordinates = Cam.ScreenToWorldPoint(screenCoordinates);

			worldCoordinates.x = Mathf.Clamp(worldCoordinates.x, MinPoint.x, MaxPoint.x);

			Handler.transform.position = worldCoordinates;

			SliderValue = GetDistanceInValue (MinPoint, Handler.transform.position, MaxPoint);
		}
	}

	public void StartMove()
	{		
		HandlerPoint = Cam.WorldToScreenPoint(Handler.transform.position);
		isMoveing = true;
	}

	public void StopMove()
	{
		isMoveing = false;
	}

	/// <summary>
	/// Moves the images.
	/// </summary>
	/// <param name="val">Value.</param>
    public void MoveBGByValue(float val)
    {
        BGFill.transform.localScale = new Vector3(val, BGFill.transform.localScale.y, BGFill.transform.localScale.z);
    }

	public void MoveHandlerByValue()
	{
		// Places the handle by lerping between the markers. For example, Min x 0, Max x 10 and
		// value 0.3 give x 3.
		float xval = GetDistanceFromValue (MinPoint, SliderValue, MaxPoint);
		Handler.transform.position = new Vector3(xval, Handler.transform.position.y, Handler.transform.position.z);
	}

	private float GetDistanceFromValue(Vector3 start, float val, Vector3 end)
	{
		return Mathf.Lerp (start.x, end.x, val);
	}

	private float GetDistanceInValue(Vector3 start, Vector3 current, Vector3 end)
	{
		return Mathf.InverseLerp (start.x, end.x, current.x);
	}
}
