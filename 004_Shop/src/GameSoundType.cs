/*
 * Serializable sound kinds with None as zero. Unity saves enum fields as integers, so inserting or
 * reordering members shifts saved values.
 */
using System;

[Serializable]
public enum GameSoundType
{
    None,
    Goal,
    Crowd,
    Ticking,
    TreeHit,
    SnowmanHit,
    SnowTreeHit,
    GatesHit,
    HumanHit,
    SurfHit,
    StoneHit,
    ChristmasTreeHit,
    SnowboardHit,
    CarHit,
    HydrantHit,
    BuildingHit,
    BarricadeHit,
    ConeHit,
    DeckChairHit,
    UmbrellaHit,
    PalmHit,
    GiftHit,
    CoinCollect,
    BeamHit,
    Ballkick,
    OpenReward,
    ClaimReward,
    TrafficLightHit,
    ButtonPress,
    KeyCollect
}
