using UnityEngine;

namespace CoreHooks
{
    /// <summary>
    /// The Core mod's main menu, joined to the title screen by Hook_TitleScreen.
    /// </summary>
    class Core_MainMenu : MonoBehaviour
    {
    }
}
