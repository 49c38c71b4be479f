/// <summary>
/// One save slot's progress, written to its own JSON file by SaveManager.
/// </summary>
[System.Serializable]
public class SlotData
{
    public int level_id;
    public int checkpoint_id;
    public int keys;
    public int pages;
}
