/*
 * Builds the achievement list one frame after start, creating one item per configured achievement
 * count and parenting each under this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementList : MonoBehaviour
{
    [SerializeField]
    private AchievementItem _achievementItemPrefab;

    private void Start()
    {
        StartCoroutine(LoadList());
    }
    private IEnumerator LoadList()
    {
        yield return new WaitForEndOfFrame();
        int achievementCount = (int)ConfigCenter.instance.GetCommonConfig("achievement_count");
        for (int i = 0; i < achievementCount; i++)
        {
            GameObject item = GameObject.Instantiate<GameObject>(_achievementItemPrefab.gameObject);
            AchievementItem achievementItem = item.GetComponent<AchievementItem>();
            // Ids run from 0 to count minus 1, in creation order.
            achievementItem._id = i;
            // Passing false keeps the prefab's local layout instead of its world position.
            item.transform.SetParent(this.transform, false);
        }
    }
}
