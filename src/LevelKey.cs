using UnityEngine;

/// <summary>
/// The key shown on the first floor of the next stage; tapping it unlocks that stage.
/// </summary>
public class LevelKey : MonoBehaviour
{
	void OnMouseDown()
	{
		TowerManager.instance.UnlockStage();
	}
}
