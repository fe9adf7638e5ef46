/*
 * Fills the two strips beside the player's lane with solid blocks. Each block becomes a pair of
 * obstacles mirrored across x = 0. The strip width is half of what SceneWidth leaves beyond the
 * PlayerEnvironmentSpawner's width, split into NumberOfBlocks. Rows spawn every blockSize minus
 * overlap of travel, so neighbouring rows overlap.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoundaryEnvironmentSpawner : EnvironmentSpawner {

	public float overlap;

	private float boundaryWidth;
	private float playerSceneWidth;

	// Use this for initialization
	protected override void Start () {
		PlayerEnvironmentSpawner playerSpawner = (PlayerEnvironmentSpawner) FindObjectOfType(typeof(PlayerEnvironmentSpawner));
		playerSceneWidth = playerSpawner.SceneWidth;
		// With SceneWidth 12 and a player width of 8, each strip is 2 wide, and with 8 blocks
		// blockSize is 0.25.
		boundaryWidth = (SceneWidth - playerSceneWidth)/2;
		blockSize = boundaryWidth / NumberOfBlocks;

		ball = (BonusBallController) FindObjectOfType(typeof(BonusBallController));
		environmentRows = new List<BlockOccupation[]>();

		createStartRows();
	}

	protected override void updateEnvironment() {
		spawnPosition += ball.Speed * deltaTime;
		// With blockSize 0.25 and overlap 0.05, a row spawns every 0.2 of travel and the excess
		// carries over.
		if (spawnPosition > blockSize - overlap) {
			environmentRows.Add(newEnvironmentRow(environmentRows.Count));
			if (environmentRows.Count > 2)
				fillEnvironmentRow(environmentRows.Count-2);
				
			spawnPosition -= blockSize - overlap;
		}
	}

	protected override void createStartRows () {
		for (int j=0; j<NumberOfStartRows; j++) {
			
			BlockOccupation[] newRow = new BlockOccupation[NumberOfBlocks];		
			
			assignBoundaryBlocks(ref newRow);
			environmentRows.Add(newRow);
			
			for(int k=0; k<NumberOfBlocks; k++) {
				
				// Calls the base version directly and places both cubes itself, so this class's
				// mirrored override does not add extra cubes.
				GameObject cube = base.fillClosedBlock(j,k,randomCubeOrientation());
				
				// Start row j sits j block lengths nearer than SpawnDistance, so the strip is
				// already built at the start.
				Vector3 position = objectPosition(k) - j * blockSize * Vector3.forward;
				cube.transform.position = position;
				makeEnvironmentObstacle(cube);

				GameObject cube2 = base.fillClosedBlock(j,k,randomCubeOrientation());

				position = objectPosition(k) - j * blockSize * Vector3.forward;
				
				position.x *= -1;
				cube2.transform.position = position;
				makeEnvironmentObstacle(cube2);
				
			}
		}
	}
	
	protected override BlockOccupation[] newEnvironmentRow (int rowNR) {
		
		nrBlocksToClose = newNRBlocksToClose(nrBlocksToClose);
		
		BlockOccupation[] newRow = new BlockOccupation[NumberOfBlocks];		
		assignBoundaryBlocks(ref newRow);
		
		return newRow;
	}

	private void assignBoundaryBlocks(ref BlockOccupation[] newRow) {
		for(int i=0; i<NumberOfBlocks; i++) {
			// Every block in a strip row is solid.
			newRow[i] = BlockOccupation.Closed;
		}
	}
	
	protected override void fillEnvironmentRow (int rowNR) {
		
		for (int blockNr=0; blockNr<NumberOfBlocks; blockNr++) {
			
			BlockOccupation blockOccupation = environmentRows[rowNR][blockNr];
			if (blockOccupation != BlockOccupation.Closed)
				continue;
			
			fillClosedBlock(rowNR, blockNr, randomCubeOrientation());
			
		}
	}

	protected override GameObject fillClosedBlock(int rowNR, int blockNR, Vector3 rotation) {
		
		// The base creates the cube at objectPosition with movement attached; this adds the crash
		// trigger, then builds the mirrored twin.
		GameObject cube1 = base.fillClosedBlock (rowNR, blockNR,rotation);
		makeEnvironmentObstacle(cube1);
		
		GameObject cube2 = base.fillClosedBlock (rowNR, blockNR,rotation);
		Vector3 cube2pos = objectPosition(blockNR);
		cube2pos.x *=-1;
		cube2.transform.position = cube2pos;
		makeEnvironmentObstacle(cube2);
		
		// Returns null, so callers cannot use the result; fillEnvironmentRow ignores it.
		return null;
	}

	protected override Vector3 objectPosition (int blockNR)
	{
		// Offsets start at the lane's edge: with player width 8 and blockSize 0.25, block 0 sits
		// at x 4.125.
		float offset = 0.5f * playerSceneWidth + (blockNR+0.5f) * blockSize;
		return new Vector3(offset , transform.position.y, SpawnDistance);
	}

}
