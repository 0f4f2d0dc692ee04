/*
 * Registers the named scenes and resources the game loads: one player scene, five map scenes that
 * share one builder, a damage popup prefab, and five blank sound clips.
 */
using TMPro;
using UnityEngine;

// The engine's scene list and Resources folder.
public static class Scenes
{
    public static void Register()
    {
        UnityHost.RegisterScene("Player", PlayerScene.Build);
        foreach (string map in new[] { "Scene-1", "Scene-2", "Scene-3", "Scene-4", "SampleScene" })
            UnityHost.RegisterScene(map, MapScene.Build);

        GameObject popup = UnityHost.Prefab("DamagePopup");
        popup.AddComponent<TextMeshPro>();
        popup.AddComponent<DamagePopup>();
        UnityHost.RegisterResource("DamagePopup", popup);
        // Each n gives the key "Wav/Pixel n" for a clip named "Pixel n"; for example, 5 gives
        // "Wav/Pixel 5".
        foreach (int n in new[] { 5, 7, 9, 11, 14 })
            UnityHost.RegisterResource("Wav/Pixel " + n, Clip("Pixel " + n));
    }

    // A blank placeholder sound.
    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
