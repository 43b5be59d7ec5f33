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

    /// <summary>Links the steps in turn, played by a manager on the first step's object.</summary>
    public StepManager Chain(params Step[] steps)
    {
        for (int i = 1; i < steps.Length; i++)
        {
            steps[i - 1].nextStep = steps[i];
        }
        StepManager manager = steps[0].gameObject.AddComponent<StepManager>();
        manager.initialStep = steps[0];
        return manager;
    }

    /// <summary>Runs frames until the chain ends; the seconds it took, counting those already run.</summary>
    public float RunToEnd(StepManager chain, float alreadyRun = 0f)
    {
        float seconds = alreadyRun;
        while (chain.playingSteps && seconds < 20f)
        {
            Engine.Frame(FrameTime);
            seconds += FrameTime;
        }
        return seconds;
    }

    /// <summary>A T on a new object with a box collider of the given size, a trigger or a solid.</summary>
    public T Box<T>(Vector3 position, float size, bool trigger, Transform parent = null) where T : Component
    {
        BoxCollider box = Add<BoxCollider>(typeof(T).Name, parent, position);
        box.size = Vector3.one * size;
        box.isTrigger = trigger;
        return box.gameObject.AddComponent<T>();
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
