using UnityEngine;

public static partial class Scenes {
    static void RegisterShooterPrefabs() {
    }

    static void BuildShooter() {
        BuildMain(typeof(WGameManager));
    }
}
