/*
 * Per player: once the game is over, this player's interact press calls ResetStats on the spawner,
 * which returns the game to the lobby.
 */
using UnityEngine;

public class RestartController : MonoBehaviour
{
    [SerializeField]
    private PlayerProperties properties;

    EnemySpawner monsterSpawner;

    void Start()
    {
        monsterSpawner = EnemySpawner.Instance;

    }

    void Update()
    {
        if (monsterSpawner.IsGameOver)
        {
            if (properties.inputController.InteractButton)
            {
                monsterSpawner.ResetStats();
            }
        }
    }
}
