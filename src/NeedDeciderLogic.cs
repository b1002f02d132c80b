using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills itemIndex with random item indices on Start, one for each item the current level asks for.
/// </summary>
public class NeedDeciderLogic : MonoBehaviour
{
    public List<int> itemIndex;

    NeedLogic nL;


    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        nL = this.gameObject.GetComponent<NeedLogic>();



        CreateDayItems();
    }

    void FixedUpdate()
    {



    }

    void CreateDayItems()
    {

        for (int i = 0; i < GameManager.instance.levelItemAmount[LevelManager.instance.GetCurrentLevel()]; i++)
        {
            // The upper bound is exclusive, so every entry is a valid index into items, and
            // repeated items can occur.
            itemIndex.Add(Random.Range(0, GameManager.instance.itemData.items.Length));
        }
    }

}
