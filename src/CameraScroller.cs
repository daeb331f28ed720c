using UnityEngine;

/// <summary>
/// The scene frames the tower's first floor; the camera keeps that framing on the current floor.
/// </summary>
public class CameraScroller : MonoBehaviour
{
	private Vector3 _originPosition;

	void Awake()
	{
		_originPosition = transform.position;
	}

	void Start()
	{
		OnTowerHeightChanged();
	}

	public void OnTowerHeightChanged()
	{
		transform.position = _originPosition + Vector3.up * TowerManager.instance.GetTowerHeight();
	}
}
