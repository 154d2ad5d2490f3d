/*
 * Sets the Amplify Color blend amount from the menu's quality level: 0 on low and medium, and 0.2
 * on other levels. The level is read once in Start, so later quality changes are not applied.
 */
using UnityEngine;

public class TalveRiaQuality_ma : MonoBehaviour
{
    AmplifyColorEffect amplify;

    void Start()
    {
        amplify = GetComponent<AmplifyColorEffect>();

        if (MenuManager_ma.qualityLevel == Quality_ma.LOW || MenuManager_ma.qualityLevel == Quality_ma.MEDIUM)
        {
            amplify.BlendAmount = 0;
        }
        else
        {
            amplify.BlendAmount = 0.2f;
        }
        
    }
}
