/// <summary>
/// Reports the game's milestones (sessions, sign-up, login, character, stage, purchases with the
/// price set just before) to the Igaworks (Adbrix) analytics service. That SDK is not part of this
/// build, so every report does nothing.
/// </summary>
public class CIgawokrsManager
{
    /// <summary>
    /// Set when the account logs in for the first time; the login report then counts as a sign-up.
    /// </summary>
    public bool FirstLoginInGame = false;

    public void Init() { }

    public void StartSession() { }

    public void EndSession() { }

    public void TryJoin() { }

    public void LoginComplete() { FirstLoginInGame = false; }

    public void CharacterComplete() { }

    public void StageStart() { }

    public void SetPrice(float Price) { }

    public void Buy(SCashPurchaseLogName? LogName) { }
}
