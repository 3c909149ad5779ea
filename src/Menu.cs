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

    public void ExitToPolygon()
    {
        Player.gameObject.SetActive(true);
        Player.transform.position = PolygonStart.position;
        Player.hitpoint = Player.maxHitpoint;
        MenuOpen = false;
    }
}
