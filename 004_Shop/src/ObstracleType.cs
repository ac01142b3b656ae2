/*
 * Serializable obstacle kinds; Tree is zero, so it is the default. Unity saves these as integers,
 * so member order matters.
 */
using System;

[Serializable]
public enum ObstracleType
{
    Tree,
    Snowman,
    SnowTree,
    ChristmasTree,
    Car,
    Hydrant,
    Building,
    Barricade,
    Cone,
    DeckChair,
    Umbrella,
    Palm,
    Gift,
    Gates,
    Human,
    Surf,
    SnowBoard,
    Stone,
    Beam,
    TrafficLight,
    Coffin,
    Pumpkin
}
