/*
 * Per player: while the game is not over, this player's menu press flips a local pause flag and
 * passes it to PauseMenu. Each player's component keeps its own flag.
 */
using UnityEngine;

public class PauseController : MonoBehaviour
{
    [SerializeField]
    private PlayerProperties properties;

    [SerializeField]
    private EnemySpawner enemySpawner;

    bool pauseGame = false;

    void Start()
    {
        enemySpawner = EnemySpawner.Instance;
    }

    void Update()
    {
        if (!enemySpawner.IsGameOver)
        {
            if (properties.inputController.MenuButton)
            {
                pauseGame = !pauseGame;
                PauseMenu.Instance.PauseGame(pauseGame);
            }
        }
    }
}
