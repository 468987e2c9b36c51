using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes in build order. A scene is not written: it is its name, its root controllers, and the
/// sizes of the serialized arrays that the code indexes and the components that objects in serialized
/// fields hold (both keyed "Type.field"), as the scene would hold them.
/// </summary>
public static class Scenes
{
    public class Scene
    {
        public string name;
        public Type[] roots;
        public Dictionary<string, int> arrays = new Dictionary<string, int>();
        public Dictionary<string, (Type, int)> components = new Dictionary<string, (Type, int)>();
    }

    public static readonly List<Scene> All = new List<Scene>
    {
        new Scene
        {
            name = "branding", roots = new[] { typeof(BrandingController) },
            arrays = { ["BrandingController.hwlogo_cgs"] = 3, ["TrackCollections.collection_art_defaults"] = 6, ["CustomTrackErrorDisplay.txt_errorcodes"] = 5 },
        },
        new Scene
        {
            name = "saveslot", roots = new[] { typeof(SaveSlotController) },
            components = { ["SaveSlotController.sfxobj"] = (typeof(AudioSource), 7) },
        },
    };

    /// <summary>Creates the scene's objects blank, its root controllers on them.</summary>
    public static void Build(Scene scene)
    {
        foreach (var size in scene.arrays) Engine.SceneArraySizes[size.Key] = size.Value;
        foreach (var held in scene.components) Engine.SceneComponents[held.Key] = held.Value;
        foreach (Type root in scene.roots) new GameObject(root.Name).AddComponent(root);
    }
}
