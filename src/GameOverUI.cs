/*
 * Swaps the in-game interface for the game-over menu. DisableMenu hides only that menu and does
 * not restore the game interface.
 */
using UnityEngine;

public class GameOverUI : MonoBehaviour
{
    [SerializeField] private GameObject GameOverMenu;
    [SerializeField] private GameObject GameUIMenu;

    public void ShowMenu()
    {
        GameOverMenu.SetActive(true);
        GameUIMenu.SetActive(false);
    }

    public void DisableMenu() => GameOverMenu.SetActive(false);
}
