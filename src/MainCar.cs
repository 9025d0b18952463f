using DG.Tweening;
using UnityEngine;

public class MainCar : MonoBehaviour
{
    public GameObject mainCar;

    void OnEnable()
    {
        // Re-enabling within one second queues another Fu call.
        Invoke(nameof(Fu), 1);
    }

    void Fu()
    {
        Debug.Log("Not Working");
        mainCar.SetActive(true);
    }
}
