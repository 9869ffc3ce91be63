/*
 * Attaches the CoreHooks title-screen hook, found by name, to an object named TitleScreen, passes
 * "frames 2" to Player.Command, and expects exactly one main-menu component afterwards.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreHooksTests
{
    [Fact]
    public void TitleScreenGetsOneMainMenu()
    {
        GameObject title = new GameObject("TitleScreen");
        title.AddComponent(Type.GetType("CoreHooks.Hook_TitleScreen, CoreHooks"));
        Player.Command("frames 2");
        Assert.Single(title.GetComponents<Component>().Where(c => c.GetType().FullName == "CoreHooks.Core_MainMenu"));
    }
}
