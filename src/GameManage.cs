/*
 * Awake stores the newest instance statically; GameWin shows the win object.
 */
using UnityEngine;

public class GameManage : MonoBehaviour
{
    public static GameManage instance;
    public GameObject _gameWin;
    public GameObject _gameLose;

    void Awake()
    {
        instance = this;
    }

    public void GameWin()
    {
        _gameWin.SetActive(true);
    }
}
