/// <summary>
/// None is zero, the state before the camera first reaches a stage.
/// </summary>
public enum CameraState
{
    None,
    Ready,
    InGame
}
