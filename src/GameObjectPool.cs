using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool : MonoBehaviour
{
	[SerializeField] protected GameObject _prefab;

	private List<GameObject> _objects = new List<GameObject>();

	/// <summary>
	/// An active copy of the prefab at the target's position and rotation; the caller parents it.
	/// </summary>
	public GameObject GetObject(Transform targetTransform)
	{
		foreach (GameObject obj in _objects)
		{
			// Inactive means its user has handed it back.
			if (!obj.activeSelf)
			{
				obj.transform.position = targetTransform.position;
				obj.transform.rotation = targetTransform.rotation;
				obj.SetActive(true);
				return obj;
			}
		}

		GameObject go = Instantiate(_prefab, targetTransform.position, targetTransform.rotation) as GameObject;
		_objects.Add(go);
		return go;
	}
}
