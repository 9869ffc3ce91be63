// Stand-in of the game: its title screen component.
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
    void Start()
    {
        Debug.Log("Title screen");
    }
}
