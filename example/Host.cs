// The host's part, which Unity plays in the game: builds the first scene's objects, then runs the
// player loop in real time until Application.Quit or Ctrl-C.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Host
{
    public static void Main()
    {
        BuildScene();
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; Application.Quit(); };
        UnityEngine.Debug.Log("The game runs; Ctrl-C stops it.");
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!Application.quitRequested)
        {
            Thread.Sleep(16);
            double now = clock.Elapsed.TotalSeconds;
            PlayerLoop.RunFrame((float)(now - last));
            last = now;
        }
    }

    // What the first scene holds: the cameras, the canvas, the effects with their prefabs, the wheel, and Main.
    public static void BuildScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<MainCamera>();
        Global.canvas = new GameObject("Canvas");
        (Global.canvas.transform as RectTransform).sizeDelta = new Vector2(1080, 1920);
        Global.uiEffectCamera = new GameObject("UIEffectCamera").AddComponent<Camera>();
        GameObject prefabs = new GameObject("EffectPrefabs");
        prefabs.SetActive(false);
        Effects effects = new GameObject("Effects").AddComponent<Effects>();
        effects.buildingDamagePrefab = Placeholder("BuildingDamage", prefabs);
        effects.buildingBombPrefab = Placeholder("BuildingBomb", prefabs);
        effects.buildingLevelUpPrefab = Placeholder("BuildingLevelUp", prefabs);
        effects.defendBombPrefab = Placeholder("DefendBomb", prefabs);
        effects.fireworksPrefab = Placeholder("Fireworks", prefabs);
        effects.buttonDisappearPrefab = Placeholder("ButtonDisappear", prefabs);
        effects.splashPrefab = Placeholder("Splash", prefabs);
        effects.coinEffectPrefab = Placeholder("CoinEffect", prefabs);
        new GameObject("Wheel").AddComponent<WheelRotate>();
        new GameObject("Main").AddComponent<Main>();
    }

    static GameObject Placeholder(string name, GameObject holder)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(holder.transform, false);
        return go;
    }
}
