/*
 * Shows exactly one of three guide step objects for steps 1, 2 or 3; any other number leaves all
 * three as they were.
 */
using UnityEngine;
using UnityEngine.UI;

public class Guide : MonoBehaviour
{
    [SerializeField]
    GameObject _step1;

    [SerializeField]
    GameObject _step2;

    [SerializeField]
    GameObject _step3;

    public void SetStep(int step)
    {
        if (step == 1)
        {
            _step1.SetActive(true);
            _step2.SetActive(false);
            _step3.SetActive(false);
        }
        else if (step == 2)
        {
            _step1.SetActive(false);
            _step2.SetActive(true);
            _step3.SetActive(false);
        }
        else if (step == 3)
        {
            _step1.SetActive(false);
            _step2.SetActive(false);
            _step3.SetActive(true);
        }
    }
}
