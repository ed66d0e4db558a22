/// <summary>
/// Pairs a copy id with its recorded score.
/// </summary>
public class CopyHistoryInfo
{
    public string id;
    public int score;
}
