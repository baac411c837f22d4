// Issue 9's jobs: the vehicles and the helicopter in a TDM room, from the host start through the
// lobby's create room.
using UnityEngine;
using Xunit;

public class VehicleTests
{
    static GameObject Vehicle(string name) { return GameObject.Find(name + "(Clone)"); }

    /// <summary>Puts the player in front of the object and turns his camera to it.</summary>
    static void Face(Session s, GameObject target)
    {
        RoomMultiplayerMenu.instance.Player.transform.position = target.transform.position + new Vector3(0, 0, 4.5f);
        s.Run("wait 0.1", "look " + Engine.PathOf(target));
    }

    [Fact]
    public void VehiclesSpawnAtTheirPointsButNotInGunGameOrFindObject()
    {
        using (Session s = RoomTests.Room("TDM"))
        {
            foreach (string name in new[] { "Car", "Helicopter", "ArmoredCar" })
                Assert.InRange(Vector3.Distance(GameObject.Find("VehicleHandler/" + name + "Spawn").transform.position, Vehicle(name).transform.position), 0f, 0.1f);
        }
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
            RoomTests.Blast(car.transform.position + new Vector3(0, 1, 6.5f), false);
            s.Run("wait 0.1");
            float health = car.GetComponent<VehicleDamage>().Health;
            Assert.InRange(health, 1, 99);
            RoomTests.Blast(car.transform.position, false);
            s.Run("wait 0.1");
            Assert.True(car == null);
            Assert.Null(Vehicle("Car"));
            s.Run("wait 9.5");
            Assert.Null(Vehicle("Car"));
            s.Run("wait 0.6");
            Assert.Equal(100, Vehicle("Car").GetComponent<VehicleDamage>().Health);
        }
    }
}
