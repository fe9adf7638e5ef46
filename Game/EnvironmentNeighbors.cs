/// <summary>
/// Holds the occupation of a block's four neighbours, each Closed by default; objectOrientation
/// reads it to choose a rotation.
/// </summary>
public class EnvironmentNeighbors {

	public EnvironmentSpawner.BlockOccupation previousBlock = EnvironmentSpawner.BlockOccupation.Closed;
	public EnvironmentSpawner.BlockOccupation nextBlock = EnvironmentSpawner.BlockOccupation.Closed;
	public EnvironmentSpawner.BlockOccupation leftBlock = EnvironmentSpawner.BlockOccupation.Closed;
	public EnvironmentSpawner.BlockOccupation rightBlock = EnvironmentSpawner.BlockOccupation.Closed;
}
