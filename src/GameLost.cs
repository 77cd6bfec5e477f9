/*
 * Awake stores the newest instance in intance; BackMap loads the scene at build index 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLost : MonoBehaviour
{
    public static GameLost intance;

    void Awake()
    {
        intance = this;
    }

    public void BackMap()
    {
        SceneManager.LoadScene(2);
    }
}
