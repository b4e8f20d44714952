// The cameras: the main menu's orbit, the driving cameras that the HUD's camera button goes through, the garage's views.
using UnityEngine;
using Xunit;

/// <summary>
/// Drives a game through Game's command strings and checks each camera that camController holds
/// against where the player's car is: the menu camera must move between snapshots, the camera
/// button must cycle the six driving cameras, each garage tab must put the store camera at its own
/// point, and the follow camera must stay just ahead of its target while racing.
/// </summary>
public class CameraTests
{
    /// The camera's line of sight passes through the player's car (a dragster is some 7 m long).
    static bool LooksAtTheCar(Transform cam)
    {
        // The camera-to-car vector is projected on the forward axis; the car must lie ahead and
        // within 3.5 m, half a car, of the sight line. E.g. 10 m ahead and 2 m aside gives along
        // 10 and distance 2, so true.
        Vector3 car = Game.Manager.player.go.transform.position - cam.position;
        float along = Vector3.Dot(car, cam.forward);
        return along > 0 && (car - cam.forward * along).magnitude < 3.5f;
    }

    static float Angle(Transform cam, Vector3 point)
    {
        // The dot of two unit vectors is the cosine of the angle between them; Acos gives radians,
        // turned to degrees, so a point dead ahead gives 0.
        return (float)(System.Math.Acos(Vector3.Dot(cam.forward, (point - cam.position).normalized)) * 180 / System.Math.PI);
    }

    [Fact]
    public void TheCameraButtonGoesThroughTheDrivingCamerasBackToTheFirstEachOnThePlayersCar()
    {
        using var game = new Game();
        game.Do("wait 1");
        camController cams = Game.Manager.cam;
        // Two positions a second apart must differ, which shows the menu camera is moving.
        Vector3 orbit = cams.mainMenuCam.transform.position;
        game.Do("wait 1");
        Assert.NotEqual(orbit, cams.mainMenuCam.transform.position);
        Assert.True(LooksAtTheCar(cams.mainMenuCam.transform));

        game.StartRace();
        Assert.False(cams.mainMenuCam.activeSelf);
        // Seven passes over six cameras: the last press wraps to index 0, checking that the button
        // returns to the first camera.
        for (int press = 0; press <= 6; press++)
        {
            game.Do("wait 2");
            GameObject shown = Assert.Single(cams.drivingCams, c => c.activeSelf);
            Assert.Same(cams.drivingCams[press % 6], shown);
            Assert.True(LooksAtTheCar(shown.transform), shown.name);
            // The driver's seat sees the light tree only where it is moved for that camera.
            Transform tree = Game.Manager.lightTree.transform;
            // Only camera 1, the driver's seat, moves the tree under "tree pos driver", and there
            // the tree must lie within 20 degrees of its sight line.
            Assert.Equal(press == 1 ? "tree pos driver" : "tree pos", tree.parent.name);
            if (press == 1)
                Assert.True(Angle(shown.transform, tree.position) < 20);
            game.Do("press camButton");
        }

        game.Do("press backBtn", "press leaveBtn", "wait 2");
        Assert.True(cams.mainMenuCam.activeSelf);
        game.Do("press garageBtn");
        // Each tab maps to its own camPoints entry, 1 to 5, where the store camera must sit
        // exactly.
        foreach ((string tab, int view) in new[] { ("engineBtn", 1), ("tireBtn", 2), ("chassisBtn", 3), ("paintBtn", 4), ("helmetsBtn", 5) })
        {
            game.Do("press " + tab);
            Assert.True(cams.storeCam.gameObject.activeSelf);
            Assert.Equal(cams.storeCam.camPoints[view].position, cams.storeCam.transform.position);
            Assert.True(LooksAtTheCar(cams.storeCam.transform), tab);
        }
    }

    [Fact]
    public void OnAHeldThrottleTheFollowCameraLeadsItsPointByAFifthOfAMetreAtMost()
    {
        using var game = new Game();
        game.StartRace();
        // The same burnout, lift and green-light press as Game.Race, stopped 3 s into the run so
        // the game is still racing.
        game.Do("press tapToContinueBtn", "until gasPedal 5", "gas on", "wait 1.5", "gas off", "until " + game.Green + " 30", "gas on", "wait 3");
        Assert.Equal(GameMode.racing, Game.Manager.gameState);
        CAM_SmoothFollow cam = Game.Manager.cam.smoothFollowCam;
        // The camera's z less its target's must lie in 0.1 to 0.201: ahead by a fifth of a metre
        // at most, with a little slack for float error.
        Assert.InRange(cam.transform.position.z - cam.target.position.z, 0.1f, 0.201f);
    }
}
