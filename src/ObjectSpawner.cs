using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the current level's items inside its own transform area, with one per unique name first
/// so that each kind appears at least once.
/// </summary>
public class ObjectSpawner : MonoBehaviour
{
	// Public singleton instance
	public static ObjectSpawner instance;

	private void Awake()
	{
		// Ensure singleton
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}
	}

	public List<GameObject> ItemsMadeList;
	public GameObject safeSpace;
	private GameObject objectToSpawn;
	public int spawnamount;
	public int failSafe;
	public float OverlapSize;
	public int noTouchyChance = 2;
	public bool randomMovement;
	public bool popcornMovement;
	Vector3 rndPosWithin;
	void Start()
	{
		// Delayed a little so that GameManager and LevelManager instances exist before they are
		// read.
		Invoke("MissingReferenceException_STUIPDASGAMEMANAGER", 0.01f);
	}
	void MissingReferenceException_STUIPDASGAMEMANAGER()
	{
		// levelItemAmount is indexed by level number directly, while itemsLevelsData below uses
		// level - 1.
		spawnamount = GameManager.instance.levelItemAmount[LevelManager.instance.GetCurrentLevel()];
		SpawnItems(spawnamount);
	}
	void SpawnItems(int amount)
	{
		if (amount <= 0) return;
		var items = GameManager.instance.itemsLevelsData.levels[LevelManager.instance.GetCurrentLevel() - 1].items;
		// Identify the index for "Orb" and the indices of unique items
		int orbIndex = -1;
		List<int> uniqueItemIndices = new List<int>();
		HashSet<string> itemNamesFound = new HashSet<string>();

		// Collect indices for "Orb" and unique item names
		for (int i = 0; i < items.Length; i++)
		{
			string itemName = items[i].itemName;
			// Only the first "Orb" entry is kept. It goes to the front of the list, so it survives
			// when the list is trimmed to the amount.
			if (itemName == "Orb")
			{
				if (orbIndex == -1)
					orbIndex = i;
				continue;
			}
			else if (!itemNamesFound.Contains(itemName))
			{
				itemNamesFound.Add(itemName);
				uniqueItemIndices.Add(i);
			}
		}

		// Shuffle uniqueItemIndices using Fisher-Yates algorithm
		for (int i = uniqueItemIndices.Count - 1; i > 0; i--)
		{
			int randomIndex = Random.Range(0, i + 1);
			int temp = uniqueItemIndices[i];
			uniqueItemIndices[i] = uniqueItemIndices[randomIndex];
			uniqueItemIndices[randomIndex] = temp;
		}

		// Prepare the list of indices to spawn
		List<int> indicesToSpawn = new List<int>();
		if (orbIndex != -1)
		{
			indicesToSpawn.Add(orbIndex);
		}

		// Add all unique indices
		indicesToSpawn.AddRange(uniqueItemIndices);

		// Total items available
		int totalAvailableItems = items.Length;

		// If we have more indices than the desired amount, remove extras
		if (indicesToSpawn.Count > amount)
		{
			// For example, an orb plus 6 unique items and an amount of 4 keeps the orb and 3
			// shuffled unique items.
			indicesToSpawn.RemoveRange(amount, indicesToSpawn.Count - amount);
		}
		// If we have fewer indices, fill the remaining with random items (excluding 'Orb')
		else if (indicesToSpawn.Count < amount)
		{
			while (indicesToSpawn.Count < amount)
			{
				int randomIndex = Random.Range(0, totalAvailableItems);
				// Filler may repeat items but never the orb. If the orb is the only entry, this
				// loop never ends.
				if (randomIndex != orbIndex || orbIndex == -1)
					indicesToSpawn.Add(randomIndex);
			}
		}

		// Spawn the selected items
		for (int i = 0; i < indicesToSpawn.Count; i++)
		{
			int currentIndex = indicesToSpawn[i];
			objectToSpawn = items[currentIndex].item;
			// This writes the index onto the prefab itself, and the clone copies it on
			// Instantiate.
			objectToSpawn.GetComponent<Item>().itemIndex = items[currentIndex].itemRefNum;
			// Calculate random position within spawner area
			rndPosWithin = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
			// Random points in the -1 to 1 cube are halved, giving the spawner's local unit box
			// before it is transformed to world space.
			rndPosWithin = transform.TransformPoint(rndPosWithin * 0.5f);
			// Any collider within OverlapSize counts as a clash and the spot is rerolled.
			if (Physics2D.OverlapCircle(rndPosWithin, OverlapSize) == null)
			{
				GameObject currentItem = Instantiate(
					objectToSpawn,
					rndPosWithin,
					Quaternion.Euler(0, 0, Random.Range(0f, 360f))
				);

				// Add to spawned items list
				ItemsMadeList.Add(currentItem);

				// Set parent to organize the hierarchy
				currentItem.gameObject.transform.SetParent(safeSpace.gameObject.transform);

				// Random "No Touchy" feature
				if (Random.Range(0, 20) <= noTouchyChance && LevelManager.instance.GetCurrentLevel() != 8)
				{
					currentItem.GetComponent<Item>().forbidden = true;
					currentItem.GetComponent<Item>().CheckForbbiden();
				}

				// Set movement properties
				currentItem.GetComponent<Item>().randomMovement = randomMovement;
				currentItem.GetComponent<Item>().popcornMovement = popcornMovement;
			}
			else
			{
				// Decrement the loop variable to retry spawning this item
				i--;
				// failSafe is a field and is never reset, so the 2000 retry limit is shared across
				// every call. Once it is hit, the rest of the list is skipped.
				failSafe++;
				if (failSafe >= 2000)
				{
					// Prevent infinite loop in case of failure
					break;
				}
			}
		}
	}
}
