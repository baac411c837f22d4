// Issue 9's jobs: the vehicles and the helicopter in a TDM room, from the host start through the
// lobby's create room.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a TDM room through RoomTests.Room, places the player with Face and drives
/// vehicles with Session key, hold and look commands, then checks vehicle health, the camera mode,
/// the ammo display and the HUD text.
/// </summary>
public class VehicleTests
{
    /// <summary>
    /// Spawned vehicles are found by their name plus "(Clone)"; the Tank is looked up by its plain
    /// name instead.
    /// </summary>
    static GameObject Vehicle(string name) { return GameObject.Find(name + "(Clone)"); }

    /// <summary>Puts the player beside the object and turns his camera to it (to a car's turret, above its floor).</summary>
    static void Face(Session s, GameObject target)
    {
        // The offset is 4.5 along world x whatever the target's rotation.
        RoomMultiplayerMenu.instance.Player.transform.position = target.transform.position + new Vector3(4.5f, 0, 0);
        Transform turret = target.transform.Find("Turret");
        // Unity's bool conversion on Transform makes a missing Turret child fall back to aiming at
        // the whole object.
        s.Run("wait 0.1", "look " + Engine.PathOf(turret ? turret.gameObject : target));
    }

    [Fact]
    public void VehiclesSpawnAtTheirPointsButNotInGunGameOrFindObject()
    {
        using (Session s = RoomTests.Room("TDM"))
        {
            foreach (string name in new[] { "Car", "Helicopter", "ArmoredCar" })
                Assert.InRange(Vector3.Distance(GameObject.Find("VehicleHandler/" + name + "Spawn").transform.position, Vehicle(name).transform.position), 0f, 0.1f);
        }
        // GunGame and FindObject rooms are each built in their own Session and must hold no
        // VehicleDamage component at all.
        foreach (string mode in new[] { "GunGame", "FindObject" })
            using (Session s = RoomTests.Room(mode))
            {
                Assert.Empty(Object.FindObjectsOfType<VehicleDamage>());
            }
    }

    [Fact]
    public void LookingAtAVehicleOffersToEnterUnlessItNeedsAHigherRankOrTheFullGame()
    {
        using (Session s = RoomTests.Room("TDM"))
        {
            Face(s, Vehicle("Car"));
            Assert.Contains("Canvas/Interact/Text: [E] To Enter", s.Screen);
            Face(s, Vehicle("ArmoredCar"));
            Assert.Contains("Canvas/Interact/Text: Cannot use until Rank 5", s.Screen);
            Face(s, GameObject.Find("Tank"));
            Assert.Contains("Canvas/Interact/Text: Tanks are in the full game", s.Screen);
            // Raising the account level to 5 lifts the rank message in the same room, without
            // building a new one.
            Authentication.instance.MyAccount.level = 5;
            Face(s, Vehicle("ArmoredCar"));
            Assert.Contains("Canvas/Interact/Text: [E] To Enter", s.Screen);
        }
    }

    [Fact]
    public void ADestroyedVehicleSpawnsAgainAfterItsTime()
    {
        using (Session s = RoomTests.Room("TDM"))
        {
            GameObject car = Vehicle("Car");
            // A blast 6.5 ahead and 1 above the car only damages it, leaving health between 1 and
            // 99; the second blast at its position destroys it.
            RoomTests.Blast(car.transform.position + new Vector3(0, 1, 6.5f), false);
            s.Run("wait 0.1");
            float health = car.GetComponent<VehicleDamage>().Health;
            Assert.InRange(health, 1, 99);
            RoomTests.Blast(car.transform.position, false);
            s.Run("wait 0.1");
            // Unity's == reports the destroyed car as null, though the C# reference itself is not
            // null.
            Assert.True(car == null);
            Assert.Null(Vehicle("Car"));
            // The split waits place the respawn after 9.6 s and by 10.2 s from the second blast,
            // and the new car has full health of 100.
            s.Run("wait 9.5");
            Assert.Null(Vehicle("Car"));
            s.Run("wait 0.6");
            Assert.Equal(100, Vehicle("Car").GetComponent<VehicleDamage>().Health);
        }
    }

    /// <summary>
    /// Looked up on each use, since the Player reference changes when he dies and respawns.
    /// </summary>
    static Transform Camera { get { return RoomMultiplayerMenu.instance.Player.transform.Find("MainCamera"); } }

