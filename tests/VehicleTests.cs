/*
 * Tests the driving vehicles: the concrete mixer and mixture tank, the pallet jack, the bulldozer,
 * the road roller, and the road clearer and painter. Make builds a vehicle on a level with the car
 * controller and Rigidbody they read. The progress tests create their PickAble pieces with Loads.
 * Completions delivers one contact per piece and records after which pieces the level-complete
 * panel appeared, hiding it each time so every piece is judged on its own.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Cameras;
using Xunit;

public class VehicleTests
{
    static T Make<T>(int level) where T : Component, new()
    {
        Scene.Level(level);
        T made = Scene.Make<T>("Vehicle");
        made.gameObject.AddComponent<RCC_CarControllerV3>();
        made.gameObject.AddComponent<Rigidbody>();
        return made;
    }

    [Fact]
    public void MixerPoursAtTheDestinationAndCompletesLevel7()
    {
        Mixture mixer = Make<Mixture>(7);
        mixer.newPosition.transform.position = new Vector3(9, 0, 0);
        Scene.Mission.freeRegCamera.SetActive(true);
        Engine.Run(1);
        // Within one second the drum has tilted to 10 degrees about x.
        Assert.Equal(10, mixer.mixture.transform.localEulerAngles.x, 0.1f);
        Collider destination = Scene.Other("Destination", "Destination");
        mixer.gameObject.SendMessage("OnTriggerEnter", destination);
        Engine.Step();
        // At the destination, the destination is destroyed, the on/off buttons and blink appear,
        // and the mixer is parked at newPosition (9, 0, 0) without control.
        Assert.True(destination == null && mixer.onOffButtons.activeSelf && Scene.Manager.blinkingScreen.activeSelf);
        Scene.Near(new Vector3(9, 0, 0), mixer.transform.position);
        Assert.False(mixer.GetComponent<RCC_CarControllerV3>().canControl);

        mixer.UnloadMixture();
        // UnloadMixture sets the story and the free-look target at once. The pouring object
        // appears after 2.1 seconds, and after 3 more the base has risen to y = 8.4 and the level
        // completes.
        Assert.Equal("Throw mixer to make the base of castle", Scene.Mission.txtStory.text);
        Assert.Same(mixer.newCamTarget.transform, Object.FindObjectOfType<FreeLookCam>().Target);
        Engine.Run(2.1f);
        Assert.True(mixer.unoadObject.activeSelf);
        Engine.Run(3);
        Assert.Equal(8.4f, mixer.bottomUp.transform.localPosition.y);
        Assert.True(Scene.Manager.levelCompletePanel.activeSelf);
        // Four seconds later everything is tidied away, and the drag is back to 0.05.
        Engine.Run(4);
        Assert.False(mixer.unoadObject.activeSelf || mixer.onOffButtons.activeSelf);
        Assert.Equal(0.05f, mixer.GetComponent<Rigidbody>().drag);
    }

    [Fact]
    public void MixerIsParkedOnLevel6()
    {
        // On level 6 the mixer is parked at level6Position with control taken away.
        Mixture mixer = Make<Mixture>(6);
        mixer.level6Position.position = new Vector3(6, 0, 0);
        Engine.Step();
        Scene.Near(new Vector3(6, 0, 0), mixer.transform.position);
        Assert.False(mixer.GetComponent<RCC_CarControllerV3>().canControl);
    }

    [Fact]
    public void MixtureTankFillsTheLoaderAndGivesControlBack()
    {
        // On level 1 the loader is a bare car controller with control off, so the tank can be seen
        // handing control back.
        RCC_CarControllerV3 loader = Make<RCC_CarControllerV3>(1);
        loader.canControl = false;
        LevelManager buttons = Scene.Make<LevelManager>();
        buttons.buttons = new[] { new GameObject("Button") };
        MixtureTank tank = Scene.Make<MixtureTank>("Tank");
        tank.gameObject.AddComponent<BoxCollider>();
        Engine.Step();
        // The button is moved after the first step so the test can see the tank return it to the
        // origin.
        buttons.buttons[0].transform.localPosition = new Vector3(5, 5, 0);

        tank.FillLaoder();
        Engine.Run(6);
        // After six seconds of filling, the loader fill scale is exactly 1.690184 and the tank
        // mixer has shrunk to 0.1. The button is back at the origin and the loader drives again.
        Assert.Equal(1.690184f, tank.loaderFilling.transform.localScale.y);
        Assert.Equal(0.1f, tank.mixer.transform.localScale.y);
        Scene.Near(new Vector3(0, 0, 0), buttons.buttons[0].transform.localPosition);
        Assert.True(loader.canControl && tank.isLoaded && tank.arrows.activeSelf);
        // The emptied tank hides its mixer and switches its collider off.
        Assert.False(tank.mixer.activeSelf || tank.GetComponent<BoxCollider>().enabled);
        Assert.Equal("Drive loader and park at the marked area", Scene.Mission.txtStory.text);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(5)]
    [InlineData(9)]
    public void PalletJackLiftsCarriesAndReleasesBetweenItsStops(int level)
    {
        PalletJack jack = Make<PalletJack>(level);
        GameObject load = Scene.Other("Load", "PickAble").gameObject;
        Engine.Step();
        // Level 5 caps the top speed at 10, while the other levels get 200. Only level 5 shows the
        // steel rods.
        Assert.Equal(level == 5 ? 10 : 200, jack.GetComponent<RCC_CarControllerV3>().maxspeed);
        Assert.Equal(level == 5, jack.level5SteelRods.activeSelf);
        jack.OnCollisionEnter(new Collision(load));
        // A collision followed by pressing up picks the load within 0.1 seconds and parents it to
        // the lifter.
        jack.UpPointerDown();
        Engine.Run(0.1f);
        Assert.True(jack.picked);
        Assert.Same(jack.lifter.transform, load.transform.parent);
        // The tag is changed while the load is carried so the test can see the release put
        // "PickAble" back.
        load.tag = "Carried";
        Engine.Run(2);
        // Two seconds of lifting raise the lifter to about 1.4, with the load's Rigidbody removed.
        Assert.InRange(jack.lifter.transform.localPosition.y, 1.386f, 1.41f);
        Assert.True(load.GetComponent<Rigidbody>() == null);

        jack.UpPointerUp();
        jack.DownPointerDown();
        // One step after pressing down, the load is released with a new Rigidbody of mass 1000. It
        // is parented to objectsToDeactive on level 9 and to nothing otherwise.
        Engine.Step();
        Assert.False(jack.picked);
        Assert.Equal(1000, load.GetComponent<Rigidbody>().mass);
        Assert.Equal(level == 9 ? jack.objectsToDeactive.transform : null, load.transform.parent);
        Engine.Run(3);
        // Three seconds of lowering take the lifter to about -0.74.
        Assert.InRange(jack.lifter.transform.localPosition.y, -0.75f, -0.73f);
        Assert.Equal("PickAble", load.tag);
    }

    [Fact]
    public void PalletJackPlacesItsLoadAtFinalAndLiftsTheBaseAtTheBox()
    {
        PalletJack jack = Make<PalletJack>(1);
        jack.newPos.transform.position = new Vector3(8, 0, 0);
        Collider final = Scene.Other("Final");
        Engine.Step();
        // Standing in Final without a load does nothing. With the lifter lowered to -0.8 and a
        // load touched, it places the load, blinks and disables Final.
        jack.gameObject.SendMessage("OnTriggerStay", final);
        Assert.False(Scene.Manager.blinkingScreen.activeSelf);
        jack.lifter.transform.localPosition.y = -0.8f;
        jack.OnCollisionEnter(new Collision(Scene.Other("Load", "PickAble").gameObject));
        jack.gameObject.SendMessage("OnTriggerStay", final);
        Assert.True(jack.placed && Scene.Manager.blinkingScreen.activeSelf);
        Assert.False(final.enabled);
        Engine.Run(2.1f);
        // After 2.1 seconds the jack has moved to newPos at (8, 0, 0) and the placed objects and
        // its camera are on.
        Scene.Near(new Vector3(8, 0, 0), jack.transform.position);
        Assert.True(jack.objectsToActive.activeSelf && jack.myCam.activeSelf);

        Collider box = Scene.Other("Box");
        jack.picked = true;
        // With a load held, the box hides itself and control stays locked for about ten seconds:
        // still off at 9.9 and back on at 10.1. By then the base is up at 5.93.
        jack.gameObject.SendMessage("OnTriggerEnter", box);
        Assert.False(box.gameObject.activeSelf || jack.GetComponent<RCC_CarControllerV3>().canControl);
        Engine.Run(9.9f);
        Assert.False(jack.GetComponent<RCC_CarControllerV3>().canControl);
        Engine.Run(0.2f);
        Assert.True(jack.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.Equal(5.93f, jack.lift.transform.localPosition.y);
        // MoveBaseDown takes the base to -10.99 within 10.1 seconds.
        jack.MoveBaseDown();
        Engine.Run(10.1f);
        Assert.Equal(-10.99f, jack.lift.transform.localPosition.y);
    }

    static Collider[] Loads(string name, int count)
    {
        // Each piece is a new collider with the given name and the PickAble tag.
        return Enumerable.Range(0, count).Select(i => Scene.Other(name, "PickAble")).ToArray();
    }

    [Fact]
    public void BulldozerCountsEachLoadOnceAndCompletesAt80Percent()
    {
        Scene.Level(1);
        Collider[] loads = Loads("Load", 5);
        Buildozer buildozer = Scene.Make<Buildozer>();
        Engine.Step();
        Collider destination = Scene.Other("Destination", "Destination");
        // Five loads make each counted load worth 20 percent. The first load is re-sent every
        // round, yet the count rises by one per round, so a load is counted once.
        for (int i = 0; i < 4; i++)
        {
            Assert.False(Scene.Manager.levelCompletePanel.activeSelf);
            loads[i].gameObject.AddComponent<PickObjects>();
            loads[i].gameObject.SendMessage("OnTriggerEnter", destination);
            loads[0].gameObject.SendMessage("OnTriggerEnter", destination);
            // A counted load loses its PickAble tag.
            Assert.Equal("Untagged", loads[i].gameObject.tag);
            Assert.Equal((i + 1) * 20 + "%", buildozer.progressCount.text);
        }
        // The fourth load reaches 80 percent, which is 0.8 fill, and completes the level.
        Assert.Equal(0.8f, buildozer.fillImage.fillAmount, 0.001f);
        Assert.True(Scene.Manager.levelCompletePanel.activeSelf);
    }

    /// <summary>The pieces, counted from 1, after which the level-complete panel shows; it is hidden after each.</summary>
    static string Completions(Component vehicle, Collider[] pieces, string message, float wait)
    {
        string shown = "";
        for (int i = 0; i < pieces.Length; i++)
        {
            // Collision messages need a Collision built from the piece, while trigger messages
            // take the collider itself.
            vehicle.gameObject.SendMessage(message, message == "OnCollisionEnter" ? new Collision(pieces[i].gameObject) : pieces[i]);
            Engine.Run(wait);
            // The panel's state after the wait is recorded by piece number and then reset, so only
            // new completions count.
            shown += Scene.Manager.levelCompletePanel.activeSelf ? (i + 1).ToString() : "";
            Scene.Manager.levelCompletePanel.SetActive(false);
        }
        return shown;
    }

    [Theory]
    [InlineData(5, "OnTriggerEnter", "4")]
    [InlineData(1, "OnTriggerEnter", "")]
    [InlineData(1, "OnCollisionEnter", "5")]
    public void RoadRollerSinksStonesAndCompletes(int level, string contact, string completions)
    {
        // Level 5 with triggers completes after the fourth stone of five and reaches 100 percent.
        // Level 1 with triggers never completes. Collisions complete on the fifth stone while the
        // text stays at 0 percent.
        Scene.Level(level);
        Collider[] stones = Loads("Stone", 5);
        foreach (Collider stone in stones)
        {
            stone.gameObject.AddComponent<MeshCollider>();
        }
        RoadRoller roller = Scene.Make<RoadRoller>();
        Engine.Step();
        Assert.Equal(level == 5, roller.progressBar.activeSelf);
        Assert.Equal(completions, Completions(roller, stones, contact, 2.1f));
        // In all three cases the first stone has been removed.
        Assert.True(stones[0] == null);
        Assert.Equal(contact == "OnTriggerEnter" ? "100%" : "0%", roller.progressCount.text);
    }

    [Fact]
    public void RoadClearingHandsOverToTheRoadCreatorAt80Percent()
    {
        Scene.Level(9);
        Collider[] quads = Loads("Quad", 5);
        RoadCreator clearer = Scene.Make<RoadCreator>("Clearer");
        clearer.creatorPosition.transform.position = new Vector3(0, 0, 60);
        // The free-look camera is switched on so that FindObjectOfType, which skips inactive
        // objects by default, can find it below.
        Scene.Mission.freeRegCamera.SetActive(true);
        Engine.Step();
        Assert.Equal("0%", clearer.progressCount.text);
        foreach (Collider quad in quads.Take(4))
        {
            Assert.False(Scene.Manager.blinkingScreen.activeSelf);
            clearer.gameObject.SendMessage("OnTriggerEnter", quad);
            Engine.Run(2.1f);
        }
        // The fourth quad is destroyed and brings the blink. Within 2.1 seconds the clearer hides
        // itself, the road creator appears at (0, 0, 60), and the camera follows it.
        Assert.True(quads[3] == null && Scene.Manager.blinkingScreen.activeSelf);
        Assert.True(clearer.roadCreator.activeSelf && clearer.roadToActive.activeSelf);
        Assert.False(clearer.gameObject.activeSelf || clearer.progressBar.activeSelf);
        Scene.Near(new Vector3(0, 0, 60), clearer.roadCreator.transform.position);
        Assert.Same(clearer.roadCreator.transform, Object.FindObjectOfType<FreeLookCam>().Target);
    }

    [Fact]
    public void RoadPaintingFadesEachPieceAndCompletesAt80Percent()
    {
        Scene.Level(9);
        Collider[] roads = Loads("Road", 5);
        foreach (Collider road in roads)
        {
            road.gameObject.AddComponent<MeshRenderer>();
        }
        RoadPainter painter = Scene.Make<RoadPainter>();
        Engine.Step();
        // Painting completes after the fourth of five roads, and the fifth still reaches 100
        // percent and is removed.
        Assert.Equal("4", Completions(painter, roads, "OnTriggerEnter", 2.5f));
        Assert.True(roads[4] == null);
        Assert.Equal("100%", painter.progressCount.text);
    }
}
