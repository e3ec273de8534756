/*
 * Turns raw button input into OnDown, OnUp, OnFire and OnNextArrow events. Each frame it reads
 * exactly one source, in priority order: a connected OVR controller, then a connected Daydream
 * controller, then the mouse. Input is ignored while time is stopped or the pool manager is not
 * ready. Mouse and Daydream share the same timestamps and release counter.
 */
using UnityEngine;

public class WeaponInput : MonoBehaviour
{		
	[SerializeField]
	private float m_DoubleClickTime;
	private float lastMouseDownTime = 0f;
	private float lastMouseUpTime = 0f;
	/// <summary>
	/// Counts releases within a run of presses. It resets when a press comes more than
	/// doubleClickTime after the previous press.
	/// </summary>
	private uint mouseUpCount = 0;
	private float lastTriggerDownTime = 0f;
	private float lastShoulderDownTime = 0f;

	public event System.Action OnFire;
	public event System.Action OnDown;
	public event System.Action OnUp;
	public event System.Action OnNextArrow;

	private float doubleClickTime
	{
		get
		{
			return m_DoubleClickTime;
		}
	}

	void Update()
	{
		if(Mathf.Abs(Time.timeScale) < float.Epsilon || !FastPoolManager.Initialized)
			return;

		if(OVRInput.ControllerConnected)
			CheckOVRControllerInput();
		else if(GvrController.State == GvrConnectionState.Connected)
			CheckDayDreamControllerInput();
		else
			CheckMouseInput();
	}

	void CheckMouseInput()
	{
		if(Input.GetMouseButtonDown(0))
		{
			if(Time.time - lastMouseDownTime > doubleClickTime)
				mouseUpCount = 0;

			lastMouseDownTime = Time.time;
			if(OnDown != null)
				OnDown();
		}
		else if(Input.GetMouseButtonUp(0))
		{
			if(OnUp != null)
				OnUp();

			// Each second release within doubleClickTime of the previous release means next arrow.
			// Otherwise a release fires only if the button was held longer than doubleClickTime.
			// With 0.3 s, a 0.5 s hold fires, while a single 0.1 s tap raises only OnDown and
			// OnUp.
			if(((++mouseUpCount % 2) == 0) && (Time.time - lastMouseUpTime < doubleClickTime))
			{
				if(OnNextArrow != null)
					OnNextArrow();
			}
			else if(Time.time - lastMouseDownTime > doubleClickTime)
			{
				if(OnFire != null)
					OnFire();
			}
			lastMouseUpTime = Time.time;
		}
	}

	/// <summary>
	/// The primary shoulder selects the next arrow. The index trigger and the secondary shoulder
	/// each act as a fire button with their own press time. No double-click rule applies here.
	/// </summary>
	void CheckOVRControllerInput()
	{
		if(OVRInput.GetDown(OVRInput.Button.PrimaryShoulder, OVRInput.Controller.Active) && OnNextArrow != null)
			OnNextArrow();

		if(OVRInput.GetDown(OVRInput.Button.SecondaryIndexTrigger, OVRInput.Controller.Active))
		{
			lastTriggerDownTime = Time.time;

			if(OnDown != null)
				OnDown();
		}
		else if(OVRInput.GetUp(OVRInput.Button.SecondaryIndexTrigger, OVRInput.Controller.Active))
		{
			if(OnUp != null)
				OnUp();

			if(Time.time - lastTriggerDownTime > doubleClickTime)
			{
				if(OnFire != null)
					OnFire();
			}
		}

		if(OVRInput.GetDown(OVRInput.Button.SecondaryShoulder, OVRInput.Controller.Active))
		{
			lastShoulderDownTime = Time.time;

			if(OnDown != null)
				OnDown();
		}
		else if(OVRInput.GetUp(OVRInput.Button.SecondaryShoulder, OVRInput.Controller.Active))
		{
			if(OnUp != null)
				OnUp();

			if(Time.time - lastShoulderDownTime > doubleClickTime)
			{
				if(OnFire != null)
					OnFire();
			}
		}
	}

	/// <summary>
	/// Same rules as CheckMouseInput, applied to the click button and sharing the mouse timestamps
	/// and counter.
	/// </summary>
	void CheckDayDreamControllerInput()
	{
		if(GvrController.ClickButtonDown)
		{
			if(Time.time - lastMouseDownTime > doubleClickTime)
				mouseUpCount = 0;

			lastMouseDownTime = Time.time;
			if(OnDown != null)
				OnDown();
		}
		else if(GvrController.ClickButtonUp)
		{
			if(OnUp != null)
				OnUp();

			if(((++mouseUpCount % 2) == 0) && (Time.time - lastMouseUpTime < doubleClickTime))
			{
				if(OnNextArrow != null)
					OnNextArrow();
			}
			else if(Time.time - lastMouseDownTime > doubleClickTime)
			{
				if(OnFire != null)
					OnFire();
			}
			lastMouseUpTime = Time.time;
		}
	}
}
