/// <summary>
/// One counter of StatsManager, synced with the platform under ID. Until its count is set it is
/// not initialized, and a sync reads the platform's value into it; once set (locally or by that
/// read), a sync writes it to the platform.
/// </summary>
public class MomoStat
{
	public string ID;
	public bool initialized = false;

	private int _count;
	public int count
	{
		get
		{
			return _count;
		}
		set
		{
			_count = value;
			initialized = true;
		}
	}

	public MomoStat(string id)
	{
		ID = id;
	}
}
