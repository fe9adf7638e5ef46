/*
 * Holds a list of services with nulls dropped. Lookups return the first service, in constructor
 * order, whose IsService accepts the requested kind.
 */
using System.Collections.Generic;
using Arena.Services;

public class PaladinArenaServices
{
	private List<IService> services = new List<IService>();

	public PaladinArenaServices(params IService[] services)
	{
		// The parameter hides the field, which is why the list is reached through this.
		foreach (IService service in services)
		{
			if (service != null)
				this.services.Add(service);
		}
	}

	public IService GetService(Service service)
	{
		foreach (IService candidate in services)
		{
			if (candidate.IsService(service))
				return candidate;
		}
		// No match yields null, so callers must check.
		return null;
	}
}
