/// <summary>
/// Settings of a level's normal mode, held by levelSettings.normalMode.
/// </summary>
[System.Serializable]
public class normalModeSettings {

}
