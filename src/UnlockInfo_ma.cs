/*
 * Serializable record that pairs a vignette id with an unlock time string, which the tooltip says
 * is in UTC.
 */
using UnityEngine;

using System;

[Serializable]
public class UnlockInfo_ma
{
    public VignetteIdEnum vignetteId;
    [Tooltip("UTC : YYYY-MM-DD HH:MM:SS")]
    public string unlockTime = "2016-05-01";
}
