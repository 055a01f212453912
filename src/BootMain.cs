/*
 * Sets the frame-rate target in Awake, then in Start loads the Title scene synchronously and
 * preloads car resources.
 */
using UnityEngine;

public class BootMain : MonoBehaviour
{
    [SerializeField]
    private int m_AppTargetFPS = 60;

    void Awake()
    {
        Application.targetFrameRate = m_AppTargetFPS;
    }

    void Start()
    {
        GameSceneManager.LoadScene(GameSceneManager.GameSceneType.Title);

        CarResources.PreloadAll();
    }
}
