using UnityEngine;

/// <summary>
/// Every kind of item, indexed by array position.
/// </summary>
[CreateAssetMenu(fileName = "Items Data", menuName = "Items Data", order = 1)]
public class ItemsData : ScriptableObject
{
    public ItemInfo[] items;

    [System.Serializable]
    public class ItemInfo
    {
        public string itemName;
        public int itemRefNum;
        public GameObject item;
    }
}