    /// <summary>Walks up to the vehicle and gets in with E.</summary>
    static GameObject Enter(Session s, string name)
    {
        GameObject vehicle = Vehicle(name);
        Face(s, vehicle);
        // E, pressed while facing the vehicle, gets the player in.
        s.Run("key E");
        return vehicle;
    }

    [Fact]
    public void EnteringACarPutsTheCameraBehindItAndHidesTheWeapons()
    {
        using (Session s = RoomTests.Room("TDM"))
        {
            GameObject car = Enter(s, "Car");
            Assert.Equal(CameraMode.VehicleChase, VehicleDetector.instance.mode);
            Assert.True(car.GetComponent<VehicleBehaviour>().IsBeingDriven);
            Assert.Equal(AmmoDisplayMode.Vehicle, AmmoDisplay.instance.mode);
            Assert.False(Camera.Find("WeaponHolder").gameObject.activeSelf);
            // ChaseDistance 5 behind, VerticalOffset 7 above.
            Assert.InRange(Vector3.Distance(Camera.position, car.transform.position - car.transform.forward * 5 + Vector3.up * 7), 0f, 0.01f);
            Assert.Contains("Canvas/Hud/Hp: :100", s.Screen);
        }
    }

    [Fact]
    public void TheCarDrivesBrakesAndSteersWithinItsTopSpeed()
    {
        using (Session s = RoomTests.Room("TDM"))
        {
            GameObject car = Enter(s, "Car");
            VehicleBehaviour drive = car.GetComponent<VehicleBehaviour>();
            Rigidbody body = car.GetComponent<Rigidbody>();
            Vector3 start = car.transform.position;
            s.Run("hold W 2");
            Assert.True(car.transform.position.z > start.z + 10);
            // After 2 s of throttle the speed sits at most half a unit below mMaxSpeed and never
            // above it.
            Assert.InRange(body.velocity.magnitude, drive.mMaxSpeed - 0.5f, drive.mMaxSpeed + 0.01f);
            // No input brakes the traction wheels.
            s.Run("wait 0.1");
            foreach (Wheel w in drive.Wheels)
                if (w.HasTraction) Assert.Equal(new[] { 0f, 500f }, new[] { w.collider.motorTorque, w.collider.brakeTorque });
            // The brakes bring the car to an exact stop within the 0.1 s wait.
            Assert.Equal(0, body.velocity.magnitude);
            Vector3 stopped = car.transform.position;
            s.Run("hold S 1");
            // S reverses the car more than 2 units back along z.
            Assert.True(car.transform.position.z < stopped.z - 2);
            s.Run("wait 0.1");
            // Cross(before, after).y is above 0 for a turn to the right.
            Vector3 heading = car.transform.forward;
            s.Run("hold W+D 1");
            Assert.InRange(Vector3.Cross(heading, car.transform.forward).y, 0.1f, 1f);
            // The right turn has moved the car toward positive x from where it stopped.
            Assert.True(car.transform.position.x > stopped.x);
            heading = car.transform.forward;
            s.Run("hold W+A 1");
            Assert.InRange(Vector3.Cross(heading, car.transform.forward).y, -1f, -0.1f);
            // Leaving with the throttle held leaves the car braked.
            s.Run("hold W+E 0.5", "wait 0.5");
            Assert.False(drive.IsBeingDriven);
            Assert.Equal(0, body.velocity.magnitude);
        }
    }

    [Fact]
    public void TheCarShootsAtThePointUnderTheCursorWithEachWeaponSet()
    {
        using (Session s = RoomTests.Room("TDM"))
        {
            GameObject car = Enter(s, "Car");
            VehicleBehaviour drive = car.GetComponent<VehicleBehaviour>();
            GameObject target = Vehicle("ArmoredCar");
            target.transform.position = car.transform.position + car.transform.forward * 25;
            s.Run("wait 0.1", "hold Mouse0 0.5");
            // The machine gun's cooldown is 0.2 s: two shots of its two barrels, of 20 each, in half a second.
            Assert.Equal(20, target.GetComponent<VehicleDamage>().Health);
            s.Run("key Alpha2");
            Assert.Equal("Rockets", drive.CurWeapon.Name);
            // The rocket set's cooldown is 1 s.
            s.Run("hold Mouse0 0.9");
            // Holding for 0.9 s fires nothing, and another 0.2 s fires one rocket, so the first
            // rocket comes between 0.9 and 1.1 s after the switch.
            Assert.Empty(Object.FindObjectsOfType<Projectile>());
            s.Run("hold Mouse0 0.2");
            Assert.Single(Object.FindObjectsOfType<Projectile>());
            s.Run("wait 1");
            // The rocket destroys the target's last 20 health within the second.
            Assert.True(target == null);
            s.Run("key Alpha1");
            Assert.Equal("Machine gun", drive.CurWeapon.Name);
        }
    }

