/// <summary>
/// Counts finished loads of one batch. The loader sets LoadCntMax and Complete, each finished load
/// raises CurLoadCnt, and whoever sees CurLoadCnt reach LoadCntMax calls Complete and clears it.
/// </summary>
public class CLoadCounter
{
    public int CurLoadCnt = 0;

    public int LoadCntMax = 0;

    public System.Action Complete = null;
}
