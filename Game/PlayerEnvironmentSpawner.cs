/*
 * Extends EnvironmentSpawner to build the level row by row as a grid of Open and Closed blocks.
 * Each new row opens one block under every run of open blocks in the previous row. It then closes
 * a chosen number of the remaining blocks, opening a side passage where a closing would cut a long
 * open column, and opens whatever is left. Closed blocks become obstacles, and open blocks may get
 * a loot star picked by drop chances that grow over time. Each frame it also converts the ball's
 * travel into a TraveledDistance count.
 */
using UnityEngine;

/// <summary>
/// Spawns all environment objects throughout the level.
/// </summary>
public class PlayerEnvironmentSpawner : EnvironmentSpawner {
	public LootObject[] LootObjects;
	private float scorePosition;


	protected override void Start() {
		SingletonMonoBehaviour<HUDController>.Instance.ShowPandaBonusHUD();
		base.Start();
	}

	protected override void Update() {
		base.Update();

		updateDropChances();
		updatePositionScore();
	}

	private void updateDropChances() {
		foreach(LootObject lootObject in LootObjects) {
			// Each DropChance grows by DropAcceleration per unit of deltaTime, so loot becomes
			// more likely the longer the level runs.
			lootObject.DropChance += lootObject.DropAcceleration * deltaTime;
		}
     }

	private void updatePositionScore() {
		scorePosition += ball.Speed * deltaTime;

		// Every 100 units of accumulated travel adds one to TraveledDistance and keeps the
		// remainder, so at most one unit is added per frame.
		if(scorePosition > 100) {
			scorePosition -= 100;
			SingletonMonoBehaviour<PointsManager>.Instance.TraveledDistance++;
		}
	}

	protected override void createStartRows() {
		for(int rowNR = 0; rowNR < NumberOfStartRows; rowNR++) {
			BlockOccupation[] row = new BlockOccupation[NumberOfBlocks];
			// Start rows skip the open and closing passes; any Unassigned block simply becomes
			// Open before the Closed ones are built.
			assignRemainingBlocks(ref row);
			environmentRows.Add(row);
			
			for(int blockNR = 0; blockNR < NumberOfBlocks; blockNR++) {
				//Instantiate closed blocks
				if(row[blockNR] == BlockOccupation.Closed) {
					GameObject newObject = (GameObject)Instantiate(getRandomObject(WallObjects));
					newObject.transform.parent = transform;
					// Each start row sits one blockSize further along -z than the row before it.
					newObject.transform.position = objectPosition(blockNR) - rowNR * blockSize * Vector3.forward;
					newObject.transform.localEulerAngles = randomSphereOrientation();
					
					makeEnvironmentObject(newObject);
					makeEnvironmentObstacle(newObject);
				}
			}
		}
	}

	protected override BlockOccupation[] newEnvironmentRow(int rowNR) {
		//Number to close
		nrBlocksToClose = newNRBlocksToClose(nrBlocksToClose);
		
		//Create row
		BlockOccupation[] row = new BlockOccupation[NumberOfBlocks];
		
		//Get previous rows for reference
		BlockOccupation[] oldRow = null;
		
		// oldRow is taken only from row 2 on and olderRow only from row 3 on. While they are null,
		// the open pass and the one-way-path check are skipped.
		if(rowNR > 1) {
			oldRow = environmentRows[rowNR - 1];
		}
		
		BlockOccupation[] olderRow = null;
		
		if(rowNR > 2) {
			olderRow = environmentRows[rowNR - 2];
		}
		
		//Assign blocks
		assignOpenBlocks(ref row, oldRow);
		assignClosedBlocks(ref row, oldRow, olderRow, nrBlocksToClose);
		assignRemainingBlocks(ref row);
		
		return row;
	}