    [Fact]
    public void LeavingPutsThePlayerBesideTheCarWithHisCameraAndWeapons()
    {
        using (Session s = RoomTests.Room("TDM"))
        {
            GameObject car = Enter(s, "Car");
            s.Run("wait 0.5", "key E", "wait 0.5");
            Assert.Equal(CameraMode.Normal, VehicleDetector.instance.mode);
            Assert.False(car.GetComponent<VehicleBehaviour>().IsBeingDriven);
            Assert.Equal(AmmoDisplayMode.Player, AmmoDisplay.instance.mode);
            Assert.True(Camera.Find("WeaponHolder").gameObject.activeSelf);
            // The camera is back at a local height of 1.7 on the player.
            Assert.Equal(new Vector3(0, 1.7f, 0), Camera.localPosition);
            Vector3 player = RoomMultiplayerMenu.instance.Player.transform.position;
            // The player lands 5 units to the car's left, compared on the ground plane only.
            Assert.InRange(Vector3.Distance(new Vector3(player.x, 0, player.z), car.transform.position - car.transform.right * 5), 0f, 0.1f);
            // The HUD switches back to the player's ammo, 12 | 36.
            Assert.Contains("Canvas/Hud/Ammo: 12 | 36", s.Screen);
        }
    }

    [Fact]
    public void ADriverDiesWithHisDestroyedCar()
    {
        using (Session s = RoomTests.Room("TDM"))
        {
            GameObject car = Enter(s, "Car");
            s.Run("hold W 1", "wait 0.5");
            RoomTests.Blast(car.transform.position, false);
            s.Run("wait 0.1");
            Assert.True(car == null);
            // The driver is removed with the car, and the death banner counts down from 5.
            Assert.Null(RoomMultiplayerMenu.instance.Player);
            Assert.Contains("Canvas/Hud/Death: You died / Respawning in 5", s.Screen);
            Assert.Equal(CameraMode.Normal, VehicleDetector.instance.mode);
            s.Run("wait 5.2");
            // After 5.2 s he has respawned, and the camera stays in Normal mode throughout.
            Assert.NotNull(RoomMultiplayerMenu.instance.Player);
            Assert.Equal(CameraMode.Normal, VehicleDetector.instance.mode);
        }
    }

    [Fact]
    public void TheHelicopterIsEnteredShotFromAndLeft()
    {
        using (Session s = RoomTests.Room("TDM"))
        {
            GameObject heli = Enter(s, "Helicopter");
            HelicopterBehaviour h = heli.GetComponent<HelicopterBehaviour>();
            Assert.True(h.IsBeingDriven);
            Assert.Equal(CameraMode.HelicopterChase, VehicleDetector.instance.mode);
            Assert.Equal(AmmoDisplayMode.Vehicle, AmmoDisplay.instance.mode);
            // The helicopter's sound plays only while someone is flying it.
            Assert.True(heli.GetComponent<AudioSource>().isPlaying);
            GameObject target = Vehicle("Car");
            target.transform.position = heli.transform.position + heli.transform.forward * 25;
            s.Run("wait 0.1", "hold Mouse0 1");
            // A full second of helicopter fire leaves the car at 20, where the car's gun needed
            // half a second for the same result.
            Assert.Equal(20, target.GetComponent<VehicleDamage>().Health);
            s.Run("key Alpha2");
            Assert.Equal("Heli rockets", h.CurWeapon.Name);
            s.Run("key E", "wait 0.5");
            Assert.False(h.IsBeingDriven);
            Assert.Equal(CameraMode.Normal, VehicleDetector.instance.mode);
            Assert.Equal(AmmoDisplayMode.Player, AmmoDisplay.instance.mode);
            // Leaving restores the normal camera and player ammo display and stops the sound.
            Assert.False(heli.GetComponent<AudioSource>().isPlaying);
        }
    }
}
