/*
 * Toggles the task panel on each click, choosing by the panel's own active flag.
 */
using UnityEngine;

public class TaskButton : MonoBehaviour
{
    [SerializeField]
    private GameObject _taskPanel;

    public void OnTaskButtonClicked()
    {
        if(!_taskPanel.activeSelf)
        {
            _taskPanel.SetActive(true);
        }
        else
        {
            _taskPanel.SetActive(false);
        }
    }
}
