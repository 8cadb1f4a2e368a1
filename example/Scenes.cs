/*
 * Builds scenes in code for the console runner and the tests. Boot installs Build as the engine's
 * scene builder before loading "Main", then runs one frame so Start methods run. Build adds a
 * camera. For "Main" it adds a MainController. For any other name it adds bricks, a laser and a
 * GameController, then fills each private [SerializeField] field of that controller. controller
 * and lazerLine are replaced on every load.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public static MonoBehaviour controller;
    public static LineRenderer lazerLine;

    public static void Boot()
    {
        Engine.sceneBuilder = Build;
        SceneManager.LoadScene("Main");
        Engine.Frame();
    }

    public static FieldInfo[] SerializedFields()
    {
        return controller.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .Where(f => f.IsDefined(typeof(SerializeField))).ToArray();
    }

    static void Build(string sceneName)
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        if (sceneName == "Main")
        {
            controller = new GameObject("MainController").AddComponent<MainController>();
        }
        else
        {
            new GameObject("Bricks").AddComponent<BrickManager>();
            var lazer = new GameObject("Lazer");
            // Pointing the laser along +y means a ray from the origin reaches barTop first.
            lazer.transform.forward = new Vector3(0, 1, 0);
            lazerLine = lazer.AddComponent<LineRenderer>();
            lazer.AddComponent<Lazer>();
            controller = new GameObject("GameController").AddComponent<GameController>();
        }
        foreach (var field in SerializedFields())
        {
            // AddComponent has already run the controller's Awake, so only Start and later calls
            // see these values.
            field.SetValue(controller, field.FieldType == typeof(AudioClip) ? new AudioClip { name = field.Name } : Create(field));
        }
    }

    static object Create(FieldInfo field)
    {
        var gameObject = new GameObject(field.Name);
        string name = field.Name;
        if (name.StartsWith("bar") || name.EndsWith("Line"))
        {
            var size = name == "barLeft" || name == "barRight" ? new Vector3(0.5f, 20, 1) : new Vector3(20, name.StartsWith("bar") ? 0.5f : 0.1f, 1);
            gameObject.AddComponent<Renderer>().bounds.size = size;
            if (name.StartsWith("bar"))
            {
                // Only bar fields get a Collider, so Physics.Raycast can hit nothing else in these
                // scenes.
                gameObject.AddComponent<Collider>().size = size;
            }
        }
        if (name.StartsWith("guide"))
        {
            gameObject.AddComponent<Animator>();
        }
        if (name.StartsWith("Panel") || name.StartsWith("guide") || name == "btnGuide")
        {
            gameObject.SetActive(false);
        }
        // A GameObject field gets the object itself, while any other type gets a new component of
        // that type on it.
        return field.FieldType == typeof(GameObject) ? gameObject : gameObject.AddComponent(field.FieldType);
    }
}
