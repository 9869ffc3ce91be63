/*
 * On Start, adds a Core_MainMenu component to this title screen's game object.
 */
using UnityEngine;

namespace CoreHooks
{
    class Hook_TitleScreen : TitleScreen
    {
        void Start()
        {
            gameObject.AddComponent<Core_MainMenu>();
        }
    }
}