	private void assignOpenBlocks(ref BlockOccupation[] newRow, BlockOccupation[] oldRow) {
		if(oldRow == null)
			return;
		
		int nrBlocksToOpen = 0;
		
		//Count each string of open blocks and open one block below it.
		for(int blockNR = 0; blockNR < NumberOfBlocks; blockNR++) {
			if(oldRow[blockNR] == BlockOccupation.Open) {
				nrBlocksToOpen++;
			} else if(nrBlocksToOpen > 0)  {
				//Assign one to open
				newRow[Random.Range(blockNR - nrBlocksToOpen, blockNR)] = BlockOccupation.Open;
				nrBlocksToOpen = 0;
			}
		}
		
		//At the end of the row, assign again if we have blocks to open
		if(nrBlocksToOpen > 0) {
			newRow[Random.Range(oldRow.Length - nrBlocksToOpen, oldRow.Length)] = BlockOccupation.Open;
			nrBlocksToOpen = 0;
		}
	}

	
	private void assignClosedBlocks(ref BlockOccupation[] newRow, BlockOccupation[] oldRow, BlockOccupation[] olderRow, int nrBlocksToClose) {
		//Open blocks are already assigned. Fill empty blocks in adjacency list
		System.Collections.Generic.List<int> adjancesBlocks = new System.Collections.Generic.List<int>();
		
		for(int blockNR = 0; blockNR < NumberOfBlocks; blockNR++) {
			if(newRow[blockNR] == BlockOccupation.Unassigned) {
				adjancesBlocks.Add(blockNR);
			}
		}
		
		for(int i = 0; i < nrBlocksToClose; i++) {
			// Stops early once no unassigned block is left to close.
			if(adjancesBlocks.Count < 1) break;
			
			int nextClosed = adjancesBlocks[Random.Range(0, adjancesBlocks.Count)];
			newRow[nextClosed] = BlockOccupation.Closed;
			adjancesBlocks.Remove(nextClosed);
			
			//Checking for one-way paths
			if(oldRow != null && olderRow != null && oldRow[nextClosed] == BlockOccupation.Open && olderRow[nextClosed] == BlockOccupation.Open) {
				//Open left?
				int toTryOpenLeft = nextClosed - 1;
				int toTryOpenRight = nextClosed + 1;
				
				if(toTryOpenLeft >= 0 && oldRow[toTryOpenLeft] == BlockOccupation.Open && olderRow[toTryOpenLeft] == BlockOccupation.Closed) {
					if(newRow[toTryOpenLeft] == BlockOccupation.Unassigned) {
						adjancesBlocks.Remove(toTryOpenLeft);
					} else if(newRow[toTryOpenLeft] == BlockOccupation.Closed){
						// If that neighbour was already closed in this pass, opening it undoes one
						// closing, so the loop runs one extra time to keep the count of closed
						// blocks.
						i--;
					}
					newRow[toTryOpenLeft] = BlockOccupation.Open;
				} else if(toTryOpenRight < NumberOfBlocks && oldRow[toTryOpenRight] == BlockOccupation.Open && olderRow[toTryOpenRight] == BlockOccupation.Closed) {
					if(newRow[toTryOpenRight] == BlockOccupation.Unassigned) {
						adjancesBlocks.Remove(toTryOpenRight);
					} else if(newRow[toTryOpenRight] == BlockOccupation.Closed){
						i--;
					}
					newRow[toTryOpenRight] = BlockOccupation.Open;
				}
			}
		}
	}
	
	private void assignRemainingBlocks(ref BlockOccupation[] newRow) {
		for(int blockNR = 0; blockNR < NumberOfBlocks; blockNR++) {
			if(newRow[blockNR] == BlockOccupation.Unassigned) {
				newRow[blockNR] = BlockOccupation.Open;
			}
		}
	}

	/// <summary>
	/// Only Closed and Open blocks are filled; any other state gets nothing.
	/// </summary>
	protected override void fillEnvironmentRow(int rowNR) {
		for(int blockNR = 0; blockNR < NumberOfBlocks; blockNR++) {
			switch(environmentRows[rowNR][blockNR]) {
				case BlockOccupation.Closed:
					fillClosedBlock(rowNR, blockNR, randomSphereOrientation());
					break;
				case BlockOccupation.Open:
					fillOpenBlock(blockNR);
					break;
				default:
					break;
			}
		}
    }

	protected override GameObject fillClosedBlock(int rowNR, int blockNR, Vector3 rotation){
		GameObject newObject = base.fillClosedBlock(rowNR, blockNR, rotation);
		makeEnvironmentObstacle(newObject);
		
		return newObject;
	}

	private void fillOpenBlock(int blockNR) {
		dropRandomLootObject(blockNR);
	}

	private void dropRandomLootObject(int blockNR) {
		// The roll walks the cumulative drop chances in array order. With chances 10 and 30 and a
		// roll of 25: 25 is not below 10, so it becomes 15, which is below 30, and the second
		// object drops. If the roll exceeds the sum of all chances, nothing drops.
		float differenceCounter = Random.Range(0f, 100f);
		
		foreach(LootObject lootObject in LootObjects) {
			if(differenceCounter < lootObject.DropChance) {
				dropLootObject(blockNR, lootObject.Prefab, lootObject.Points, lootObject.SpeedMultiplier);
				break;
			} else {
				differenceCounter -= lootObject.DropChance;
			}
		}
	}
	
	private void dropLootObject(int blockNR, LootStar lootObject, int points, float SpeedMultiplier) {
		LootStar dropObject = (LootStar)Instantiate(lootObject);
		// The copy's collider is enabled and its Points are taken from the LootObject entry.
		// SpeedMultiplier is passed on to makeEnvironmentObject.
		dropObject.collider.enabled = true;
		dropObject.transform.parent = transform;
		dropObject.transform.position = objectPosition(blockNR);
		dropObject.Points = points;
		makeEnvironmentObject(dropObject.gameObject, SpeedMultiplier);
	}
}

/// <summary>
/// Defines the chances of this shape appearing as opened block.
/// </summary>
[System.Serializable]
public class LootObject {
	public LootStar Prefab;
	public int Points;
	/// <summary>
	/// A percentage compared against the 0..100 roll in dropRandomLootObject. Entries are tried in
	/// order, so earlier entries take their share of the roll first.
	/// </summary>
	public float DropChance;
	public float DropAcceleration;
	public float SpeedMultiplier;
}
