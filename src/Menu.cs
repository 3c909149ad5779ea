using UnityEngine;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// No shooting while a menu is open.
    /// </summary>
    public static bool MenuOpen;
    /// <summary>
    /// The run is practice.
    /// </summary>
    public bool PolygonGame;

    [SerializeField] private GameObject MenuPanel;
    [SerializeField] private Transform PolygonStart;
    [SerializeField] private PlayerController Player;

    public void ExitToMenu()
    {
        MenuPanel.SetActive(true);
        MenuOpen = true;
        PolygonGame = false;
    }

    /// <summary>
    /// Leaves the menu for a run (the Play button's first call): the player is ready again.
    /// </summary>
    public void ExitToDungeon()
    {
        MenuPanel.SetActive(false);
        MenuOpen = false;
        PolygonGame = false;
        Player.gameObject.SetActive(true);
        Player.hitpoint = Player.maxHitpoint;
    }

    public void ExitToPolygon()
    {
        ExitToDungeon();
        Player.transform.position = PolygonStart.position;
        PolygonGame = true;
    }
}
