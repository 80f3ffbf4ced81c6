/*
 * Builds the level-6 scene by hand and then drives it frame by frame. Engine.Reset clears the
 * shared lists first. GameObjects are made with Make and wired into the fields of the game's
 * components. Engine.Run then steps 0.02 s frames, in which Start, Update, tweens, Invoke calls
 * and coroutines run. Since no physics runs, each of three rounds sends the hook a collision with
 * pillar i and waits, then sends a trigger for box i, waits again and prints the pillar's
 * position.
 */
using System;
using UnityEngine;
using UnityStandardAssets.Cameras;

/// <summary>
/// The start: plays Unity's part for level 6. Builds in code what the level's scene would hold,
/// runs frames and sends the hook the contacts that Unity's physics would send.
/// </summary>
public static class Program
{
    /// <summary>
    /// Objects made inactive, or placed under an inactive parent, get no Start or Update from
    /// Engine.Step until something activates them, though SendMessage still reaches them.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent == null ? null : parent.transform;
        go.SetActive(active);
        return go;
    }

    public static void Main()
    {
        // This must come before any new GameObject, because each constructor adds itself to
        // Engine.objects and a later reset would drop it; it also zeroes the clock and restores
        // timeScale 1.
        Engine.Reset();
        // This is set before the first Engine.Step, which is where Start methods run.
        Preferences.Instance.Level = 6;

        GameManager gameManager = Make("GameManager").AddComponent<GameManager>();
        gameManager.freakPanels = Make("FreakPanels", null, false);
        gameManager.btnReplay = Make("BtnReplay");
        gameManager.levelCompletePanel = Make("LevelComplete", null, false);
        gameManager.gameOverPanel = Make("GameOver", null, false);
        gameManager.blinkingScreen = Make("BlinkingScreen", null, false);

        GameObject freeLookCamera = Make("FreeLookCameraRig", null, false);
        freeLookCamera.AddComponent<FreeLookCam>();
        freeLookCamera.AddComponent<ProtectCameraFromWallClip>();

        GameObject crane = Make("MobileCrane", null, false);
        crane.AddComponent<RCC_CarControllerV3>();
        MobileCran mobileCran = crane.AddComponent<MobileCran>();
        mobileCran.body = Make("Body", crane).transform;
        mobileCran.cranRod = Make("Rod", crane);
        mobileCran.position = Make("RodTip", mobileCran.cranRod).transform;
        mobileCran.rope = Make("Rope", crane);
        mobileCran.hookParent = Make("HookParent", crane);
        mobileCran.hookPosition = Make("HookPosition", mobileCran.position.gameObject).transform;
        mobileCran.magnet = Make("Magnet", mobileCran.hookParent, false);
        mobileCran.rainParitcles = Make("Rain", crane, false);
        mobileCran.SilencerParticles = Make("Exhaust", crane, false);

        mobileCran.hook = Make("Hook", mobileCran.hookParent);
        mobileCran.hook.AddComponent<BoxCollider>();
        Make("HookBlock", mobileCran.hook);
        // Hook shares this object with the BoxCollider; the SendMessage calls below reach only
        // MonoBehaviours on this object, not the HookBlock child.
        Hook hook = mobileCran.hook.AddComponent<Hook>();
        hook.mobileCran = mobileCran;
        hook.level6PickPos = Make("PickPosition", mobileCran.hookParent);
        hook.level6PickPos.transform.localPosition = new Vector3(0, -1, 0);

        MissionAI missionAI = Make("MissionAI").AddComponent<MissionAI>();
        missionAI.mission = Mission.Mission6;
        missionAI.mobileCran = crane;
        missionAI.freeRegCamera = freeLookCamera;
        missionAI.driveControlls = Make("DriveControlls", null, false);
        missionAI.mobileCranFreak = Make("MobileCranFreak", null, false);
        missionAI.mCranControlls = Make("MCranControlls", null, false);
        missionAI.playerPosition = Make("PlayerPosition").transform;
        missionAI.playerPosition.position = new Vector3(0, 0, -20);
        missionAI.txtStory = Make("TxtStory").AddComponent<UnityEngine.UI.Text>();

        // Pillar i and box i share z = 5 * i, with pillars at x = -10 and boxes at x = 10; only
        // the pillars are tagged PickAble and given a Rigidbody.
        GameObject[] pillars = new GameObject[3];
        GameObject[] boxes = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            pillars[i] = Make("Pillar" + (i + 1));
            pillars[i].tag = "PickAble";
            pillars[i].transform.position = new Vector3(-10, 0, 5 * i);
            pillars[i].AddComponent<BoxCollider>();
            pillars[i].AddComponent<Rigidbody>();
            boxes[i] = Make("Box");
            boxes[i].transform.position = new Vector3(10, 0, 5 * i);
            boxes[i].AddComponent<BoxCollider>();
        }

        Engine.Run(0.5f);
        Console.WriteLine("Task: " + missionAI.txtStory.text);
        for (int i = 0; i < 3; i++)
        {
            // Engine.Call looks up OnCollisionEnter by name and passes the Collision only if the
            // method takes a parameter; a receiver without that method is skipped silently. Run(1)
            // and Run(2.5f) then give 50 and 125 frames.
            hook.gameObject.SendMessage("OnCollisionEnter", new Collision(pillars[i]));
            Engine.Run(1);
            hook.gameObject.SendMessage("OnTriggerEnter", boxes[i].GetComponent<BoxCollider>());
            Engine.Run(2.5f);
            Console.WriteLine(pillars[i].name + " placed at " + pillars[i].transform.position);
        }
        // activeSelf is the panel's own flag, and the panel was made inactive, so True here means
        // game code turned it on.
        Console.WriteLine("Level complete panel showing: " + gameManager.levelCompletePanel.activeSelf);
    }
}
