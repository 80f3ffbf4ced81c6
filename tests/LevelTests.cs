/*
 * Tests mission start-up and level-wide behaviours. These cover MissionAI's per-mission layout of
 * vehicles, controls and cameras, the mission and GameManager panels, the opening train sequence,
 * tree planting, falling out of the map, texture scrolling, ambient sound, and a full run of
 * Program.Main. StartMission selects the level, sets and enables the mission, and steps once so
 * the setup is applied. The table-driven tests name their fields as strings and resolve them
 * through Field.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// The level index is the enum's integer value plus one. The player pose (3, 0, 4) with a 45
    /// degree yaw is distinctive, so a vehicle placed there can be recognised.
    /// </summary>
    static MissionAI StartMission(Mission mission)
    {
        Scene.Level((int)mission + 1);
        MissionAI ai = Scene.Mission;
        ai.mission = mission;
        ai.enabled = true;
        ai.playerPosition.position = new Vector3(3, 0, 4);
        ai.playerPosition.rotation = Quaternion.Euler(0, 45, 0);
        Engine.Step();
        return ai;
    }

    /// <summary>
    /// The mission fields are either GameObjects or Transforms, and a Transform is converted to its
    /// GameObject. A value that is neither makes the cast throw.
    /// </summary>
    static GameObject Field(MissionAI ai, string name)
    {
        object value = Scene.Field<object>(ai, name);
        return value as GameObject ?? ((Transform)value).gameObject;
    }

    /// <summary>
    /// Each row gives the mission, its story text, the field moved to the player pose (null for
    /// none), the camera target field, the look angle, the wall-clip closest distance, and then
    /// every field that must end up active.
    /// </summary>
    [Theory]
    [InlineData(Mission.Mission2, "Load the raw material into Loader", "buildozer", "cameraPosition", -90f, 20f, "mobileCran", "mobileCranFreak", "mCranControlls", "Loader", "driveControlls")]
    [InlineData(Mission.Mission3, "Dig the area to make tunnel", "Excuator", "Excuator", 0f, 20f, "Excuator", "excvatorFreak", "driveControlls")]
    [InlineData(Mission.Mission4, "Load the steel rods into loader", "mobileCran", "cameraPosition", 0f, 15f, "Loader", "mobileCran", "mobileCranFreak", "mCranControlls")]
    [InlineData(Mission.Mission5, "Place steel rods to make the track", "PalletJack", "PalletJack", 90f, 10f, "PalletJack", "driveControlls")]
    [InlineData(Mission.Mission6, "Place the pillars on highlighted area", "mobileCran", "mobileCran", 90f, 25f, "mobileCran", "mobileCranFreak", "mCranControlls", "driveControlls")]
    [InlineData(Mission.Mission7, "Furnish the floor", null, "grinder", 90f, 8f, "grinder", "driveControlls")]
    [InlineData(Mission.Mission9, "Take furniture inside the tunnel", "PalletJack", "PalletJack", 0f, 10f, "PalletJack", "driveControlls", "palletJackControlls")]
    [InlineData(Mission.Mission10, "Place the stairs to go inside station", "mobileCran", "mobileCran", 0f, 25f, "mobileCran", "mobileCranFreak", "mCranControlls", "driveControlls")]
    [InlineData(Mission.Mission11, "Place the roof on marked area", "mobileCran", "mobileCran", 90f, 35f, "mobileCran", "mobileCranFreak", "mCranControlls")]
    [InlineData(Mission.Mission12, "Place the tunnel roof on highlighted area", "Crane", "cameraPosition", 90f, 28f, "Crane", "cranControlls", "staticCranFreak")]
    public void MissionSetsUpItsVehicleControlsAndFreeLookCamera(Mission mission, string task, string placed, string target, float lookAngle, float distance, params string[] shown)
    {
        MissionAI ai = StartMission(mission);

        // The field name is passed as the failure message, so a failing row names the object that
        // stayed hidden.
        Assert.All(shown, name => Assert.True(Field(ai, name).activeSelf, name));
        if (placed != null)
        {
            Scene.Near(ai.playerPosition.position, Field(ai, placed).transform.position);
            Assert.Equal(45, Field(ai, placed).transform.eulerAngles.y, 0.01f);
        }
        FreeLookCam cam = ai.freeRegCamera.GetComponent<FreeLookCam>();
        Assert.True(ai.freeRegCamera.activeSelf);
        Assert.Same(Field(ai, target).transform, cam.Target);
        Assert.Equal(lookAngle, cam.m_LookAngle);
        Assert.Equal(distance, cam.GetComponent<ProtectCameraFromWallClip>().closestDistance);
        Assert.Equal(task, ai.txtStory.text);
    }

    [Theory]
    [InlineData(Mission.Mission1, "Drive to tunnel and break the area to make path for track", true)]
    [InlineData(Mission.Mission8, "Place the equipment", false)]
    public void TrainAndEquipmentMissionsUseTheCarCamera(Mission mission, string task, bool followsTrain)
    {
        // The free-look camera is switched on and the car camera is aimed at cameraPosition
        // beforehand, so the switch to the car camera and its new target can be seen.
        Scene.Level(1);
        Scene.Mission.freeRegCamera.SetActive(true);
        Scene.Mission.playerCamera.GetComponent<RCC_Camera>().playerCar = Scene.Mission.cameraPosition;
        MissionAI ai = StartMission(mission);

        Assert.False(ai.freeRegCamera.activeSelf);
        Assert.True(ai.playerCamera.activeSelf);
        // Mission 1 follows the train position, while Mission 8 clears the car camera's target.
        Assert.Equal(followsTrain ? ai.trainPositin.transform : null, ai.playerCamera.GetComponent<RCC_Camera>().playerCar);
        Assert.Equal(task, ai.txtStory.text);
    }

    [Fact]
    public void StartMissionSlidesThePanelAwayAndShowsTheFreakPanels()
    {
        Scene.Level(1);
        MissionAI ai = Scene.Mission;
        ai.missionPanel.SetActive(true);
        // The clip is named so that its playback shows up in the captured output as "click".
        ai.buttonSound = new AudioClip { name = "click" };
        // The time scale is frozen first to show that StartMission restores it to 1.
        Time.timeScale = 0;

        Assert.Contains("click", Scene.Output(ai.StartMission));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Scene.Manager.freakPanels.activeSelf);
        // The panel is still visible at 0.4 seconds and gone by 0.6. Its child has slid out to x =
        // -1601.
        Engine.Run(0.4f);
        Assert.True(ai.missionPanel.activeSelf);
        Engine.Run(0.2f);
        Assert.False(ai.missionPanel.activeSelf);
        Assert.Equal(-1601, ai.panelChild.transform.localPosition.x);
    }

    [Fact]
    public void GameManagerShowsItsPanelsAndTheBlinkHidesAgain()
    {
        Scene.Level(1);
        GameManager gm = Scene.Manager;
        gm.LevelComplete();
        gm.GameOver();
        gm.BlinkingScreen();
        Assert.True(gm.levelCompletePanel.activeSelf);
        Assert.True(gm.gameOverPanel.activeSelf);
        // The blink is still showing at 2 seconds and hidden by 3.5.
        Engine.Run(2);
        Assert.True(gm.blinkingScreen.activeSelf);
        Engine.Run(1.5f);
        Assert.False(gm.blinkingScreen.activeSelf);

        // The panel child starts at its slid-out position, so ShowInstructions can be seen sliding
        // it back to 0 within a second.
        Scene.Mission.panelChild.transform.localPosition.x = -1601;
        gm.ShowInstructions();
        Engine.Run(1);
        Assert.True(Scene.Mission.missionPanel.activeSelf);
        Assert.Equal(0, Scene.Mission.panelChild.transform.localPosition.x);
    }

    /// <summary>
    /// Builds the opening train with a drill spot at (50, 0, 0), an end point at (0, 0, 100), and a
    /// "Closed" wall across its path at z = 20. A "Beside" object sits to its left at (-8, 0, 10).
    /// </summary>
    static Train MakeTrain(int level)
    {
        Scene.Level(level);
        Train train = Scene.Make<Train>("Train");
        train.freeRegCam = Scene.Mission.freeRegCamera;
        train.drillMachinePosition.transform.position = new Vector3(50, 0, 0);
        train.trainEndPos.transform.position = new Vector3(0, 0, 100);
        GameObject wall = Scene.Other("Closed").gameObject;
        wall.transform.position = new Vector3(0, 0, 20);
        wall.GetComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        train.gameObject.AddComponent<BoxCollider>().size = new Vector3(3, 4, 12);
        Scene.Other("Beside").transform.position = new Vector3(-8, 0, 10);
        return train;
    }

    [Fact]
    public void TrainStopsAtTheTunnelToursTheCameraTypesTheStoryAndHandsOverToTheDrill()
    {
        Train train = MakeTrain(1);
        RCC_Camera cam = train.playerCam;
        // The train has come to a halt within three seconds.
        Engine.Run(3);
        Assert.Equal(0, train.speed);
        Engine.Run(3);
        // The camera tour then moves through secondPos at 6 seconds, thirdPos at 10 and forthPos
        // at 14. At 18 seconds the target is cleared and the screen blinks.
        Assert.Same(train.secondPos.transform, cam.playerCar);
        Engine.Run(4);
        Assert.Same(train.thirdPos.transform, cam.playerCar);
        Engine.Run(4);
        Assert.Same(train.forthPos.transform, cam.playerCar);
        Engine.Run(4);
        Assert.Null(cam.playerCar);
        Assert.True(Scene.Manager.blinkingScreen.activeSelf);
        Engine.Run(10);
        // At 28 seconds the caution panel shows, with the camera at fifthPos.
        Assert.True(train.pnConstuctionCaution.activeSelf);
        Scene.Near(train.fifthPos.transform.position, cam.transform.position);
        Engine.Run(4);
        // Four seconds later the story has started typing but is not finished.
        Assert.StartsWith("The tunnel", train.storyText.text);
        Assert.False(train.storyText.text.EndsWith("now."));
        Engine.Run(20);

        // Twenty seconds later the full text has appeared and faded to zero alpha. The drill is
        // activated at its spot, and the free-look camera follows it at -90 degrees. The train is
        // at its end point.
        Assert.EndsWith("Let's start work now.", train.storyText.text);
        Assert.Equal(0, train.storyText.color.a);
        Assert.True(train.drillMachine.activeSelf);
        Scene.Near(new Vector3(50, 0, 0), train.drillMachine.transform.position);
        Assert.False(train.pnConstuctionCaution.activeSelf);
        FreeLookCam freeLook = train.freeRegCam.GetComponent<FreeLookCam>();
        Assert.Same(train.drillMachine.transform, freeLook.Target);
        Assert.Equal(-90, freeLook.m_LookAngle);
        Assert.Equal("Break the area to make path for track", Scene.Mission.txtStory.text);
        Assert.True(train.drillFreak.activeSelf && train.driveControls.activeSelf && train.activatedObjects.activeSelf);
        Scene.Near(new Vector3(0, 0, 100), train.transform.position);
    }

    [Fact]
    public void TrainOnLevel12NeitherBrakesNorTours()
    {
        // On level 12 the train keeps its speed of 5 through 20 seconds, never starts the camera
        // tour, and never blinks.
        Train train = MakeTrain(12);
        Engine.Run(20);
        Assert.Equal(5, train.speed);
        Assert.Null(train.playerCam.playerCar);
        Assert.False(Scene.Manager.blinkingScreen.activeSelf);
    }

    [Fact]
    public void EachGrowTriggerPlantsATreeAndTheThirteenthStartsTheFinalAnimation()
    {
        Scene.Level(1);
        TreeTransplant planter = Scene.Make<TreeTransplant>("Planter");
        // Thirteen tree slots are used. The last one and positionA have distinct positions, so the
        // final move can be checked.
        planter.treePositions = Enumerable.Range(0, 13).Select(i => new GameObject("Slot").transform).ToArray();
        planter.treePositions[12].position = new Vector3(9, 0, 9);
        planter.positionA.transform.position = new Vector3(7, 0, 7);
        planter.allControls.SetActive(true);
        planter.freeRegCam.SetActive(true);

        for (int i = 0; i < 13; i++)
        {
            Assert.False(planter.cam3.activeSelf);
            GameObject grow = Scene.Other("Grow").gameObject;
            // Each Grow contact is destroyed within 0.6 seconds and adds one tree under
            // treesToDeactive, at slot i. cam3 stays off until the thirteenth.
            planter.gameObject.SendMessage("OnTriggerEnter", grow.GetComponent<Collider>());
            Engine.Run(0.6f);
            Assert.True(grow == null);
            Assert.Equal(i + 1, planter.treesToDeactive.transform.childCount);
            Scene.Near(planter.treePositions[i].position, planter.treesToDeactive.transform.GetChild(i).position);
        }

        // After the thirteenth tree the final scene begins. The planted trees, controls and free
        // camera hide, the final trees and particles show, and the planter moves to positionA at
        // (7, 0, 7).
        Assert.True(planter.cam3.activeSelf && planter.treesToActive.activeSelf && planter.allParticles.activeSelf);
        Assert.False(planter.allControls.activeSelf || planter.freeRegCam.activeSelf || planter.treesToDeactive.activeSelf);
        Scene.Near(new Vector3(7, 0, 7), planter.transform.position);
        // The first final screen shows by 70 seconds. After 15 more seconds it has given way to
        // the second.
        Engine.Run(70);
        Assert.True(planter.finalScreen.activeSelf);
        Engine.Run(15);
        Assert.False(planter.finalScreen.activeSelf);
        Assert.True(planter.finalScree2.activeSelf);
    }

    [Fact]
    public void FallingBelowTheMapEndsTheGame()
    {
        // Each of the three vehicle types is checked on a fresh Scene.Level. Game over triggers
        // between y = -114 and y = -115.
        foreach (System.Func<Component> make in new System.Func<Component>[] { () => Scene.Make<TreeTransplant>(), () => Scene.Make<RoadCreator>(), () => Scene.Make<RoadPainter>() })
        {
            Scene.Level(1);
            Transform vehicle = make().transform;
            vehicle.position = new Vector3(0, -114, 0);
            Engine.Run(0.1f);
            Assert.False(Scene.Manager.gameOverPanel.activeSelf);
            vehicle.position = new Vector3(0, -115, 0);
            Engine.Run(0.1f);
            Assert.True(Scene.Manager.gameOverPanel.activeSelf);
        }
    }

    [Fact]
    public void TextureScrollsAlongUWithTime()
    {
        Scene.Level(1);
        GameObject belt = new GameObject("Belt");
        belt.AddComponent<MeshRenderer>();
        // A scroll speed of 0.5 for 2 seconds moves the main texture's u offset by 0.5 × 2 = 1.
        belt.AddComponent<MoveOfset>().scrollSpeed = 0.5f;
        Engine.Run(2);
        Assert.Equal(1, belt.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x, 0.001f);
    }

    [Theory]
    [InlineData(false, 3)]
    [InlineData(true, 4)]
    public void AmbientSoundPlaysEveryTSecondsUntilOver(bool isHorse, int plays)
    {
        Scene.Level(1);
        PlayAudio sound = new GameObject("Animal").AddComponent<PlayAudio>();
        sound.animalSound = new AudioClip { name = "moo" };
        sound.isHorse = isHorse;
        // With t = 1, 3.5 seconds bring three plays of the sound, or four when isHorse is set.
        sound.t = 1;

        string heard = Scene.Output(() => Engine.Run(3.5f));
        // Plays are counted by splitting the captured output on the clip name, which gives one
        // fewer than the number of parts.
        Assert.Equal(plays, heard.Split("moo").Length - 1);
        // Once isOver is set, three more seconds produce no sound at all.
        sound.isOver = true;
        Assert.DoesNotContain("moo", Scene.Output(() => Engine.Run(3)));
    }

    [Fact]
    public void TheStartPlaysLevel6Through()
    {
        // Program.Main plays level 6 through: it prints the task, each of the three pillars placed
        // at x = 10 with z = 0, 5 and 10, and the level-complete state.
        string output = Scene.Output(Program.Main);
        Assert.Contains("Task: Place the pillars on highlighted area", output);
        Assert.Contains("Pillar1 placed at (10.00, 0.00, 0.00)", output);
        Assert.Contains("Pillar2 placed at (10.00, 0.00, 5.00)", output);
        Assert.Contains("Pillar3 placed at (10.00, 0.00, 10.00)", output);
        Assert.Contains("Level complete panel showing: True", output);
    }
}
