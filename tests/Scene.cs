using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds a scene as the engine loads one: objects are made switched off, their components added and
/// their fields set, then Start switches every root on in order (Awake and OnEnable run then).
/// </summary>
public sealed class Scene
{
    public const float FrameTime = 1f / 60f;
    private readonly List<GameObject> roots = new List<GameObject>();

    public Scene()
    {
        Engine.Clear();
        // Each test starts the game afresh, so the game's static fields go back to their first values.
        foreach (Type type in typeof(Player).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly && !type.ContainsGenericParameters)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
        }
    }

    /// <summary>A new object, switched off until Start when it is a root.</summary>
    public GameObject Add(string name, Transform parent = null, Vector3 position = default(Vector3))
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.parent = parent;
        }
        go.transform.position = position;
        return go;
    }

    public T Add<T>(string name, Transform parent = null, Vector3 position = default(Vector3)) where T : Component
    {
        return Add(name, parent, position).AddComponent<T>();
    }

    /// <summary>Switches every root on, as a loaded scene, and runs its first frame.</summary>
    public void Start()
    {
        foreach (GameObject go in roots)
        {
            go.SetActive(true);
        }
        Engine.Frame(FrameTime);
    }

    /// <summary>Runs frames for the given seconds, or until the condition holds.</summary>
    public void Run(float seconds, Func<bool> until = null)
    {
        for (float t = 0f; t < seconds - 1e-4f; t += FrameTime)
        {
            if (until != null && until())
            {
                return;
            }
            Engine.Frame(FrameTime);
        }
    }

    public void Press(KeyCode key)
    {
        Input.Press(key);
        Engine.Frame(FrameTime);
        Input.Release(key);
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// The player as its prefab wires it: controller, Player with its motor, mouse look on the body and
    /// on the main camera, the camera's InteractionCamera and hand, and the main prompt.
    /// </summary>
    public PlayerRig Player(Vector3 position = default(Vector3))
    {
        PlayerRig rig = new PlayerRig();
        GameObject body = Add("Player", null, position);
        body.tag = "Player";
        body.layer = LayerMask.NameToLayer("Player");
        rig.controller = body.AddComponent<CharacterController>();
        rig.motor = Add<CharacterMotor>("Motor", body.transform);
        rig.bodyLook = body.AddComponent<MouseLook>();
        rig.player = body.AddComponent<Player>();
        rig.player.motor = rig.motor.gameObject;
        GameObject cam = Add("Main Camera", body.transform, position + new Vector3(0f, 0.8f, 0f));
        cam.tag = "MainCamera";
        rig.camera = cam.AddComponent<Camera>();
        rig.cameraLook = cam.AddComponent<MouseLook>();
        rig.hand = Add("Hand", cam.transform, position + new Vector3(0.3f, 0.5f, 0.4f)).transform;
        GameObject prompt = Add("Main Prompt");
        prompt.tag = "MainPrompt";
        rig.prompt = prompt.AddComponent<GUIPrompt>();
        rig.prompt.labels = new[] { Add<UILabel>("Prompt Label", prompt.transform) };
        rig.interaction = cam.AddComponent<InteractionCamera>();
        rig.interaction.hand = rig.hand;
        rig.interaction.mainPrompt = rig.prompt;
        return rig;
    }
}

public sealed class PlayerRig
{
    public Player player;
    public CharacterController controller;
    public CharacterMotor motor;
    public MouseLook bodyLook;
    public MouseLook cameraLook;
    public Camera camera;
    public InteractionCamera interaction;
    public Transform hand;
    public GUIPrompt prompt;

    public string PromptText
    {
        get { return prompt.labels[0].text; }
    }
}
