/*
 * Returns true only on the first check of a version code, and only once the tutorial has ended;
 * later checks return false.
 */
using UnityEngine;

public class UpdateController {

    public const string v130 = "v1.3";

    public static bool IsVersionUpdatedTo (string versionCode) {
        if (Singletone<PlayerData>.Instance.HasKey(versionCode)) {
            return false;
        } else {
            Singletone<PlayerData>.Instance.SetKey(versionCode);
            return Singletone<PlayerData>.Instance.TutorialEnded;
        }
    }
}
