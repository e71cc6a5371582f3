/// <summary>
/// Daily mission records with an id, description text, target and reward, served by BNDataTable.
/// </summary>
[System.Serializable]
public class ConfigDailyMissionRecord {
    public int id;
    public string desciption;
    public int target;
    public int reward;
}

public class ConfigDailyMission : BNDataTable<ConfigDailyMissionRecord> {
    
}
