/*
 * Holds the first live BrickManager in a static instance, replaced once that object is destroyed,
 * and hides or shows its GameObject.
 */
using UnityEngine;

public class BrickManager : MonoBehaviour
{

    public static BrickManager instance;

    public void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
    }

    public void DeactiveGameObject()
    {
        gameObject.SetActive(false);
    }

    public void ActiveGameObject()
    {
        gameObject.SetActive(true);
    }
}
