/*
 * Holds the 3D ball; the first instance to wake becomes Instance.
 */
using UnityEngine;

public class View3DBall : MonoBehaviour
{
    public static View3DBall Instance;
    public GameObject ball;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    public void Hide3DBall()
    {
        ball.SetActive(false);
    }
}
