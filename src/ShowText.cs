/*
 * Removes its game object half a second after Awake runs.
 */
using UnityEngine;

//战斗飘出的文字
public class ShowText : MonoBehaviour
{
    void Awake()
    {
        Invoke("DesObj", 0.5f);
    }

    private void DesObj()
    {
        Destroy(gameObject);
    }
}
