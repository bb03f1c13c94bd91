/*
 * Builds scenes for the host player at a 320x480 Android setting: Init sets the platform and
 * screen size and hands Build to Host. For any scene, Build creates one object each for the
 * texture factory, localization, statistics, sound, plugin messages and ropes. It then adds an
 * orthographic camera of size 5 at z -10, and finally a main-menu manager or, for any other name,
 * a game manager.
 */
using System;
using UnityEngine;

// Builds each scene as its Unity scene file would: the singletons found alive, the camera, the scene manager.
public static class Scenes
{
    public static void Init()
    {
        Application.platform = RuntimePlatform.Android;
        Screen.width = 320;
        Screen.height = 480;
        Host.sceneBuilder = Build;
    }

    public static void Build(string name)
    {
        // These objects are added on every Build; Localization's Awake destroys its new copy when
        // an instance already lives on.
        foreach (Type t in new Type[] { typeof(TextureFactory), typeof(Localization), typeof(GameStatistic), typeof(SoundManagerScript), typeof(PluginMessageReciever), typeof(Ropes) })
            new GameObject(t.Name).AddComponent(t);
        GameObject cam = new GameObject("Main Camera");
        Camera camera = cam.AddComponent(typeof(Camera)) as Camera;
        camera.orthographic = true;
        camera.orthographicSize = 5;
        cam.transform.position = new Vector3(0, 0, -10);
        if (name == ScenesList.MainMenuScene)
            (new GameObject("MainMenuSceneManager").AddComponent(typeof(MainMenuSceneManagerScript)) as MainMenuSceneManagerScript).cam = cam;
        else
            (new GameObject("GameManager").AddComponent(typeof(GameManagerScript)) as GameManagerScript).orthographicCamera = camera;
    }
}
