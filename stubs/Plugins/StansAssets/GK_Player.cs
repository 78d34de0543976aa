// Stand-in for GK_Player (Stan's Assets IOS Native, Game Center): the signed-in player's id and
// alias; nobody is signed in, so none is ever made.
public class GK_Player
{
    public string Id { get; private set; }

    public string Alias { get; private set; }
}
