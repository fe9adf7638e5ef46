/*
 * Builds the lane as rows of block occupations and spawns a wall object for each closed block.
 * Start sets blockSize from SceneWidth and builds the start rows already in place. Each Update
 * adds the ball's travel over play time. Every blockSize of travel appends a new row and fills the
 * second-newest row with objects at SpawnDistance, and the EnvironmentObject on each object then
 * moves it toward the ball. Subclasses change the spacing, the row pattern or the placement
 * through the virtual methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnvironmentSpawner : MonoBehaviour {

	[HideInInspector]
	public List<BlockOccupation[]> environmentRows;

	public float SpawnDistance = 100;
	public float SceneWidth = 10;
	public int NumberOfBlocks = 8;
	public int NumberOfStartRows;

	protected float blockSize;

	
	public int MaxObstacleBlocks = 12;
	public float MaxDifficultyTime = 300;
	
	public GameObject[] WallObjects;

	protected BonusBallController ball;
	protected float deltaTime;
	/// <summary>
	/// Distance travelled since the last row; the remainder is kept so row spacing stays even.
	/// </summary>
	protected float spawnPosition;
	protected int nrBlocksToClose;

	public enum BlockOccupation {
		/// <summary>
		/// Unassigned is the default value, so every new row array begins with all blocks
		/// unassigned.
		/// </summary>
		Unassigned,	Open, Closed
	}
	
	// Use this for initialization
	protected virtual void Start () {
		environmentRows = new List<BlockOccupation[]>();
		
		// With the defaults, 10 / 8 gives 1.25 per block.
		blockSize = SceneWidth / NumberOfBlocks;

		ball = (BonusBallController) FindObjectOfType(typeof(BonusBallController));

		createStartRows();
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		deltaTime = PointsManager.Instance.DeltaPlayTime;
		
		updateEnvironment();
	}
	
	protected virtual void updateEnvironment() {
		spawnPosition += ball.Speed * deltaTime;
		// With Speed 5 and a step of 0.3, 1.5 > 1.25, so a row is added and 0.25 carries over.
		if (spawnPosition > blockSize) {
			environmentRows.Add(newEnvironmentRow(environmentRows.Count));
			if (environmentRows.Count > 2)
				fillEnvironmentRow(environmentRows.Count-2);
			
			spawnPosition -= blockSize;
		}
	}

	protected virtual void createStartRows () {
		for (int j=0; j<NumberOfStartRows; j++) {
			
			BlockOccupation[] newRow = new BlockOccupation[NumberOfBlocks];		
			
			assignBlocks(ref newRow);
			environmentRows.Add(newRow);
			
			for(int k=0; k<NumberOfBlocks; k++) {
				if(newRow[k] == BlockOccupation.Closed)
				{
					GameObject wallObject = (GameObject)Instantiate(getRandomObject(WallObjects));
					wallObject.transform.parent = transform;
					// Start row j is placed j block lengths nearer than SpawnDistance.
					wallObject.transform.position = objectPosition(k) - j * blockSize * Vector3.forward;
					
					wallObject.transform.localEulerAngles = randomSphereOrientation();
					
					makeEnvironmentObject(wallObject);
				}
			}
		}
	}

	protected virtual BlockOccupation[] newEnvironmentRow (int rowNR) {
		
		nrBlocksToClose = newNRBlocksToClose(nrBlocksToClose);
		
		BlockOccupation[] newRow = new BlockOccupation[NumberOfBlocks];		
		assignBlocks(ref newRow);
		
		return newRow;
	}

	protected int newNRBlocksToClose(int oldNRBlocksToClose) {
		// The cap grows linearly with play time: at 150 s of 300 it is 1 + (int)(11 × 0.5) = 6; it
		// reaches MaxObstacleBlocks at MaxDifficultyTime.
		int maxObstacleBlocks = 1 + (int)((MaxObstacleBlocks-1) * Mathf.Clamp(PointsManager.Instance.PlayTime/MaxDifficultyTime, 0, 1));
		// The integer Range excludes its upper bound, so the target runs from 0 to the cap
		// inclusive.
		int newNrBlocksToClose = UnityEngine.Random.Range(0,maxObstacleBlocks + 1);
		// Moves a third of the way toward the target, rounded up, which smooths changes between
		// rows: from 2 toward 6 the difference 4 gives a step of 2, for a result of 4.
		int changeNrBlocks = Mathf.CeilToInt(Mathf.Abs(newNrBlocksToClose - oldNRBlocksToClose) / 3f);
		int sign = (newNrBlocksToClose - oldNRBlocksToClose < 0) ? -changeNrBlocks : changeNrBlocks;
		return Mathf.Clamp(oldNRBlocksToClose + sign, 0, maxObstacleBlocks);
		
	}

	/// <summary>
	/// Closes nrBlocksToClose distinct random blocks out of the unassigned ones and leaves the rest
	/// Unassigned; a count above NumberOfBlocks closes the whole row.
	/// </summary>
	private void assignBlocks(ref BlockOccupation[] newRow) {
		List<int> openBlocks = new List<int>();
		for(int i=0; i<NumberOfBlocks; i++) {
			if (newRow[i] == BlockOccupation.Unassigned)
				openBlocks.Add(i);
		}
		
		for(int i=0; i<nrBlocksToClose; i++) {
			if (openBlocks.Count < 1)
				break;
			
			int blockNr = openBlocks[UnityEngine.Random.Range(0,openBlocks.Count)];
			newRow[blockNr] = BlockOccupation.Closed;
			// Removes by value; the indices are distinct, so the same block is never drawn twice.
			openBlocks.Remove(blockNr);
		}
	}

	protected void logRow(BlockOccupation[] row) {
		
		// Debug view: blanks for Open, X for Closed, and the block index for Unassigned.
		string rowString = "[ ";
		for (int i=0; i<NumberOfBlocks; i++) {
			
			if (row[i] == BlockOccupation.Open)
				rowString += "    ";
			else if (row[i] == BlockOccupation.Closed)
				rowString += " X ";
			else
				rowString += " " + i + " ";
		}
		rowString += " ]";
		Debug.Log(rowString);
		
	}

	protected virtual void fillEnvironmentRow (int rowNR) {
		
		for (int blockNr=0; blockNr<NumberOfBlocks; blockNr++) {
			
			BlockOccupation blockOccupation = environmentRows[rowNR][blockNr];
			if (blockOccupation != BlockOccupation.Closed)
				continue;
			
			fillClosedBlock(rowNR, blockNr, randomSphereOrientation());
			
		}
	}

	protected virtual GameObject fillClosedBlock(int rowNR, int blockNR, Vector3 rotation) {
		
		GameObject wallObject = (GameObject)Instantiate(getRandomObject(WallObjects));
		wallObject.transform.parent = transform;
		wallObject.transform.position = objectPosition(blockNR);
		
		wallObject.transform.localEulerAngles = rotation;
		
		makeEnvironmentObject(wallObject);
		
		return wallObject;
	}

	protected GameObject getRandomObject(GameObject[] objectArray) {
		// The integer Range excludes Length, so every element can be picked; an empty array throws
		// on the index.
		return objectArray[Random.Range(0,objectArray.Length)];
	}

	protected virtual Vector3 objectPosition (int blockNR)
	{
		// Centres the blocks on x = 0: with 8 blocks the offset is 3.5, so block 0 lands at -4.375
		// and block 7 at 4.375.
		float offset = NumberOfBlocks / 2f - 0.5f;
		float blockOffset = blockNR - offset;
		return new Vector3(blockOffset * blockSize, transform.position.y, SpawnDistance);
	}

	protected Vector3 randomSphereOrientation() {
		return new Vector3(0, UnityEngine.Random.Range(0f,360f), 0);
	}

	protected Vector3 randomPizzaOrientation() {
		return new Vector3(0, UnityEngine.Random.Range(-45f,45f), 0);
	}

	protected Vector3 randomCubeOrientation() {
		return new Vector3(0, UnityEngine.Random.Range(0,4) * 90,0);
	}
	
	/// <summary>
	/// Chooses a y rotation from the number of open neighbours. For one, it turns toward that
	/// neighbour. For two, it turns 90 when left or right is open. For three, it turns by which
	/// side is closed. Any other count gives 0.
	/// </summary>
	protected Vector3 objectOrientation(EnvironmentNeighbors neighbors, int openNeighbors) {
		Vector3 orientation = Vector3.zero;
		switch (openNeighbors) {
		case 1:
			if(neighbors.rightBlock == BlockOccupation.Open)
				orientation.y = 90;
			else if (neighbors.previousBlock == BlockOccupation.Open)
				orientation.y = 180;
			else if (neighbors.leftBlock == BlockOccupation.Open)
				orientation.y = 270;
			else 
				orientation.y = 0;
			break;
		case 2:
			if(neighbors.rightBlock == BlockOccupation.Open || neighbors.leftBlock == BlockOccupation.Open)
				orientation.y = 90;
			else
				orientation.y = 0;
			break;
		case 3:
			if (neighbors.previousBlock == BlockOccupation.Closed)
				orientation.y = 90;
			else if(neighbors.rightBlock == BlockOccupation.Closed)
				orientation.y = 180;
			else if (neighbors.nextBlock == BlockOccupation.Closed)
				orientation.y = 270;
			else 
				orientation.y = 0;
			break;
		default:
			orientation.y = 0;
			break;
		}
		return orientation;
	}

	protected void makeEnvironmentObject (GameObject gameObject) {
		makeEnvironmentObject(gameObject, 1);

	}

	protected void makeEnvironmentObject (GameObject gameObject, float speedMultiplier) {
		// Each spawned object moves itself from here on, using the ball's speed and blockSize for
		// its removal distance.
		EnvironmentObject movingObject = gameObject.AddComponent<EnvironmentObject>();
		movingObject.Ball = ball;
		movingObject.EnvironmentSpawner = this;
		movingObject.BlockSize = blockSize;
		movingObject.speedMultiplier = speedMultiplier;

	}

	protected void makeEnvironmentObstacle (GameObject gameObject) {
		EnvironmentObstacle obstacle =gameObject.AddComponent<EnvironmentObstacle>();
		// The obstacle needs the ball so that it can crash it.
		obstacle.Ball = ball;

	}
}
