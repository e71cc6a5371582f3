/// <summary>
/// Fighter records served by BNDataTable. GetLevelData splits level_data on commas, so "a,b,c"
/// gives three entries.
/// </summary>
[System.Serializable]
public class ConfigFighterRecord {
    public int id;
    public string name;
    public string image;
    public string level_data;
    public int ai_level;
    public int unlock_price;

    public string[] GetLevelData() {
        return level_data.Split(',');
    }
}

public class ConfigFighter : BNDataTable<ConfigFighterRecord> {
    
}
