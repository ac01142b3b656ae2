/*
 * Serializable link from a challenge type to its tutorial sprite.
 */
using UnityEngine;
using System;

[Serializable]
public class ImageTutorInfo
{
    public Sprite tutorSprite;
    public ChallengeType challengeType;
}
