/*
 * Keeps one list of hero instances per model name and hands out an inactive instance when one
 * exists, creating a new one otherwise. Heroes go back to the pool by being deactivated elsewhere;
 * nothing here destroys them.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroPool : MonoBehaviour
{	
	private Dictionary<string, GameObject> _prefabLib = new Dictionary<string, GameObject>();
	private Dictionary<string, List<GameObject>> _pools = new Dictionary<string, List<GameObject>>();
	
	public GameObject GetHero(string modelName, Transform startPoint)
	{
		List<GameObject> objList;
		GameObject hero;
		// The first request for a model creates both its list and its first instance.
		if(! _pools.TryGetValue(modelName, out objList))
		{
			objList = new List<GameObject>();
			_pools[modelName] = objList;
			hero = CreateNewHero(modelName, startPoint, objList);
		}else
		{
			hero = GetVacantHero(objList);
			if(hero == null)
			{
				hero = CreateNewHero(modelName, startPoint, objList);
			}else
			{
				hero.SetActive(true);
				// Reused instances are moved to the start point after activation; new ones are
				// instantiated there directly.
				hero.transform.position = startPoint.position;
				hero.transform.rotation = startPoint.rotation;
			}
		}
		
		return hero;
	}
	
	private GameObject CreateNewHero(string modelName, Transform startPoint, List<GameObject> objList)
	{
		GameObject prefab;
		if(! _prefabLib.TryGetValue(modelName, out prefab))
		{
			// Each prefab is loaded from the Heroes resources folder once per model name, then
			// cached.
			prefab = Resources.Load<GameObject>("Heroes/" + modelName);
			_prefabLib[modelName] = prefab;
		}
		
		GameObject go = Instantiate(prefab, startPoint.position, startPoint.rotation) as GameObject;		
		go.transform.SetParent(gameObject.transform);
		// Hero behaviour is attached at runtime after the instance is parented under the pool
		// object.
		go.AddComponent<Hero>();
		objList.Add(go);
		return go;
	}
	
	private GameObject GetVacantHero(List<GameObject> objList)
	{
		foreach(GameObject obj in objList)
		{
			if(! obj.activeSelf)
			{
				return obj;
			}
		}
		return null;
	}
}
