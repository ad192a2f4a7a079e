// The start: does Unity's part and no more. It sets the build target's platform, loads the first
// scene, MainMenuScene, with the Controller's inspector values, runs a few seconds of frames and quits.
// Usage: mono example.exe [Android|IPhonePlayer]
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Application.platform = args.Length > 0 ? (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[0]) : RuntimePlatform.Android;
        LoadMainMenuScene();
        GameLoop.Run(3);
        GameLoop.Quit();
    }

    // The MainMenuScene: the Controller object with its inspector values (set before it wakes),
    // the "MainMenu" object and the window anchor.
    public static Controller LoadMainMenuScene(Action<Controller> inspector = null)
    {
        Application.LoadLevel("MainMenuScene");
        var controllerObject = new GameObject("Controller");
        controllerObject.SetActive(false);
        var controller = controllerObject.AddComponent<Controller>();
        controller.androidHighScore = "leaderboard-high-score";
        controller.androidTotalKills = "leaderboard-total-kills";
        controller.androidTotalScore = "leaderboard-total-score";
        controller.freeEnergyRefillId = "energy-refill-free";
        controller.proEnergyRefillId = "energy-refill-pro";
        controller.androidFreeEnergyRefillId = "android-energy-refill-free";
        controller.androidProEnergyRefillId = "android-energy-refill-pro";
        if (inspector != null) inspector(controller);
        controllerObject.SetActive(true);
        new GameObject("MainMenu").AddComponent<MainMenuScript>();
        new GameObject("CenterAnchor").tag = "CenterAnchor";
        return controller;
    }
}
