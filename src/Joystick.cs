using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen stick: a drag moves the knob up to Radius from its rest point; Direction is the
/// offset over Radius.
/// </summary>
public class Joystick : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public GameObject PointObject;
	public float Radius = 100f;
	public bool interactable = true;

	private Vector2 _offset;
	private Vector3 _pointRest;

	public Vector2 Direction
	{
		get { return interactable ? _offset / Radius : Vector2.zero; }
	}

	private void Awake()
	{
		_pointRest = PointObject.transform.localPosition;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		_offset = Vector2.zero;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!interactable)
		{
			return;
		}
		_offset += eventData.delta;
		if (_offset.magnitude > Radius)
		{
			_offset = _offset.normalized * Radius;
		}
		PointObject.transform.localPosition = _pointRest + (Vector3)_offset;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		_offset = Vector2.zero;
		PointObject.transform.localPosition = _pointRest;
	}
}
