using System.Collections.Generic;
using Arena.Services;

/// <summary>
/// The registry of the online services that PaladinArena built, looked up by Service.
/// </summary>
public class PaladinArenaServices
{
	private List<IService> services = new List<IService>();

	public PaladinArenaServices(params IService[] services)
	{
		foreach (IService service in services)
		{
			if (service != null)
				this.services.Add(service);
		}
	}

	/// <summary>
	/// The first registered service that handles the given one, or null when none does.
	/// </summary>
	public IService GetService(Service service)
	{
		foreach (IService candidate in services)
		{
			if (candidate.IsService(service))
				return candidate;
		}
		return null;
	}
}
