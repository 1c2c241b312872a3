/*
 * Vertical slider with a value from 0 to 1, where 0 is at the Min marker and 1 at the Max marker.
 * The value changes by dragging the handle or by holding the up and down buttons, each handled in
 * FixedUpdate. Setting the value clamps it, scales the fill on y and raises OnValueChanged.
 * DisableSlider hides the handle and fills the bar completely until EnableSlider restores both
 * from the stored value.
 */
using UnityEngine;

public class MyVerticalSlider : MonoBehaviour
{
	public Camera Cam;
	public RectTransform Handler;
	public RectTransform Min;
	public RectTransform Max;
	public RectTransform BGFill;

	public event System.Action<float> OnValueChanged = (a) => { };

	private bool IsMoveingByDrag;

	private bool IsMoveingDown;
	private bool IsMoveingUp;

	private Vector3 HandlerPoint;
	private Vector3 MinPoint;
	private Vector3 MaxPoint;

	private float HandlerX;

	private float sliderValue;

	public float SliderValue
	{
		get
		{
			return sliderValue;
		}
		set
		{
			if(sliderValue != value)
			{
				// Clamps before storing, so 1.005 becomes 1. Stepping past an end changes nothing.
				float clampedValue = Mathf.Clamp(value,0,1);
				MoveBGByValue(clampedValue);
				OnValueChanged(clampedValue);
				sliderValue = clampedValue;
			}
		}
	}

	private bool IsEnabled = true;

	void Awake()
	{
		if(Cam == null)
			Cam = Camera.main;
	}

	void Start()
	{
		HandlerPoint = Cam.WorldToScreenPoint(Handler.transform.position);
		MinPoint = Min.transform.position;
		MaxPoint = Max.transform.position;

		// The handle's starting x is kept, so value-driven moves keep it in its column.
		HandlerX = Handler.transform.position.x;

		MoveHandlerByValue ();
	}

	void FixedUpdate()
	{
		if(!IsEnabled)
			return;

		if(IsMoveingByDrag)
			MoveToPos(Input.mousePosition);

		// Holding a button moves the value by 0.01 per physics step. Up lowers it toward Min, and
		// the handle is then placed from the new value.
		if(IsMoveingUp)
			SliderValue -= 0.01f;

		if(IsMoveingDown)
			SliderValue += 0.01f;

		if(IsMoveingUp || IsMoveingDown)
			MoveHandlerByValue ();
	}

	private void MoveToPos(Vector3 pos)
	{
		Vector3 screenCoordinates = new Vector3(HandlerPoint.x, pos.y, HandlerPoint.z);

		Vector3 worldCoordinates = Cam.ScreenToWorldPoint(screenCoordinates);

		// Clamp takes Max.y as the lower and Min.y as the upper bound, so Min is expected to sit
		// above Max.
		worldCoordinates.y = Mathf.Clamp(worldCoordinates.y, MaxPoint.y, MinPoint.y);

		Handler.transform.position = worldCoordinates;

		SliderValue = GetDistanceInValue (MinPoint, Handler.transform.position, MaxPoint);
	}

	public void DisableSlider()
	{
		IsEnabled = false;
		Handler.gameObject.SetActive(false);
		// While disabled, the fill shows full scale whatever the value.
		BGFill.transform.localScale = new Vector3(1,1, 1);
	}

	public void EnableSlider()
	{
		IsEnabled = true;
		Handler.gameObject.SetActive(true);
		MoveHandlerByValue ();
		MoveBGByValue (SliderValue);
	}

	public void ButtonDownDown()
	{
		IsMoveingDown = true;
	}
	public void ButtonDownUp()
	{
		IsMoveingDown = false;
	}

	public void ButtonUpDown()
	{
		IsMoveingUp = true;
	}
	public void ButtonUpUp()
	{
		IsMoveingUp = false;
	}

	public void StartMove()
	{		
		HandlerPoint = Cam.WorldToScreenPoint(Handler.transform.position);
		IsMoveingByDrag = true;
	}

	public void StopMove()
	{
		IsMoveingByDrag = false;
	}
	/// <summary>
	/// Moves the images.
	/// </summary>
	/// <param name="val">Value.</param>
	public void MoveBGByValue(float val)
	{
		BGFill.transform.localScale = new Vector3(BGFill.transform.localScale.x, val, BGFill.transform.localScale.z);
	}

	public void MoveHandlerByValue()
	{
		float yVal = GetDistanceFromValue (MinPoint, SliderValue, MaxPoint);
		Handler.transform.position = new Vector3(HandlerX, yVal, Handler.transform.position.z);
	}

	/// <summary>
	/// Sets the field directly and bypasses the setter, so there is no clamp, no fill update and no
	/// event.
	/// </summary>
	public void MoveHandlerByValue(float val)
	{
		float yVal = GetDistanceFromValue (MinPoint, val, MaxPoint);
		sliderValue = val;
		Handler.transform.position = new Vector3(HandlerX, yVal, Handler.transform.position.z);
	}

	private float GetDistanceFromValue(Vector3 start, float val, Vector3 end)
	{
		return Mathf.Lerp (start.y, end.y, val);
	}

	private float GetDistanceInValue(Vector3 start, Vector3 current, Vector3 end)
	{
		// InverseLerp gives 0 at Min's y and 1 at Max's y.
		return Mathf.InverseLerp (start.y, end.y, current.y);
	}
}
