using UnityEngine;

/// <summary>
/// The pools of the damage and gold labels and of the hp bars over monsters.
/// </summary>
public class CommonPools : MonoBehaviour
{
	public static CommonPools instanct
	{
		get; private set;
	}

	[SerializeField] private GameObjectPool _numberLabelPool;
	[SerializeField] private GameObjectPool _unitMonitorPool;

	void Awake()
	{
		instanct = this;
	}

	// The caller places the label.
	public GameObject GetNumberLabel()
	{
		GameObject go = _numberLabelPool.GetObject(transform);
		go.transform.SetParent(transform);
		return go;
	}

	public GameObject GetUnitMonitor(Transform targetTransform)
	{
		GameObject go = _unitMonitorPool.GetObject(targetTransform);
		go.transform.SetParent(targetTransform);
		// A bar last parented to a monster that shrank while dying must not keep that scale.
		go.transform.localScale = Vector3.one;
		return go;
	}
}
