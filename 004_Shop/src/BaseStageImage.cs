using UnityEngine;

/// <summary>
/// One stage marker of a stage bar: empty after Reset, half filled, or filled.
/// </summary>
public abstract class BaseStageImage : MonoBehaviour
{
    public abstract void Fill();

    public abstract void HalfFill();

    public abstract void Reset();
}
