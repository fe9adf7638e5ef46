/*
 * Spawns rows with one closed block each, spaced blockSize plus distanceBetweenObjects apart, and
 * turns each object by a random angle within ±45°.
 */
using UnityEngine;

public class IrregularEnvironmentSpawner : EnvironmentSpawner {

	public float distanceBetweenObjects;


	protected override void updateEnvironment() {
		spawnPosition += ball.Speed * deltaTime;
		// With blockSize 1.25 and a gap of 2, a row spawns every 3.25 of travel.
		if (spawnPosition > blockSize + distanceBetweenObjects) {
			environmentRows.Add(newEnvironmentRow(environmentRows.Count));
			if (environmentRows.Count > 2)
				fillEnvironmentRow(environmentRows.Count-2);
			
			spawnPosition -= blockSize + distanceBetweenObjects;
		}
	}

	protected override BlockOccupation[] newEnvironmentRow (int rowNR) {
		
		nrBlocksToClose = newNRBlocksToClose(nrBlocksToClose);
		
		BlockOccupation[] newRow = new BlockOccupation[NumberOfBlocks];		
		assignOneRandomBlock(ref newRow);
		
		return newRow;
	}
	
	private void assignOneRandomBlock(ref BlockOccupation[] newRow) {
		// Closes exactly one random block, whatever nrBlocksToClose holds.
		newRow[UnityEngine.Random.Range(0, newRow.Length)] = BlockOccupation.Closed;
	}

	protected override void fillEnvironmentRow (int rowNR) {
		
		for (int blockNr=0; blockNr<NumberOfBlocks; blockNr++) {
			
			BlockOccupation blockOccupation = environmentRows[rowNR][blockNr];
			if (blockOccupation != BlockOccupation.Closed)
				continue;
			
			fillClosedBlock(rowNR, blockNr, randomPizzaOrientation());
			
		}
	}
}
