using DG.Tweening;
using UnityEngine;

public class MainCar : MonoBehaviour
{
    public GameObject mainCar;

    void OnEnable()
    {
        // Re-enabling within one second queues another ShowMainCar call.
        Invoke(nameof(ShowMainCar), 1);
    }

    void ShowMainCar()
    {
        Debug.Log("Not Working");
        mainCar.SetActive(true);
    }
}
