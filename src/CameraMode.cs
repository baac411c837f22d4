/// <summary>
/// Which camera VehicleDetector runs: the first-person one (Normal; FPS is the same state after
/// leaving a vehicle) or a chase camera behind a car or a helicopter.
/// </summary>
public enum CameraMode
{
    Normal,
    VehicleChase,
    HelicopterChase,
    FPS = Normal
}
