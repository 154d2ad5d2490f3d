/*
 * One entry of the poster carousel: which vignette (or screen) it shows, the SceneLoader_ma scene
 * index that loads it (negative for the Title and Credits screens) and the suffix of its strings.
 */
using System;

[Serializable]
public class VignetteInfo
{
    public VignetteIdEnum vignetteId;
    public int sceneId = -1;
    public string postfix;
}
