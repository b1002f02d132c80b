/*
 * Checks the item spawner by starting a level, letting it run briefly and reading the names of
 * every object it made, in the order they were made.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ObjectSpawnerTests : GameTest
{
    static List<string> Names()
    {
        return ObjectSpawner.instance.ItemsMadeList.ConvertAll(i => i.name);
    }

    [Fact]
    public void TheOrbComesFirstOnLevelEightAndNothingThereIsForbidden()
    {
        PlayerPrefs.SetInt("Level", 8);
        Start(1);
        // The forbidden chance is raised before the first wait, yet the last assertion expects no
        // forbidden item, so on level eight this chance must have no effect.
        ObjectSpawner.instance.noTouchyChance = 20;
        Run("wait 0.1");
        List<string> names = Names();
        Assert.Equal(10, names.Count);
        Assert.Equal("Orb(Clone)", names[0]);
        Assert.Single(names, "Orb(Clone)");
        Assert.Equal(6, names.Take(6).Distinct().Count());
        Assert.All(ObjectSpawner.instance.ItemsMadeList, i => Assert.False(i.GetComponent<Item>().forbidden));
    }

    [Fact]
    public void EachKindComesOnceBeforeRepeatsAndExtraKindsAreCut()
    {
        // Level 1 has seven kinds for six places, level 3 five kinds for six.
        PlayerPrefs.SetInt("Level", 1);
        Start(1, "wait 0.1");
        Assert.Equal(6, Names().Distinct().Count());
        Assert.Equal(6, Names().Count);
        Run("send LevelManager LoadLevel 3\nwait 0.1");
        Assert.Equal(6, Names().Count);
        // With five kinds for six places, the first five names must all differ, so every kind
        // appears once before any kind repeats in the sixth place.
        Assert.Equal(5, Names().Take(5).Distinct().Count());
    }
}
