using UnityEngine;

/// <summary>
/// The kinds of item each level spawns; levels[0] is level 1.
/// </summary>
[CreateAssetMenu(fileName = "Items Levels Data", menuName = "Items Levels Data", order = 2)]
public class ItemsLevelsData : ScriptableObject
{
    public Level[] levels;

    [System.Serializable]
    public class Level
    {
        public string levelName;
        public ItemsData.ItemInfo[] items;
    }
}
