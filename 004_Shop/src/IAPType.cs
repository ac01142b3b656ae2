/*
 * Serializable purchase kinds; NoADS is zero, so it is the default rather than Non.
 */
using System;

[Serializable]
public enum IAPType
{
    NoADS,
    NoADSOffer,
    Non,
}
