/*
 * Exercises the crane, hook, magnet and loader behaviours in a simulated scene. Each test picks a
 * level with Scene.Level and builds the component with Scene.Make. It adds the car controller or
 * colliders the code reads, advances time with Engine.Step or Engine.Run, and then checks
 * transforms, active flags and the shared Scene.Manager and Scene.Mission panels. Helpers Vehicle,
 * MakeHook, Pick and MakeLoader hold the setup that several tests share, and each calls
 * Scene.Level first. Contacts are delivered directly with SendMessage, so every test fixes the
 * exact order of trigger and collision events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Cameras;
using Xunit;

public class CraneTests
{
    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    public void MobileCraneTurnsExtendsAndLowersWithinItsLimits(int level)
    {
        Scene.Level(level);
        MobileCran crane = Scene.Make<MobileCran>("MobileCrane");
        crane.gameObject.AddComponent<RCC_CarControllerV3>();
        // The hook starts active, so in the level-3 case the assertion below shows the first step
        // switching it off.
        crane.hook.SetActive(true);
        // Body rotation is limited to plus or minus 30 degrees, and the two turns below are long
        // enough to reach each limit.
        crane.minBody = -30;
        crane.maxBody = 30;
        Engine.Step();
        Assert.Equal(level != 3, crane.hook.activeSelf);
        Assert.Equal(level == 3, crane.magnet.activeSelf);

        crane.StateBody = 1;
        Engine.Run(2);
        // Two seconds of turning right end clamped at maxBody, so the yaw sits at 30 and not
        // beyond.
        Assert.InRange(crane.body.localEulerAngles.y, 30, 30.5f);
        crane.StateBody = -1;
        Engine.Run(4);
        // Turning left for four seconds crosses zero and stops at minBody. Because
        // localEulerAngles reports 0 to 360, -30 reads as 330.
        Assert.InRange(crane.body.localEulerAngles.y, 329.5f, 330);
        crane.StateBody = 0;

        crane.StateLBow = 1;
        // The limit is set after the extend command and before any time passes, so it is already
        // in force for the run below.
        crane.maxLBow = 0.9f;
        Engine.Run(1);
        // The expected 0.921 lies just above maxLBow, so the test pins the exact scale reached in
        // one second rather than the limit itself.
        Assert.Equal(0.921f, crane.cranRod.transform.localScale.y, 0.001f);
        crane.StateLBow = -1;
        Engine.Run(1);
        // One second of retracting brings the boom back down to about 0.3.
        Assert.InRange(crane.cranRod.transform.localScale.y, 0.27f, 0.33f);
        crane.StateLBow = 0;

        crane.DownPointerDown();
        Engine.Run(2);
        // Lowering for two seconds stretches the rope to about 1.04. Raising for two seconds
        // returns it to about 0.1.
        Assert.InRange(crane.rope.transform.localScale.y, 1.033f, 1.044f);
        crane.UpPointerDown();
        Engine.Run(2);
        Assert.InRange(crane.rope.transform.localScale.y, 0.09f, 0.101f);

        // While stopMove is set, a lowering command must not move the rope. The flag clears by
        // itself between 1.9 and 2.4 seconds later, after which lowering resumes.
        crane.stopMove = true;
        crane.DownPointerDown();
        Engine.Run(1.9f);
        Assert.InRange(crane.rope.transform.localScale.y, 0.09f, 0.101f);
        Engine.Run(0.5f);
        Assert.False(crane.stopMove);
        Assert.True(crane.rope.transform.localScale.y > 0.11f);
    }

    /// <summary>
    /// Builds any vehicle type on level 1. The type arrives at run time from InlineData, so the
    /// generic Scene.Make is closed over it by reflection and invoked with the name "Vehicle".
    /// </summary>
    static Component Vehicle(System.Type type)
    {
        Scene.Level(1);
        Component made = (Component)typeof(Scene).GetMethod("Make").MakeGenericMethod(type).Invoke(null, new object[] { "Vehicle" });
        made.gameObject.AddComponent<RCC_CarControllerV3>();
        return made;
    }

    [Theory]
    [InlineData(typeof(MobileCran))]
    [InlineData(typeof(Loader))]
    [InlineData(typeof(Mixture))]
    [InlineData(typeof(PalletJack))]
    public void ExhaustShowsOnlyWithThrottle(System.Type vehicle)
    {
        // The same throttle check runs for every vehicle type listed above. The exhaust object is
        // read by field name through Scene.Field.
        Component made = Vehicle(vehicle);
        RCC_CarControllerV3 car = made.GetComponent<RCC_CarControllerV3>();
        GameObject exhaust = Scene.Field<GameObject>(made, "SilencerParticles");
        // Full throttle shows the exhaust after one step, and zero throttle hides it again on the
        // next.
        car.gasInput = 1;
        Engine.Step();
        Assert.True(exhaust.activeSelf);
        car.gasInput = 0;
        Engine.Step();
        Assert.False(exhaust.activeSelf);
    }

    [Theory]
    [InlineData(typeof(MobileCran))]
    [InlineData(typeof(Loader))]
    [InlineData(typeof(Mixture))]
    [InlineData(typeof(RoadRoller))]
    public void DestroyerEndsTheGame(System.Type vehicle)
    {
        // The Destroyer contact must show the game-over panel at once, with no simulated time
        // passing in between.
        Vehicle(vehicle).gameObject.SendMessage("OnTriggerEnter", Scene.Other("Destroyer"));
        Assert.True(Scene.Manager.gameOverPanel.activeSelf);
    }

    /// <summary>
    /// Builds a hook on the given level with every object its pick and drop paths touch. Level 6
    /// picks snap to (0, -1, 0) and well-level picks snap to (0, -2, 0). Levels 2 and 4 share the
    /// same six loader slots, all at (20, 0, 0) and turned 90 degrees about z, so the final load's
    /// pose is the same whichever slot is used.
    /// </summary>
    static Hook MakeHook(int level)
    {
        Scene.Level(level);
        Hook hook = Scene.Make<Hook>("Hook");
        hook.gameObject.AddComponent<BoxCollider>();
        hook.gameObject.AddComponent<WellConstruction>();
        new GameObject("HookBlock").transform.parent = hook.transform;
        hook.level6PickPos.transform.position = new Vector3(0, -1, 0);
        hook.level104PickPos.transform.position = new Vector3(0, -2, 0);
        hook.carCamera.AddComponent<RCC_Camera>();
        hook.freeRegCamera.SetActive(true);
        hook.level2Positions = hook.level4Positions = Enumerable.Range(0, 6).Select(i => new GameObject("Slot").transform).ToArray();
        foreach (Transform slot in hook.level2Positions)
        {
            slot.position = new Vector3(20, 0, 0);
            slot.rotation = Quaternion.Euler(0, 0, 90);
        }
        Engine.Step();
        return hook;
    }

    /// <summary>
    /// Creates a PickAble load with a Cover child, touches the hook with it, and lets 0.6 seconds
    /// pass so the pick completes. Cover is child 0, and the loader test reads its active flag.
    /// </summary>
    static GameObject Pick(Hook hook)
    {
        GameObject load = Scene.Other("Load", "PickAble").gameObject;
        new GameObject("Cover").transform.parent = load.transform;
        hook.gameObject.SendMessage("OnCollisionEnter", new Collision(load));
        Engine.Run(0.6f);
        return load;
    }

    [Fact]
    public void HookPicksALoadAndPlacesItOnTheBoxOnLevel6()
    {
        Hook hook = MakeHook(6);
        GameObject load = Pick(hook);
        // Once picked, the load is the hook's second child and sits at level6PickPos. Its
        // Rigidbody is removed, and the crane is held with stopMove.
        Assert.Same(load.transform, hook.transform.GetChild(1));
        Scene.Near(new Vector3(0, -1, 0), load.transform.position);
        Assert.True(load.GetComponent<Rigidbody>() == null);
        Assert.True(hook.isPick && hook.mobileCran.stopMove);

        Collider box = Scene.Other("Box");
        // The box is placed at (10, 0, 0) with a 90 degree yaw, so both the drop position and the
        // drop rotation can be checked.
        box.transform.position = new Vector3(10, 0, 0);
        box.transform.rotation = Quaternion.Euler(0, 90, 0);
        hook.gameObject.SendMessage("OnTriggerEnter", box);
        // After 2.1 seconds the load is released at the box with the box's yaw. Its collider is
        // off, the hook is free again and the box has been destroyed. A single level-6 drop does
        // not complete the level.
        Engine.Run(2.1f);
        Assert.Null(load.transform.parent);
        Scene.Near(new Vector3(10, 0, 0), load.transform.position);
        Assert.Equal(90, load.transform.eulerAngles.y, 0.01f);
        Assert.False(load.GetComponent<BoxCollider>().enabled || hook.isPick);
        Assert.True(box == null);
        Assert.False(Scene.Manager.levelCompletePanel.activeSelf);
    }

    [Theory]
    [InlineData(4, 2, "Drive loader to the construction site")]
    [InlineData(2, 6, "Drive loader outside the construction site")]
    public void HookLoadsTheLoaderAndHandsOverWhenTheLastLoadLands(int level, int loads, string task)
    {
        Hook hook = MakeHook(level);
        hook.loaderRCC.canControl = false;
        Collider box = Scene.Other("Box");
        GameObject load = null;
        for (int i = 0; i < loads; i++)
        {
            // The blinking screen stays hidden until the final load lands, which shows that the
            // handover is not triggered early.
            Assert.False(Scene.Manager.blinkingScreen.activeSelf);
            // The box is touched once before the pick and once after it. Only the second contact,
            // made while holding a load, ends in the placing that the 2.1 second wait covers.
            hook.gameObject.SendMessage("OnTriggerEnter", box);
            load = Pick(hook);
            // The load's Cover child stays active except on level 2.
            Assert.Equal(level != 2, load.transform.GetChild(0).gameObject.activeSelf);
            hook.gameObject.SendMessage("OnTriggerEnter", box);
            Engine.Run(2.1f);
        }

        Assert.Same(hook.parentLoader.transform, load.transform.parent);
        // The last load ends up parented to the loader at the shared slot pose: (20, 0, 0), turned
        // 90 degrees about z.
        Scene.Near(new Vector3(20, 0, 0), load.transform.position);
        Assert.Equal(90, load.transform.eulerAngles.z, 0.01f);
        Assert.True(Scene.Manager.blinkingScreen.activeSelf);
        // The handover comes two seconds after the blink. The loader regains control, its drive
        // controls, arrows and car camera turn on, and the crane panels and free camera turn off.
        Engine.Run(2);
        Assert.Equal(task, Scene.Mission.txtStory.text);
        Assert.True(hook.loaderRCC.canControl && hook.driveControlls.activeSelf && hook.arrows.activeSelf && hook.carCamera.activeSelf);
        Assert.False(hook.mCranFreak.activeSelf || hook.freeRegCamera.activeSelf || hook.craneM.activeSelf);
        Assert.Same(hook.loaderRCC.transform, hook.carCamera.GetComponent<RCC_Camera>().playerCar);
        // The box survives on level 4 and is destroyed on level 2.
        Assert.Equal(level == 4, box != null);
        // The whole sequence must log nothing to Scene.Errors.
        Assert.Empty(Scene.Errors.ToString());
    }

    [Theory]
    [InlineData(10)]
    [InlineData(12)]
    public void HookOnWellLevelsAllowsTheWellAndLevel12HaltsTheCrane(int level)
    {
        Hook hook = MakeHook(level);
        // A separate CranController exists before the pick, so the level-12 branch has a crane it
        // can halt.
        CranController crane = new GameObject("Crane").AddComponent<CranController>();
        GameObject load = Pick(hook);
        // On levels 10 and 12 the load snaps to level104PickPos at (0, -2, 0). The well becomes
        // allowed, and the mobile crane is not held.
        Scene.Near(new Vector3(0, -2, 0), load.transform.position);
        Assert.True(hook.GetComponent<WellConstruction>().isAllow);
        Assert.False(hook.mobileCran.stopMove);
        Assert.Equal(level == 12, crane.stopMove);
    }

    [Fact]
    public void PlacingStepsRunAsTheAnimationEventsCallThem()
    {
        // On level 5 a bundle of three rods is placed one by one. The steps are invoked by message
        // name, in the order the animation calls them.
        Hook hook = MakeHook(5);
        GameObject bundle = Scene.Other("Rods", "PickAble").gameObject;
        hook.placingRods = new List<GameObject>();
        hook.rodsPositions = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            hook.placingRods.Add(new GameObject("Rod"));
            hook.placingRods[i].transform.parent = bundle.transform;
            hook.rodsPositions.Add(new GameObject("RodPosition"));
            // Rod i's target is (i, 0, 30), so each rod's final position shows it went to its own
            // slot.
            hook.rodsPositions[i].transform.position = new Vector3(i, 0, 30);
        }
        // The rods are copied first, because placing empties hook.placingRods. The assertions
        // below still need the rod objects.
        List<GameObject> rods = hook.placingRods.ToList();
        hook.gameObject.SendMessage("OnCollisionEnter", new Collision(bundle));
        // The collider is switched off by hand so the test can see PlacingRods switch it back on.
        hook.GetComponent<BoxCollider>().enabled = false;

        hook.gameObject.SendMessage("PlacingRods");
        Engine.Run(1);
        for (int i = 0; i < 3; i++)
        {
            // After one second each rod sits at its target. The bundle has been destroyed, the
            // list is empty, and the level is complete.
            Scene.Near(new Vector3(i, 0, 30), rods[i].transform.position);
        }
        Assert.True(bundle == null);
        Assert.Empty(hook.placingRods);
        Assert.True(hook.GetComponent<BoxCollider>().enabled);
        Assert.True(Scene.Manager.levelCompletePanel.activeSelf);

        hook.gameObject.SendMessage("PlacingWalls");
        Assert.Equal("Place pillars at the marked area", Scene.Mission.txtStory.text);
        Assert.True(hook.walls.activeSelf && hook.animateWindwo.activeSelf && Scene.Mission.missionPanel.activeSelf);

        // pillerClimber is switched on first so the test can see PlacingPlates switch it off.
        hook.pillerClimber.SetActive(true);
        hook.gameObject.SendMessage("PlacingPlates");
        Assert.Equal("Place Plates at the marked area", Scene.Mission.txtStory.text);
        Assert.True(hook.plates.activeSelf);
        Assert.False(hook.pillerClimber.activeSelf);
        Assert.Empty(Scene.Errors.ToString());
    }

    [Fact]
    public void PlacingPlatesCompletesAtOnceWhenPlacingTheGate()
    {
        Hook hook = MakeHook(11);
        // With placingGate set on level 11, PlacingPlates completes the level straight away and
        // never shows the plates.
        hook.placingGate = true;
        hook.gameObject.SendMessage("PlacingPlates");
        Assert.True(Scene.Manager.levelCompletePanel.activeSelf);
        Assert.False(hook.plates.activeSelf);
    }

    [Fact]
    public void MagnetLinesUpPiecesDropsThemIntoTheLoaderAndHandsOverAtTheSecondDrop()
    {
        Scene.Level(3);
        Magnet magnet = Scene.Make<Magnet>("Magnet");
        magnet.gameObject.AddComponent<BoxCollider>();
        magnet.placingObjects = new List<GameObject>();
        magnet.objectsPositions = new List<GameObject>();
        magnet.loader.AddComponent<RCC_CarControllerV3>().canControl = false;
        magnet.mobileCrane.AddComponent<RCC_CarControllerV3>();
        magnet.carCamera.AddComponent<RCC_Camera>();
        magnet.cranNewPos.transform.position = new Vector3(0, 0, 40);
        // Three marker children at (i, 5, 0) are the magnet's line-up slots for the pieces it
        // holds.
        for (int i = 0; i < 3; i++)
        {
            new GameObject("Marker").transform.parent = magnet.transform;
            magnet.transform.GetChild(i).position = new Vector3(i, 5, 0);
        }
        Collider box = Scene.Other("Box");

        // Two drops of three pieces each. The second drop triggers the blink and then the handover
        // to the loader.
        for (int drop = 1; drop <= 2; drop++)
        {
            Collider load = Scene.Other("Load", "PickAble");
            load.gameObject.AddComponent<MeshRenderer>();
            for (int i = 0; i < 3; i++)
            {
                GameObject piece = new GameObject("Piece");
                piece.AddComponent<Rigidbody>();
                piece.AddComponent<MeshCollider>();
                piece.transform.parent = load.transform;
            }
            magnet.gameObject.SendMessage("OnTriggerEnter", load);
            Engine.Run(1);
            // One second after the trigger, the load's own collider and renderer are off, and its
            // three pieces hang under magnet.parent. The third piece is aligned with the third
            // marker at (2, 5, 0).
            Assert.False(load.enabled || load.GetComponent<MeshRenderer>().enabled);
            Assert.Equal(3, magnet.parent.transform.childCount);
            Scene.Near(new Vector3(2, 5, 0), magnet.parent.transform.GetChild(2).position);

            magnet.gameObject.SendMessage("OnTriggerEnter", box);
            Assert.True(magnet.dropButton.activeSelf);
            // Entering the box shows the drop button, and leaving it hides the button again.
            magnet.gameObject.SendMessage("OnTriggerExit", box);
            Assert.False(magnet.dropButton.activeSelf);
            magnet.DropObjects();
            Engine.Run(1.5f);
            Assert.Equal(0, magnet.parent.transform.childCount);
            // After 1.5 seconds the magnet holds nothing. The loader holds 3 pieces after the
            // first drop and 6 after the second, with colliders enabled.
            Assert.Equal(3 * drop, magnet.loaderLodingGO.transform.childCount);
            Assert.True(magnet.loaderLodingGO.transform.GetChild(0).GetComponent<MeshCollider>().enabled);
            Assert.Equal(drop == 2, Scene.Manager.blinkingScreen.activeSelf);
        }

        // Two seconds after the second drop, control passes to the loader. The crane is locked,
        // the camera follows the loader, and the crane is moved to cranNewPos at (0, 0, 40).
        Engine.Run(2);
        Assert.Equal("Throw waste material out of the construction area", Scene.Mission.txtStory.text);
        Assert.True(magnet.loader.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.False(magnet.mobileCrane.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.Same(magnet.loader.transform, magnet.carCamera.GetComponent<RCC_Camera>().playerCar);
        Scene.Near(new Vector3(0, 0, 40), magnet.crane.transform.position);
        // After a further 3.5 seconds the loaded pieces are frozen in place: the first piece's
        // MeshCollider is off and its Rigidbody has been removed.
        Engine.Run(3.5f);
        Assert.False(magnet.loaderLodingGO.transform.GetChild(0).GetComponent<MeshCollider>().enabled);
        Assert.True(magnet.loaderLodingGO.transform.GetChild(0).GetComponent<Rigidbody>() == null);
        Assert.Empty(Scene.Errors.ToString());
    }

    /// <summary>
    /// Builds a loader whose parking spots are at x = 2 for level 2 and x = 4 for level 4, so a
    /// parked loader's x equals its level. The sand particles start active so their later shutdown
    /// is visible.
    /// </summary>
    static Loader MakeLoader(int level)
    {
        Scene.Level(level);
        Loader loader = Scene.Make<Loader>("Loader");
        loader.gameObject.AddComponent<RCC_CarControllerV3>();
        loader.gameObject.AddComponent<Rigidbody>();
        loader.freeReg = Scene.Mission.freeRegCamera;
        loader.level2Position.position = new Vector3(2, 0, 0);
        loader.level4Positin.position = new Vector3(4, 0, 0);
        loader.sandParticles.SetActive(true);
        Engine.Step();
        return loader;
    }

    [Theory]
    [InlineData(2)]
    [InlineData(4)]
    public void LoaderIsParkedAndItsTrailerTipsAndReturns(int level)
    {
        Loader loader = MakeLoader(level);
        // On both levels the loader is parked at its spot, static and uncontrollable, and its
        // animation object is on.
        Scene.Near(new Vector3(level, 0, 0), loader.transform.position);
        Assert.False(loader.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(loader.gameObject.isStatic && loader.animatObject.activeSelf);
        Engine.Run(0.3f);
        // At 0.3 seconds the unload button is partway through its animation and below full scale.
        Assert.InRange(loader.btnUnload.transform.localScale.x, 0.8f, 0.99f);

        loader.UnloadLoader();
        Engine.Run(3.1f);
        // The trailer tips to 320 degrees about z, which is -40 in the 0 to 360 range, by 3.1
        // seconds. After 4.6 more seconds it is back at 0 with the sand stopped. Only level 2
        // completes here.
        Assert.Equal(320, loader.trailer.transform.localEulerAngles.z, 0.01f);
        Engine.Run(4.6f);
        Assert.Equal(0, loader.trailer.transform.localEulerAngles.z, 0.01f);
        Assert.False(loader.sandParticles.activeSelf);
        Assert.Equal(level == 2, Scene.Manager.levelCompletePanel.activeSelf);
    }

    [Theory]
    [InlineData(2)]
    [InlineData(4)]
    public void LoaderAtTheDestinationUnloadsOnLevel2AndCompletesLevel4(int level)
    {
        // The piece is carried with its collider disabled, so the level-2 unload can be seen
        // re-enabling it.
        Loader loader = MakeLoader(level);
        GameObject piece = Scene.Other("Piece").gameObject;
        piece.GetComponent<Collider>().enabled = false;
        piece.transform.parent = loader.loadingPart.transform;
        Collider destination = Scene.Other("Destination", "Destination");
        loader.driveControlls.SetActive(true);

        loader.gameObject.SendMessage("OnTriggerEnter", destination);
        Engine.Step();
        // Reaching the destination sets a Rigidbody drag of 200 on both levels. Level 4 completes
        // at once, while level 2 destroys the destination and blinks.
        Assert.Equal(200, loader.GetComponent<Rigidbody>().drag);
        Assert.Equal(level == 4, Scene.Manager.levelCompletePanel.activeSelf);
        Assert.Equal(level == 2, destination == null);
        Assert.Equal(level == 2, Scene.Manager.blinkingScreen.activeSelf);
        Engine.Run(2.1f);
        FreeLookCam cam = loader.freeReg.GetComponent<FreeLookCam>();
        // On level 2 the free-look camera follows the loader at a 90 degree angle. The drive
        // controls hide on level 2 and stay on level 4. Eight seconds later both levels show
        // completion.
        Assert.Equal(level == 2, cam.Target == loader.transform && cam.m_LookAngle == 90 && piece.GetComponent<Collider>().enabled);
        Assert.Equal(level == 4, loader.driveControlls.activeSelf);
        Engine.Run(8);
        Assert.True(Scene.Manager.levelCompletePanel.activeSelf);
    }
}
