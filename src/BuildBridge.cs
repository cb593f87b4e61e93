using UnityEngine;

public class BuildBridge : MonoBehaviour {
    #if UNITY_ANDROID
    #elif UNITY_IOS
    #endif

    void Awake() {
        #if UNITY_ANDROID
        #elif UNITY_IOS
        #endif
    }


    public static void DisableAdmobReporting() {
        Debug.Log("DISABLE ADMOB PLEASE");
        #if UNITY_ANDROID
        #elif UNITY_IOS
        #endif
    }

}
