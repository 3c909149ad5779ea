/*
 * Ends a run in one of two ways. In polygon mode it disables the player, reloads the polygon,
 * clears the dungeon and returns there, skipping statistics and experience. Otherwise it shows the
 * game-over screen with statistics, switches to lobby music, exits to the menu, builds stairs and
 * awards experience.
 */
using UnityEngine;

public class GameOverLogic : MonoBehaviour
{

    [SerializeField] private GameOverUI UI;
    [SerializeField] private GameoverStatistic statistics;
    [SerializeField] private DungeonComleteStairs clearStairs;
    [SerializeField] private DungeonGenerator Generator;
    [SerializeField] private LocationUI LocationUI;
    [SerializeField] private PlayerActiveSwicher PlayerDiactivator;
    [SerializeField] private LevelSystem levelSystem;
    [SerializeField] private Menu menu;


    public void GameOver()
    {
        if(menu.PolygonGame)
        {
            PlayerDiactivator.DisablePlayer();
            FindObjectOfType<PolygonReload>().Reload();
            Generator.ClearDungeon();
            menu.ExitToPolygon();
            return;
        }

        UI.ShowMenu();
        statistics.UpdateUI();

        FindObjectOfType<MusicManager>().SetLobbyMusic();

        FindObjectOfType<Menu>().ExitToMenu();

        // The stairs read the generator's current level and floor before ClearDungeon runs.
        clearStairs.CreateStairs(Generator.DungeonLevel, Generator.Floor);
        PlayerDiactivator.DisablePlayer();
        Generator.ClearDungeon();
        LocationUI.OnEnterMenu(0);
        levelSystem.AddExp();
    }
}
