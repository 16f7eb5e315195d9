/*
 * Stand-in for the Kochava ad-attribution plugin: keeps its settings and sends nothing.
 */
using UnityEngine;

public class Kochava : MonoBehaviour
{
    public string kochavaAppId;
    public bool debugMode;
    public bool incognitoMode;
    public bool requestAttribution;
    public string appVersion;
    public string appCurrency;

    private void Start() { EngineHost.Print("kochava", "started for " + kochavaAppId); }
}
